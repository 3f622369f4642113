/*
 * Reports a fight outcome as six optional protobuf-net fields numbered 1 to 6: five 32-bit and
 * 64-bit integers encoded as plain varints and one string. Every field takes its type's default as
 * DefaultValue, so zeros and the empty string are left out when written, and a reader falls back
 * to the initializers.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ProtoVO
{
	/// <summary>
	/// Result of a fight (FIGHT_SETTLEMENT); victoryCamp is 0 for a tie, else the winner's camp.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"S2CFightSettlement")]
	public class S2CFightSettlement : global::ProtoBuf.IExtensible
	{
		public S2CFightSettlement() {}
		
		/// <summary>
		/// Because 0 is both the tie value and the default, a tie sends no field 1 and still
		/// decodes as 0.
		/// </summary>
		private int _victoryCamp = default(int);
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"victoryCamp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int victoryCamp
		{
			get { return _victoryCamp; }
			set { _victoryCamp = value; }
		}
		/// <summary>
		/// Plain varint, so a negative change such as -5 takes ten bytes, where the zigzag form
		/// would take one.
		/// </summary>
		private int _addScore = default(int);
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"addScore", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int addScore
		{
			get { return _addScore; }
			set { _addScore = value; }
		}
		/// <summary>
		/// Two 64-bit varints with no unit set in this code; a start of 0 cannot be told apart from
		/// an unset field.
		/// </summary>
		private long _battleStartTime = default(long);
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"battleStartTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(long))]
		public long battleStartTime
		{
			get { return _battleStartTime; }
			set { _battleStartTime = value; }
		}
		private long _battleEndTime = default(long);
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"battleEndTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(long))]
		public long battleEndTime
		{
			get { return _battleEndTime; }
			set { _battleEndTime = value; }
		}
		/// <summary>
		/// Length-prefixed UTF-8 string; the empty initializer keeps it non-null when field 5 is
		/// absent.
		/// </summary>
		private string _battleId = string.Empty;
		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"battleId", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string battleId
		{
			get { return _battleId; }
			set { _battleId = value; }
		}
		private int _battleType = default(int);
		[global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"battleType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int battleType
		{
			get { return _battleType; }
			set { _battleType = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
