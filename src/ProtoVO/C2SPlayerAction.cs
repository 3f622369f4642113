/*
 * Wraps one PlayerAction as a nested message in field 1, so a single order can be sent on its own.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ProtoVO
{
	/// <summary>
	/// Sends one player order (FIGHT_ROOM_PLAYER_ACTION); the server plays it in a later frame.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"C2SPlayerAction")]
	public class C2SPlayerAction : global::ProtoBuf.IExtensible
	{
		public C2SPlayerAction() {}
		
		/// <summary>
		/// Null by default; a null action writes nothing, so the message then encodes to zero
		/// bytes.
		/// </summary>
		private PlayerAction _playerAction = null;
		/// <summary>
		/// The nested action is written as tag 0x0A, then its length, then its own fields.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"playerAction", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public PlayerAction playerAction
		{
			get { return _playerAction; }
			set { _playerAction = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
