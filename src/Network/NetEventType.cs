/*
 * Socket event kinds; None is zero, and three connection outcomes follow.
 */
namespace Network
{
    //Socket通讯状态
    public enum NetEventType
    {
        None,
        Connected,
        ConnectTimeOut,
        Reconnected
    }
}
