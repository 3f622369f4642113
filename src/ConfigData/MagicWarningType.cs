namespace ConfigData
{
    /// <summary>
    /// Null is 0, so an unset warning type reads as Null.
    /// </summary>
    public enum MagicWarningType
    {
        //无
        Null = 0,
        //方
        Square = 1,
        //圆
        Circular = 2,
    }
}
