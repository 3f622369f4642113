/*
 * Describes one deck as an index, two id lists and an in-use flag. protobuf-net writes the index
 * and the flag only when they differ from their defaults, and writes each list element as a
 * separate tagged varint. Because the lists are readonly, deserialising adds to them, so ids
 * accumulate if an instance is read into again without clearing.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ProtoVO
{
	/// <summary>
	/// One deck: its index, unit and spell ids (0 = empty slot) and whether it is in use.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"CardDeckInfo")]
	public class CardDeckInfo : global::ProtoBuf.IExtensible
	{
		public CardDeckInfo() {}
		
		private int _index = default(int);
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"index", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int index
		{
			get { return _index; }
			set { _index = value; }
		}
		/// <summary>
		/// Order and length are kept on the wire. Zero entries are written like any other element,
		/// so empty slots survive a round trip.
		/// </summary>
		private readonly global::System.Collections.Generic.List<int> _monsterId = new global::System.Collections.Generic.List<int>();
		/// <summary>
		/// The list is not packed, so three ids cost three 0x10 tag bytes plus their varints.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2, Name=@"monsterId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public global::System.Collections.Generic.List<int> monsterId
		{
			get { return _monsterId; }
		}
	
		/// <summary>
		/// Works the same way as monsterId, with each element carrying tag 0x18.
		/// </summary>
		private readonly global::System.Collections.Generic.List<int> _magicId = new global::System.Collections.Generic.List<int>();
		[global::ProtoBuf.ProtoMember(3, Name=@"magicId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public global::System.Collections.Generic.List<int> magicId
		{
			get { return _magicId; }
		}
	
		/// <summary>
		/// False is the default and is omitted; true writes 0x20 0x01.
		/// </summary>
		private bool _inUse = default(bool);
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"inUse", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(default(bool))]
		public bool inUse
		{
			get { return _inUse; }
			set { _inUse = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
