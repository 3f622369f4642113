namespace CellWar
{
    /// <summary>
    /// 战斗类型
    /// </summary>
    public enum FightType
    {
        //单人
        Single,
        //双人
        Double,
    }
}
