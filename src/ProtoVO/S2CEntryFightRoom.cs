/*
 * Pairs a 32-bit seed in field 1 with a repeated fighter list in field 2 for protobuf-net.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ProtoVO
{
	/// <summary>
	/// Room entry reply: the shared random seed and every fighter.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"S2CEntryFightRoom")]
	public class S2CEntryFightRoom : global::ProtoBuf.IExtensible
	{
		public S2CEntryFightRoom() {}
		
		/// <summary>
		/// A seed of 0 equals the default, so it is not written, and a reader gets 0 from the
		/// initializer either way.
		/// </summary>
		private int _randomSeed = default(int);
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"randomSeed", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int randomSeed
		{
			get { return _randomSeed; }
			set { _randomSeed = value; }
		}
		/// <summary>
		/// Getter-only list that decoding fills by appending, so reading into a used instance keeps
		/// its old fighters ahead of the new ones.
		/// </summary>
		private readonly global::System.Collections.Generic.List<FightPlayer> _fightPlayers = new global::System.Collections.Generic.List<FightPlayer>();
		[global::ProtoBuf.ProtoMember(2, Name=@"fightPlayers", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::System.Collections.Generic.List<FightPlayer> fightPlayers
		{
			get { return _fightPlayers; }
		}
	
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
