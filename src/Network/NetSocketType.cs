/*
 * Three transport kinds, TCP, UDP and HTTP; Tcp is zero, the default.
 */
namespace Network
{
    public enum NetSocketType
    {
        Tcp,
        Udp,
        Http
    }
}
