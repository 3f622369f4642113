namespace CellWar
{
    /// <summary>
    /// 实体类别
    /// </summary>
    public enum EntityCategory
    {
        /// <summary>
        /// 玩家
        /// </summary>
        Player,
        /// <summary>
        /// 其他玩家
        /// </summary>
        OtherPlayer,
        /// <summary>
        /// 怪物
        /// </summary>
        Monster,
    }
}
