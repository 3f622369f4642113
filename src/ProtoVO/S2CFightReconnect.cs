/*
 * Carries one 32-bit counter in field 1 for protobuf-net.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ProtoVO
{
	/// <summary>
	/// Fight reconnect reply: the last client sequence number the server got.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"S2CFightReconnect")]
	public class S2CFightReconnect : global::ProtoBuf.IExtensible
	{
		public S2CFightReconnect() {}
		
		/// <summary>
		/// A value of 0 equals the default and is left off the wire, so a received 0 cannot be told
		/// apart from a missing field. Negative values encode as ten-byte varints.
		/// </summary>
		private int _clientSequenceNO = default(int);
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"clientSequenceNO", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int clientSequenceNO
		{
			get { return _clientSequenceNO; }
			set { _clientSequenceNO = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
