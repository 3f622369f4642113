/*
 * protobuf-net contract for one id and value pair, written as fields 1 and 2 in twos-complement
 * varint form. Both are optional with a default of 0, so a value left at zero reads back as 0. The
 * extension object keeps fields this class does not declare. FightMonsterInfo holds a list of
 * these.
 */
using System;
using ProtoBuf;

namespace ProtoVO
{
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"FightMonsterAttr")]
	public class FightMonsterAttr : global::ProtoBuf.IExtensible
	{
		public FightMonsterAttr() {}
		
		private int _id = default(int);
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int id
		{
			get { return _id; }
			set { _id = value; }
		}
		private int _value = default(int);
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"value", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int value
		{
			get { return _value; }
			set { _value = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
