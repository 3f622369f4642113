/*
 * Heartbeat status, sending or received; sending is zero, the default.
 */
namespace Network
{
    public enum HeartTimeState
    {
        //发送心跳
        HeartTime_Sending,
        //收到心跳
        HeartTime_Received
    }
}
