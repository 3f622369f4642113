/*
 * Names the deck to use by its index in a single varint field.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ProtoVO
{
	/// <summary>
	/// Picks the deck to fight with (RACE_CARD_DECK_USE).
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"C2SUseCardDeck")]
	public class C2SUseCardDeck : global::ProtoBuf.IExtensible
	{
		public C2SUseCardDeck() {}
		
		/// <summary>
		/// Has the same type as CardDeckInfo.index. Index 0 equals the default and is left off the
		/// wire, but it is still read back as 0.
		/// </summary>
		private int _index = default(int);
		/// <summary>
		/// Index 2 writes 0x08 0x02.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"index", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int index
		{
			get { return _index; }
			set { _index = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
