/*
 * Holds a single item id as a protobuf-net contract and serves as the element type of
 * BackpackItems.itemList. Fields this class does not declare are kept in the extension object when
 * read, so they are written out again.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ProtoVO
{
	/// <summary>
	/// One owned item.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"BackpackItem")]
	public class BackpackItem : global::ProtoBuf.IExtensible
	{
		/// <summary>
		/// protobuf-net needs this parameterless constructor to create the instance before it fills
		/// the fields.
		/// </summary>
		public BackpackItem() {}
		
		private int _itemId = default(int);
		/// <summary>
		/// Field 1 is a plain varint, so itemId 5 writes 0x08 0x05. An itemId of 0 equals the
		/// declared default and is left off the wire.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"itemId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int itemId
		{
			get { return _itemId; }
			set { _itemId = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		/// <summary>
		/// The extension buffer is created only when createIfMissing is true, so a message with no
		/// unknown fields keeps it null.
		/// </summary>
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
