/*
 * Wraps the list of BackpackItem entries a player owns as one protobuf-net message. Each entry is
 * written as its own length-prefixed field 1, so an empty list puts no bytes on the wire.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ProtoVO
{
	/// <summary>
	/// The items a player owns.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"BackpackItems")]
	public class BackpackItems : global::ProtoBuf.IExtensible
	{
		public BackpackItems() {}
		
		/// <summary>
		/// The list is readonly and never null, so callers add to it instead of replacing it.
		/// Deserialising into an existing instance appends to what the list already holds.
		/// </summary>
		private readonly global::System.Collections.Generic.List<BackpackItem> _itemList = new global::System.Collections.Generic.List<BackpackItem>();
		/// <summary>
		/// Each element is tagged (1&lt;&lt;3)|2 = 0x0A, followed by the element's byte length.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, Name=@"itemList", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::System.Collections.Generic.List<BackpackItem> itemList
		{
			get { return _itemList; }
		}
	
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
