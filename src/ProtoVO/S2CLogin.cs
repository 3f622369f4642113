/*
 * Returns four optional protobuf-net fields after a login: a 64-bit id, a name, a new-role flag
 * and a reconnect key. The string fields start as empty strings, so a read that lacks them leaves
 * them non-null. Defaults are omitted on write.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ProtoVO
{
	/// <summary>
	/// Game server login reply: the player and the key for later reconnects.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"S2CLogin")]
	public class S2CLogin : global::ProtoBuf.IExtensible
	{
		public S2CLogin() {}
		
		private long _playerId = default(long);
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"playerId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(long))]
		public long playerId
		{
			get { return _playerId; }
			set { _playerId = value; }
		}
		private string _name = string.Empty;
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string name
		{
			get { return _name; }
			set { _name = value; }
		}
		/// <summary>
		/// false is the default, so the flag is sent only when true, and a reader treats a missing
		/// field 3 as false.
		/// </summary>
		private bool _newRole = default(bool);
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"newRole", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(default(bool))]
		public bool newRole
		{
			get { return _newRole; }
			set { _newRole = value; }
		}
		/// <summary>
		/// Length-prefixed string in field 4. An empty key is not written and decodes back to the
		/// empty initializer.
		/// </summary>
		private string _reconnectKey = string.Empty;
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"reconnectKey", DataFormat = global::ProtoBuf.DataFormat.Default)]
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
