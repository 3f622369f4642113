/*
 * Requests a range of frames by start index and count, written as plain varints in fields 1 and 2.
 * Each value equal to 0 is its default and is skipped on the wire.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ProtoVO
{
	/// <summary>
	/// Asks again for frames from frameIndex on (FIGHT_ROOM_FRAME_DATA); count -1 means up to the latest.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"C2SFightFrameData")]
	public class C2SFightFrameData : global::ProtoBuf.IExtensible
	{
		public C2SFightFrameData() {}
		
		/// <summary>
		/// Index 0 matches the default and is not written, so the reader cannot tell it apart from
		/// an unset index.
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
		/// TwosComplement does not zigzag, so the -1 sentinel costs ten varint bytes: tag 0x10,
		/// then 0xFF nine times, then 0x01. A count of 0 is omitted.
		/// </summary>
		private int _count = default(int);
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"count", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int count
		{
			get { return _count; }
			set { _count = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
