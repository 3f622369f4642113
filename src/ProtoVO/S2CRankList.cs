/*
 * Combines an integer list kind in field 1 with repeated rows in field 2 for protobuf-net.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ProtoVO
{
	/// <summary>
	/// A ranking list, best first.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"S2CRankList")]
	public class S2CRankList : global::ProtoBuf.IExtensible
	{
		public S2CRankList() {}
		
		/// <summary>
		/// Kind 0 is the default and is not written, so it reads back as 0 whether it was sent or
		/// not.
		/// </summary>
		private int _rankType = default(int);
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"rankType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int rankType
		{
			get { return _rankType; }
			set { _rankType = value; }
		}
		/// <summary>
		/// Rows keep wire order, since protobuf-net appends each decoded row in turn; this code
		/// does not sort them itself.
		/// </summary>
		private readonly global::System.Collections.Generic.List<RankObj> _rankObjs = new global::System.Collections.Generic.List<RankObj>();
		[global::ProtoBuf.ProtoMember(2, Name=@"rankObjs", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::System.Collections.Generic.List<RankObj> rankObjs
		{
			get { return _rankObjs; }
		}
	
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
