/*
 * The login request carries the account, connect key, platform id and platform token as
 * protobuf-net fields 1 to 4. Strings are written as length-prefixed UTF-8 and the id as a varint.
 * Any field left at its default, an empty string or 0, is not written, so a login with no platform
 * data sends only the first two fields.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ProtoVO
{
	/// <summary>
	/// Game server login (AUTH_LOGIN_CHECK): the account and connect key from the HTTP login.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"C2SLogin")]
	public class C2SLogin : global::ProtoBuf.IExtensible
	{
		public C2SLogin() {}
		
		/// <summary>
		/// Empty by default; setting it to the empty string has the same effect as not sending it.
		/// </summary>
		private string _account = string.Empty;
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"account", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string account
		{
			get { return _account; }
			set { _account = value; }
		}
		/// <summary>
		/// Written as tag 0x12, then the byte length, then the text.
		/// </summary>
		private string _connectKey = string.Empty;
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"connectKey", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string connectKey
		{
			get { return _connectKey; }
			set { _connectKey = value; }
		}
		/// <summary>
		/// Platform 0 equals the default and is dropped, so a 0 cannot be told apart from a missing
		/// value.
		/// </summary>
		private int _platId = default(int);
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"platId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int platId
		{
			get { return _platId; }
			set { _platId = value; }
		}
		/// <summary>
		/// Tag (4&lt;&lt;3)|2 = 0x22 comes before the token bytes; an empty token is not written.
		/// </summary>
		private string _platToken = string.Empty;
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"platToken", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string platToken
		{
			get { return _platToken; }
			set { _platToken = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
