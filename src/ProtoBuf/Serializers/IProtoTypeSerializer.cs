/*
 * Type serializer extras: callback lookup and invocation, plus creating instances while reading.
 */
namespace ProtoBuf.Serializers
{
	internal interface IProtoTypeSerializer : IProtoSerializer
	{
		bool HasCallbacks(Meta.TypeModel.CallbackType callbackType);

		bool CanCreateInstance();

		object CreateInstance(ProtoReader source);

		void Callback(object value, Meta.TypeModel.CallbackType callbackType, SerializationContext context);
	}
}
