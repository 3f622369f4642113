/*
 * Lets an object supply an IProtoSerializer through its Serializer property.
 */
namespace ProtoBuf.Serializers
{
	internal interface ISerializerProxy
	{
		IProtoSerializer Serializer { get; }
	}
}
