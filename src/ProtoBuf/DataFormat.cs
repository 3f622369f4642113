/*
 * Protobuf field encodings: zigzag or two's-complement varints, fixed width, or group.
 */
namespace ProtoBuf
{
	public enum DataFormat
	{
		Default,
		ZigZag,
		TwosComplement,
		FixedSize,
		Group
	}
}
