/*
 * Asks for one ranking list, chosen by an int rank type sent as varint field 1.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ProtoVO
{
	/// <summary>
	/// Asks for a ranking list (RANK_OBJECT_LIST).
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"C2SRankList")]
	public class C2SRankList : global::ProtoBuf.IExtensible
	{
		public C2SRankList() {}
		
		/// <summary>
		/// The meaning of each rankType value is not defined here. Type 0 equals the default and is
		/// left off the wire, so a request for it arrives as an empty message.
		/// </summary>
		private int _rankType = default(int);
		/// <summary>
		/// Type 3 encodes as 0x08 0x03.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"rankType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int rankType
		{
			get { return _rankType; }
			set { _rankType = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
