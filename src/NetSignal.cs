/*
 * Holds one shared set of signals: TCP and UDP reconnection notices, and an error tip carrying a
 * text id.
 */
using strange.extensions.signal.impl;
using BelriLix;

public class NetSignal : Singleton<NetSignal>
{
    public Signal TcpReconnentedSignal = new Signal();
	public Signal UdpReconnentedSignal = new Signal();
	/// <summary>
	/// Tip显示 参数是tip文本对应的id
	/// </summary>
	public Signal<int> ErrorTipSignal = new Signal<int>();
}
