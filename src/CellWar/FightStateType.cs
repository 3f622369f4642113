namespace CellWar
{
    //战斗阶段
    public enum FightStateType
    {
        /// <summary>
        /// None is 0, the state before FightStart.
        /// </summary>
        None,
        //战斗开始[0-15]s
        FightStart,
        //站斗中[16s-end]
        FightRuning,
        //战斗结束
        FightOver,
    }
}
