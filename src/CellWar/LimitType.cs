namespace CellWar
{
    public enum LimitType
    {
        /// <summary>
        /// The lowercase none is 0 and the default; twoByTwo marks a 2 by 2 area.
        /// </summary>
        none,
        /// <summary>
        /// 2*2禁区
        /// </summary>
        twoByTwo,
    }

}
