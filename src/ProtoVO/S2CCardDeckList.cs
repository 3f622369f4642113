/*
 * Carries a repeated list of deck entries in field 1 for protobuf-net, with no scalar fields.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ProtoVO
{
	/// <summary>
	/// The player's decks (RACE_CARD_DECK_LIST).
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"S2CCardDeckList")]
	public class S2CCardDeckList : global::ProtoBuf.IExtensible
	{
		public S2CCardDeckList() {}
		
		/// <summary>
		/// The list is readonly and has no setter, so protobuf-net fills it by adding each decoded
		/// entry. Reading into an instance that already holds entries appends to them, and an empty
		/// list writes nothing.
		/// </summary>
		private readonly global::System.Collections.Generic.List<CardDeckInfo> _cardDeckInfo = new global::System.Collections.Generic.List<CardDeckInfo>();
		[global::ProtoBuf.ProtoMember(1, Name=@"cardDeckInfo", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::System.Collections.Generic.List<CardDeckInfo> cardDeckInfo
		{
			get { return _cardDeckInfo; }
		}
	
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
