namespace CellWar
{
    /// <summary>
    /// 行为类型
    /// </summary>
    public enum BehaviorType
    { 
        //移动行为
        AIMove,
        //攻击行为
        AIAttack,
        //待机行为
        AIStandby,
    }
}
