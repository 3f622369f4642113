/*
 * Carries the requested name as string field 1. An empty name equals the default and is not
 * written, so that request arrives as an empty message.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ProtoVO
{
	/// <summary>
	/// Asks for a new player name (PLAYER_RENAME).
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"C2SRename")]
	public class C2SRename : global::ProtoBuf.IExtensible
	{
		public C2SRename() {}
		
		/// <summary>
		/// The setter stores the value as given; a name of "abc" encodes as 0x0A 0x03 followed by
		/// the three bytes.
		/// </summary>
		private string _name = string.Empty;
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string name
		{
			get { return _name; }
			set { _name = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
