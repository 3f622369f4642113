/*
 * Serves as an empty protobuf-net message whose type alone carries meaning; any unknown fields it
 * receives are kept in the extension object and written back out.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ProtoVO
{
	/// <summary>
	/// Fight end reply; carries no fields.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"S2CFightEnd")]
	public class S2CFightEnd : global::ProtoBuf.IExtensible
	{
		public S2CFightEnd() {}
		
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
