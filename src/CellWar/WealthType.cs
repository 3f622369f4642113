namespace CellWar
{
    /// <summary>
    /// Crystal is 0, so an unset wealth type reads as Crystal.
    /// </summary>
    public enum WealthType
    {
        //水晶
        Crystal,
        //金币
        Gold,
        //尘埃
        Dust
    }
}
