namespace CellWar
{
    /// <summary>
    /// Empty is 0, so a node that is never set reads as Empty.
    /// </summary>
    public enum MapNodeState
    {
        /// <summary>
        /// 空地
        /// </summary>
        Empty,
        /// <summary>
        /// 障碍
        /// </summary>
        Obstacle
    }
}
