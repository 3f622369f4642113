/*
 * Handler signature for events carrying LockContentedEventArgs from a sender.
 */
namespace ProtoBuf.Meta
{
	public delegate void LockContentedEventHandler(object sender, LockContentedEventArgs args);
}
