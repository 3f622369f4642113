/*
 * protobuf-net contract for a server prompt, holding promptId (field 1), a repeated list of string
 * params (field 2) and protocolCode (field 3). Both ints are optional and read as 0 when absent.
 * The param list is readonly and pre-created, so it is empty rather than null when no values
 * arrive. The extension object keeps fields this class does not declare.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ProtoVO
{
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"S2CPrompt")]
	public class S2CPrompt : global::ProtoBuf.IExtensible
	{
		public S2CPrompt() {}
		
		private int _promptId = default(int);
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"promptId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int promptId
		{
			get { return _promptId; }
			set { _promptId = value; }
		}
		/// <summary>
		/// Decoded strings are appended in the order they arrive on the wire, so their positions
		/// are kept.
		/// </summary>
		private readonly global::System.Collections.Generic.List<string> _param = new global::System.Collections.Generic.List<string>();
		[global::ProtoBuf.ProtoMember(2, Name=@"param", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::System.Collections.Generic.List<string> param
		{
			get { return _param; }
		}
	
		private int _protocolCode = default(int);
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"protocolCode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int protocolCode
		{
			get { return _protocolCode; }
			set { _protocolCode = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
