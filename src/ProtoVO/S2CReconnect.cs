/*
 * Answers a reconnect with a result code in field 1 and a fresh key string in field 2 for
 * protobuf-net.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ProtoVO
{
	/// <summary>
	/// Reconnect reply: 0 ok, -1 failed, and the key for the next reconnect.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"S2CReconnect")]
	public class S2CReconnect : global::ProtoBuf.IExtensible
	{
		public S2CReconnect() {}
		
		/// <summary>
		/// A result of 0 equals the default and is not written, so an empty message decodes as 0. A
		/// result of -1 is written as a ten-byte varint.
		/// </summary>
		private int _reconnectResult = default(int);
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"reconnectResult", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int reconnectResult
		{
			get { return _reconnectResult; }
			set { _reconnectResult = value; }
		}
		/// <summary>
		/// The empty initializer keeps the key non-null when field 2 is absent; an empty key is not
		/// sent.
		/// </summary>
		private string _reconnectKey = string.Empty;
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"reconnectKey", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string reconnectKey
		{
			get { return _reconnectKey; }
			set { _reconnectKey = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
