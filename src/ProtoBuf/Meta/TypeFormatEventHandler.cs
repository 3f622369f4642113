/*
 * Handler signature for events carrying TypeFormatEventArgs from a sender.
 */
namespace ProtoBuf.Meta
{
	public delegate void TypeFormatEventHandler(object sender, TypeFormatEventArgs args);
}
