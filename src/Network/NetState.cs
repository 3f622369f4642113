namespace Network
{
    /// <summary>
    /// Default is 0 and the starting state; Stop is last, at 7.
    /// </summary>
    public enum NetState
    {
        //默认状态
        Default,
        //正在连接中
        Connect,
        //等待连接
        Connecting,
        //开启心跳和接受线程
        Runing,
        //主动断开连接
        Disconnect,
        //准备重连
        Reconnect,
        //重连中
        Reconnecting,
        //销毁 Stop()
        Stop
    }
}
