/*
 * Length prefix styles: none, a base-128 varint, or fixed 32-bit little- or big-endian.
 */
namespace ProtoBuf
{
	public enum PrefixStyle
	{
		None,
		Base128,
		Fixed32,
		Fixed32BigEndian
	}
}
