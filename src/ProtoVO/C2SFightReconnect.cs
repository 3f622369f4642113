/*
 * Bundles the player id, key and last server sequence number needed to rejoin a fight room, as
 * protobuf-net fields 1 to 3. Any value equal to its default, 0 or an empty string, is skipped on
 * the wire, so the receiver cannot tell it from a value that was never set.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ProtoVO
{
	/// <summary>
	/// Resumes the fight room after a UDP reconnect (FIGHT_ROOM_RECONNECT) with the last server sequence number seen.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"C2SFightReconnect")]
	public class C2SFightReconnect : global::ProtoBuf.IExtensible
	{
		public C2SFightReconnect() {}
		
		/// <summary>
		/// The id and key use the same field numbers, types and formats as in C2SEntryFightRoom.
		/// </summary>
		private long _playerId = default(long);
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"playerId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(long))]
		public long playerId
		{
			get { return _playerId; }
			set { _playerId = value; }
		}
		private string _playerKey = string.Empty;
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"playerKey", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string playerKey
		{
			get { return _playerKey; }
			set { _playerKey = value; }
		}
		/// <summary>
		/// A sequence number of 0 is omitted, so the receiver reads an unsent value and 0 the same
		/// way.
		/// </summary>
		private int _serverSequenceNO = default(int);
		/// <summary>
		/// Tag 0x18 precedes the varint; for example, 1000 writes 0x18 0xE8 0x07.
		/// </summary>
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"serverSequenceNO", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int serverSequenceNO
		{
			get { return _serverSequenceNO; }
			set { _serverSequenceNO = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
