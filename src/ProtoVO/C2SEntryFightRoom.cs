/*
 * Carries the player id and key that admit this client to a fight room, written by protobuf-net as
 * fields 1 and 2. A zero id or an empty key equals its default and is not written, so the receiver
 * sees that value as absent.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ProtoVO
{
	/// <summary>
	/// Enters the fight room (FIGHT_ROOM_ENTRY) with the key from S2CStartGame.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"C2SEntryFightRoom")]
	public class C2SEntryFightRoom : global::ProtoBuf.IExtensible
	{
		public C2SEntryFightRoom() {}
		
		/// <summary>
		/// The id is a long varint, so an id of 300 writes 0x08 0xAC 0x02.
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
		/// The key starts as an empty string, which matches the default, so an unset key adds no
		/// bytes.
		/// </summary>
		private string _playerKey = string.Empty;
		/// <summary>
		/// Written as tag 0x12, then a length, then the UTF-8 bytes.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"playerKey", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string playerKey
		{
			get { return _playerKey; }
			set { _playerKey = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
