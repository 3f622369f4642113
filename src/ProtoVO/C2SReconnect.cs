/*
 * Sends the player id and reconnect key needed to resume a game server session, as fields 1 and 2.
 * A zero id or an empty key matches its default and is skipped, so a half-filled message drops
 * that value without any error.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ProtoVO
{
	/// <summary>
	/// Resumes a game server session after a TCP reconnect (GT_PLAYER_RECONNECT).
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"C2SReconnect")]
	public class C2SReconnect : global::ProtoBuf.IExtensible
	{
		public C2SReconnect() {}
		
		/// <summary>
		/// A long varint, so ids beyond the int range still fit in one field.
		/// </summary>
		private long _playerId = default(long);
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"playerId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(long))]
		public long playerId
		{
			get { return _playerId; }
			set { _playerId = value; }
		}
		/// <summary>
		/// Empty by default; the key is written as tag 0x12, then its UTF-8 length and bytes.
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
