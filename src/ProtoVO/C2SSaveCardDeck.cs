/*
 * Sends one CardDeckInfo as nested field 1 for saving. The deck carries its own index, so this
 * wrapper needs no other field.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ProtoVO
{
	/// <summary>
	/// Saves one deck (RACE_SAVE_CARD_DECK).
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"C2SSaveCardDeck")]
	public class C2SSaveCardDeck : global::ProtoBuf.IExtensible
	{
		public C2SSaveCardDeck() {}
		
		/// <summary>
		/// Null by default, and a null deck is not written, which gives an empty message.
		/// </summary>
		private CardDeckInfo _cardDeckInfo = null;
		/// <summary>
		/// Written as tag 0x0A, then the nested length, then the deck's own fields.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"cardDeckInfo", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public CardDeckInfo cardDeckInfo
		{
			get { return _cardDeckInfo; }
			set { _cardDeckInfo = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
