/*
 * Reports which camp this client considers the winner, as a single varint field. A camp of 0 is
 * the default and is omitted, so the receiver reads 0 whether it was sent or not.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ProtoVO
{
	/// <summary>
	/// Reports the end of a fight (FIGHT_ROOM_FIGHT_END) with the camp this client saw win.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"C2SFightEnd")]
	public class C2SFightEnd : global::ProtoBuf.IExtensible
	{
		public C2SFightEnd() {}
		
		/// <summary>
		/// Camp numbers are not defined here; the field sends whatever int the caller sets.
		/// </summary>
		private int _victoryCamp = default(int);
		/// <summary>
		/// Camp 2 writes 0x08 0x02.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"victoryCamp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int victoryCamp
		{
			get { return _victoryCamp; }
			set { _victoryCamp = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
