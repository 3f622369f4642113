namespace CellWar
{
    /// <summary>
    /// 触摸类型
    /// </summary>
    public enum TouchType
    {
        /// <summary>
        /// 非触摸
        /// </summary>
        NoTouch,
        /// <summary>
        /// 开始
        /// </summary>
        Began,
        /// <summary>
        /// 移动
        /// </summary>
        Moved,
        /// <summary>
        /// 结束
        /// </summary>
        Ended
    }
}
