/*
 * Carries a repeated list of race entries in field 1 for protobuf-net.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ProtoVO
{
	/// <summary>
	/// The races and units the player has unlocked (RACE_LIST).
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"S2CRaceList")]
	public class S2CRaceList : global::ProtoBuf.IExtensible
	{
		public S2CRaceList() {}
		
		/// <summary>
		/// Readonly and getter-only, so decoding adds entries to this instance's list. An empty
		/// list writes nothing and decodes back to an empty list, never null.
		/// </summary>
		private readonly global::System.Collections.Generic.List<RaceInfo> _raceInfo = new global::System.Collections.Generic.List<RaceInfo>();
		[global::ProtoBuf.ProtoMember(1, Name=@"raceInfo", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::System.Collections.Generic.List<RaceInfo> raceInfo
		{
			get { return _raceInfo; }
		}
	
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
