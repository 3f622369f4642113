/*
 * Bundles two nested messages, the profile in field 1 and the backpack in field 2, each written by
 * protobuf-net as a length-prefixed sub-message.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ProtoVO
{
	/// <summary>
	/// The player's profile and backpack; items may be absent.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"S2CPlayerInfo")]
	public class S2CPlayerInfo : global::ProtoBuf.IExtensible
	{
		public S2CPlayerInfo() {}
		
		/// <summary>
		/// Starts null and stays null when field 1 is missing, so callers need a null check before
		/// reading profile members. A null value is not written.
		/// </summary>
		private PlayerInfo _playerInfo = null;
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"playerInfo", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public PlayerInfo playerInfo
		{
			get { return _playerInfo; }
			set { _playerInfo = value; }
		}
		private BackpackItems _items = null;
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"items", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public BackpackItems items
		{
			get { return _items; }
			set { _items = value; }
		}
		/// <summary>
		/// Stores fields this contract does not declare, so they survive a read and a later write.
		/// </summary>
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
