/*
 * Gives the client three optional protobuf-net fields: a key string, a server address string and a
 * 32-bit port. Empty strings and a zero port are defaults and are not written, so a reader gets
 * the initializers when a field is missing.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ProtoVO
{
	/// <summary>
	/// Match found (FIGHT_START_GAME): the fight server and the key for its room.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"S2CStartGame")]
	public class S2CStartGame : global::ProtoBuf.IExtensible
	{
		public S2CStartGame() {}
		
		private string _playerKey = string.Empty;
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"playerKey", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string playerKey
		{
			get { return _playerKey; }
			set { _playerKey = value; }
		}
		/// <summary>
		/// Kept as text; this code does no parsing or checking of the address.
		/// </summary>
		private string _fightServerIp = string.Empty;
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"fightServerIp", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string fightServerIp
		{
			get { return _fightServerIp; }
			set { _fightServerIp = value; }
		}
		/// <summary>
		/// Plain varint, so a port such as 7000 takes two bytes. A 0 means the field was either
		/// absent or zero.
		/// </summary>
		private int _fightServerPort = default(int);
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"fightServerPort", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int fightServerPort
		{
			get { return _fightServerPort; }
			set { _fightServerPort = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
