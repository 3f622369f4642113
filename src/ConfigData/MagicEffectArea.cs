namespace ConfigData
{
    /// <summary>
    /// All is 3, the same as MySide (1) OR EnemySide (2).
    /// </summary>
    public enum MagicEffectArea
    {
        //无
        Null = 0,
        //我方
        MySide = 1,
        //敌方
        EnemySide = 2,
        //所有
        All = 3,
    }
}
