/*
 * Carries many nested frames as the repeated field 1 for protobuf-net.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ProtoVO
{
	/// <summary>
	/// A batch of lockstep frames (FIGHT_ROOM_SYNC_FRAME_DATA).
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"S2CSyncFightFrameData")]
	public class S2CSyncFightFrameData : global::ProtoBuf.IExtensible
	{
		public S2CSyncFightFrameData() {}
		
		/// <summary>
		/// Frames keep wire order because decoding appends each one in turn. The list is readonly,
		/// so reading into a used instance adds to its old frames rather than replacing them.
		/// </summary>
		private readonly global::System.Collections.Generic.List<FrameData> _frameData = new global::System.Collections.Generic.List<FrameData>();
		[global::ProtoBuf.ProtoMember(1, Name=@"frameData", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::System.Collections.Generic.List<FrameData> frameData
		{
			get { return _frameData; }
		}
	
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
