/*
 * A player profile holding an id, name, level, three currency counters and a creation time, as
 * protobuf-net fields 1 to 7. Every field is optional and is dropped when it equals its default. A
 * player with all three balances at 0 and no creation time therefore writes only the id, name and
 * level, and only those that are set.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ProtoVO
{
	/// <summary>
	/// A player's profile: identity, level and the three currencies.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"PlayerInfo")]
	public class PlayerInfo : global::ProtoBuf.IExtensible
	{
		public PlayerInfo() {}
		
		/// <summary>
		/// A long varint, so an id of 300 writes 0x08 0xAC 0x02.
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
		/// Written as tag 0x12, then the length, then the UTF-8 text; an empty name is not written.
		/// </summary>
		private string _name = string.Empty;
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string name
		{
			get { return _name; }
			set { _name = value; }
		}
		/// <summary>
		/// Level 0 is the default and is omitted.
		/// </summary>
		private int _level = default(int);
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"level", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int level
		{
			get { return _level; }
			set { _level = value; }
		}
		/// <summary>
		/// Each currency is a signed int varint, so a balance of 0 is omitted and a negative one
		/// takes ten bytes.
		/// </summary>
		private int _gameMoney = default(int);
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"gameMoney", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int gameMoney
		{
			get { return _gameMoney; }
			set { _gameMoney = value; }
		}
		/// <summary>
		/// Tag 0x28 for field 5, encoded the same way as gameMoney.
		/// </summary>
		private int _chargeMoney = default(int);
		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"chargeMoney", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int chargeMoney
		{
			get { return _chargeMoney; }
			set { _chargeMoney = value; }
		}
		/// <summary>
		/// Tag 0x30 for field 6, encoded the same way as gameMoney.
		/// </summary>
		private int _growthMoney = default(int);
		[global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"growthMoney", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int growthMoney
		{
			get { return _growthMoney; }
			set { _growthMoney = value; }
		}
		/// <summary>
		/// Held in 32 bits like the currencies; a value of 0 is omitted.
		/// </summary>
		private int _createTime = default(int);
		[global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"createTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int createTime
		{
			get { return _createTime; }
			set { _createTime = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
