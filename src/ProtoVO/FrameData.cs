/*
 * One lockstep turn, made of a frame index and state as varints and the orders as repeated nested
 * PlayerAction messages in field 3. A frame with state 0 and no orders encodes only its index, and
 * frame 0 in that case encodes to nothing at all.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ProtoVO
{
	/// <summary>
	/// One lockstep turn: its index, the room state (1 start, 3 over) and the orders played in it.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"FrameData")]
	public class FrameData : global::ProtoBuf.IExtensible
	{
		public FrameData() {}
		
		/// <summary>
		/// Frame 0 equals the default and is not written, but it reads back as 0 all the same.
		/// </summary>
		private int _frameIndex = default(int);
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"frameIndex", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int frameIndex
		{
			get { return _frameIndex; }
			set { _frameIndex = value; }
		}
		/// <summary>
		/// Only the values 1 and 3 are named for this type; any other int passes through unchanged.
		/// </summary>
		private int _state = default(int);
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"state", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int state
		{
			get { return _state; }
			set { _state = value; }
		}
		/// <summary>
		/// The list is readonly and is appended to on deserialise, so the actions keep the order
		/// they had on the wire.
		/// </summary>
		private readonly global::System.Collections.Generic.List<PlayerAction> _playerActions = new global::System.Collections.Generic.List<PlayerAction>();
		/// <summary>
		/// Each order is written as tag 0x1A, then its length, then the action's fields.
		/// </summary>
		[global::ProtoBuf.ProtoMember(3, Name=@"playerActions", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::System.Collections.Generic.List<PlayerAction> playerActions
		{
			get { return _playerActions; }
		}
	
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
