/*
 * Groups one race id with a list of FightMonsterInfo entries. The id is a varint in field 1, and
 * each entry is a length-prefixed nested message in field 2.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ProtoVO
{
	/// <summary>
	/// One unlocked race with its units and their attributes.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"RaceInfo")]
	public class RaceInfo : global::ProtoBuf.IExtensible
	{
		public RaceInfo() {}
		
		/// <summary>
		/// Race 0 equals the default and is not written.
		/// </summary>
		private int _raceId = default(int);
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"raceId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int raceId
		{
			get { return _raceId; }
			set { _raceId = value; }
		}
		/// <summary>
		/// The list is readonly and is appended to on deserialise, so entries keep their wire
		/// order; an empty list writes nothing.
		/// </summary>
		private readonly global::System.Collections.Generic.List<FightMonsterInfo> _monsterInfo = new global::System.Collections.Generic.List<FightMonsterInfo>();
		/// <summary>
		/// Each entry is tagged (2&lt;&lt;3)|2 = 0x12.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2, Name=@"monsterInfo", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::System.Collections.Generic.List<FightMonsterInfo> monsterInfo
		{
			get { return _monsterInfo; }
		}
	
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
