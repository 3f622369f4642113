/*
 * A request with no fields for the player profile. It serialises to zero bytes, and anything
 * unknown on read is kept in the extension object.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ProtoVO
{
	/// <summary>
	/// Asks for the player's profile (GT_PLAYER_INFO); carries no fields.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"C2SPlayerInfo")]
	public class C2SPlayerInfo : global::ProtoBuf.IExtensible
	{
		public C2SPlayerInfo() {}
		
		/// <summary>
		/// Created only on demand, so it stays null for ordinary messages.
		/// </summary>
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
