/*
 * A keep-alive with no fields for the game server session. It encodes to an empty byte array, and
 * fields it does not know are kept in the extension object.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ProtoVO
{
	/// <summary>
	/// Game server heartbeat (GT_PLAYER_HEARTBEAT); carries no fields.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"C2SHeartbeat")]
	public class C2SHeartbeat : global::ProtoBuf.IExtensible
	{
		public C2SHeartbeat() {}
		
		/// <summary>
		/// Stays null unless the extension is requested or unknown data is read.
		/// </summary>
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
