/*
 * An empty request whose whole meaning is its type. Serialising it gives zero bytes, and any
 * fields a peer sends anyway are kept in the extension object.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ProtoVO
{
	/// <summary>
	/// Cancels matching (MATCH_CANCEL); carries no fields.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"C2SCancelMatch")]
	public class C2SCancelMatch : global::ProtoBuf.IExtensible
	{
		public C2SCancelMatch() {}
		
		/// <summary>
		/// Stays null until an unknown field is read or createIfMissing asks for it.
		/// </summary>
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
