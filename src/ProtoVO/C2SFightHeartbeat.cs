/*
 * A keep-alive message with no fields for the fight connection. It serialises to zero bytes and
 * carries meaning only by being sent.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ProtoVO
{
	/// <summary>
	/// Fight server heartbeat (FIGHT_ROOM_HEARTBEAT); carries no fields.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"C2SFightHeartbeat")]
	public class C2SFightHeartbeat : global::ProtoBuf.IExtensible
	{
		public C2SFightHeartbeat() {}
		
		/// <summary>
		/// A lazily created holder for any fields this contract does not declare.
		/// </summary>
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
