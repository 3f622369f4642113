/*
 * protobuf-net contract pairing a monster id (field 1) with a repeated list of FightMonsterAttr
 * entries (field 2). The list is readonly and created with the object, so it is never null and
 * decoding appends into it in wire order. FightPlayer carries these in its monsterInfo field, and
 * the extension object keeps undeclared fields.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ProtoVO
{
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"FightMonsterInfo")]
	public class FightMonsterInfo : global::ProtoBuf.IExtensible
	{
		public FightMonsterInfo() {}
		
		private int _monsterId = default(int);
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"monsterId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int monsterId
		{
			get { return _monsterId; }
			set { _monsterId = value; }
		}
		private readonly global::System.Collections.Generic.List<FightMonsterAttr> _monsterAttr = new global::System.Collections.Generic.List<FightMonsterAttr>();
		[global::ProtoBuf.ProtoMember(2, Name=@"monsterAttr", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::System.Collections.Generic.List<FightMonsterAttr> monsterAttr
		{
			get { return _monsterAttr; }
		}
	
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
