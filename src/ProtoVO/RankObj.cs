/*
 * Holds one ranking row as a protobuf-net contract with three optional fields numbered 1 to 3. The
 * numbers, not the property names, identify each field on the wire, so they must not change. A
 * field equal to its declared default is left out when written, and keeps its initializer when it
 * is absent on read.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ProtoVO
{
	/// <summary>
	/// One ranking row.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"RankObj")]
	public class RankObj : global::ProtoBuf.IExtensible
	{
		public RankObj() {}
		
		/// <summary>
		/// Written as a plain varint, so a negative id costs ten bytes on the wire.
		/// </summary>
		private long _objectId = default(long);
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"objectId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(long))]
		public long objectId
		{
			get { return _objectId; }
			set { _objectId = value; }
		}
		private string _objName = string.Empty;
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"objName", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string objName
		{
			get { return _objName; }
			set { _objName = value; }
		}
		private int _score = default(int);
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"score", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int score
		{
			get { return _score; }
			set { _score = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
