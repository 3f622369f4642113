/*
 * One order inside a FrameData or a C2SPlayerAction, built from eleven optional varint fields.
 * Which fields matter depends on type, and protobuf-net writes only the ones that differ from 0.
 * An order that sets just type, playerId and entityId therefore costs three tag and value pairs.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ProtoVO
{
	/// <summary>
	/// One player order in a frame; type picks which fields are used (positions are FloatTool ints).
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"PlayerAction")]
	public class PlayerAction : global::ProtoBuf.IExtensible
	{
		public PlayerAction() {}
		
		/// <summary>
		/// Type 0 is the default and is not written, so a reader sees 0 whether it was set to 0 or
		/// never set.
		/// </summary>
		private int _type = default(int);
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int type
		{
			get { return _type; }
			set { _type = value; }
		}
		/// <summary>
		/// A long varint with the same type as PlayerInfo.playerId, so the two can be compared
		/// directly.
		/// </summary>
		private long _playerId = default(long);
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"playerId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(long))]
		public long playerId
		{
			get { return _playerId; }
			set { _playerId = value; }
		}
		/// <summary>
		/// An int like RaceInfo.raceId; race 0 is dropped as a default.
		/// </summary>
		private int _raceId = default(int);
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"raceId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int raceId
		{
			get { return _raceId; }
			set { _raceId = value; }
		}
		/// <summary>
		/// The monster id and level travel as separate varints, and a level of 0 is omitted like
		/// every other default.
		/// </summary>
		private int _monsterId = default(int);
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"monsterId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int monsterId
		{
			get { return _monsterId; }
			set { _monsterId = value; }
		}
		private int _level = default(int);
		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"level", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int level
		{
			get { return _level; }
			set { _level = value; }
		}
		/// <summary>
		/// Positions are plain ints, so they travel exactly with no float conversion in this type.
		/// A negative x such as -1 takes ten bytes because TwosComplement does not zigzag.
		/// </summary>
		private int _x = default(int);
		[global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"x", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int x
		{
			get { return _x; }
			set { _x = value; }
		}
		/// <summary>
		/// Same encoding as x, with tag 0x38.
		/// </summary>
		private int _y = default(int);
		[global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"y", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int y
		{
			get { return _y; }
			set { _y = value; }
		}
		/// <summary>
		/// Tag 0x40; a z of 0 is left out.
		/// </summary>
		private int _z = default(int);
		[global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"z", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int z
		{
			get { return _z; }
			set { _z = value; }
		}
		/// <summary>
		/// Sent as an int like the positions, so each negative angle costs ten bytes.
		/// </summary>
		private int _angle = default(int);
		[global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"angle", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int angle
		{
			get { return _angle; }
			set { _angle = value; }
		}
		/// <summary>
		/// Skill 0 equals the default and is not written.
		/// </summary>
		private int _skillId = default(int);
		[global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"skillId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int skillId
		{
			get { return _skillId; }
			set { _skillId = value; }
		}
		/// <summary>
		/// Tag (11&lt;&lt;3)|0 = 0x58 still fits in one byte, because field numbers up to 15 need
		/// only a single tag byte.
		/// </summary>
		private int _entityId = default(int);
		[global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"entityId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int entityId
		{
			get { return _entityId; }
			set { _entityId = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
