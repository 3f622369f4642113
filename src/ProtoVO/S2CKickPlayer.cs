/*
 * Carries a single integer code in field 1 for protobuf-net.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ProtoVO
{
	/// <summary>
	/// Server push that drops the player (GT_PLAYER_KICK_OFFLINE).
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"S2CKickPlayer")]
	public class S2CKickPlayer : global::ProtoBuf.IExtensible
	{
		public S2CKickPlayer() {}
		
		/// <summary>
		/// A code of 0 is the default and is not written, so a sender cannot make 0 differ from no
		/// code. Negative codes cost ten bytes as plain varints.
		/// </summary>
		private int _reason = default(int);
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"reason", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int reason
		{
			get { return _reason; }
			set { _reason = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
