namespace SimpleAI
{
    /// <summary>
    /// 节点状态
    /// </summary>
    public enum NodeState
    {
        /// <summary>
        /// 执行成功
        /// </summary>
        SUCCESS,
        /// <summary>
        /// 执行失败
        /// </summary>
        FAILURE,
        /// <summary>
        /// 执行中
        /// </summary>
        RUNNING,
        /// <summary>
        /// 执行出错
        /// </summary>
        ERROR
    }
}
