namespace CellWar
{
    /// <summary>
    /// None is -1, so an unset field holds 0, which is My, not None.
    /// </summary>
    public enum CampType
    {
        //无效
        None = -1,
        //我方
        My,
        //敌方
        Enemy,
        //中立
        Center,
    }
}
