/*
 * Wraps a single nested frame in field 1, written by protobuf-net as a length-prefixed
 * sub-message.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ProtoVO
{
	/// <summary>
	/// One lockstep frame (FIGHT_ROOM_FRAME_DATA).
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"S2CFightFrameData")]
	public class S2CFightFrameData : global::ProtoBuf.IExtensible
	{
		public S2CFightFrameData() {}
		
		/// <summary>
		/// Starts null, and a null frame is not written. A message without field 1 decodes with
		/// frameData still null, so readers must check it before use.
		/// </summary>
		private FrameData _frameData = null;
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"frameData", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public FrameData frameData
		{
			get { return _frameData; }
			set { _frameData = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
