/*
 * protobuf-net contract for one fighter in the room-entry reply, with fields 1 to 7: id, name,
 * camp type, and lists of monster ids, magic ids, monster info and packed formation buff values.
 * Scalars default to 0 or the empty string. The lists are readonly and pre-created, so they are
 * never null and decoding fills them in place. PlayerServer's room-entry handler reads every field
 * except monsterInfo and builds one session per fighter.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ProtoVO
{
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"FightPlayer")]
	public class FightPlayer : global::ProtoBuf.IExtensible
	{
		public FightPlayer() {}
		
		/// <summary>
		/// Keys BattleData.PlayerDataList; a repeated id within one reply makes Dictionary.Add
		/// throw.
		/// </summary>
		private long _playerId = default(long);
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"playerId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(long))]
		public long playerId
		{
			get { return _playerId; }
			set { _playerId = value; }
		}
		private string _playerName = string.Empty;
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"playerName", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string playerName
		{
			get { return _playerName; }
			set { _playerName = value; }
		}
		/// <summary>
		/// Cast to HostGuestType when the room is entered, then compared as an int with the
		/// settlement's victoryCamp.
		/// </summary>
		private int _campType = default(int);
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"campType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int campType
		{
			get { return _campType; }
			set { _campType = value; }
		}
		private readonly global::System.Collections.Generic.List<int> _monsterId = new global::System.Collections.Generic.List<int>();
		[global::ProtoBuf.ProtoMember(4, Name=@"monsterId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public global::System.Collections.Generic.List<int> monsterId
		{
			get { return _monsterId; }
		}
	
		private readonly global::System.Collections.Generic.List<int> _magicId = new global::System.Collections.Generic.List<int>();
		[global::ProtoBuf.ProtoMember(5, Name=@"magicId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public global::System.Collections.Generic.List<int> magicId
		{
			get { return _magicId; }
		}
	
		private readonly global::System.Collections.Generic.List<FightMonsterInfo> _monsterInfo = new global::System.Collections.Generic.List<FightMonsterInfo>();
		[global::ProtoBuf.ProtoMember(6, Name=@"monsterInfo", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::System.Collections.Generic.List<FightMonsterInfo> monsterInfo
		{
			get { return _monsterInfo; }
		}
	
		/// <summary>
		/// Each value packs a formation id above the low 8 bits and a buff config id in those 8
		/// bits, and the room-entry handler splits them there.
		/// </summary>
		private readonly global::System.Collections.Generic.List<int> _formationBuffs = new global::System.Collections.Generic.List<int>();
		[global::ProtoBuf.ProtoMember(7, Name=@"formationBuffs", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public global::System.Collections.Generic.List<int> formationBuffs
		{
			get { return _formationBuffs; }
		}
	
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
