/*
 * Protobuf-net message with three optional int fields: rankType (tag 1), myRank (tag 2) and
 * myScore (tag 3). They are encoded as plain varints and default to 0. Unknown fields read from
 * the wire are kept in extensionObject through IExtensible.
 */
using System;
using System.ComponentModel;
using ProtoBuf;
namespace ProtoVO
{
    #region 服务器推送排行榜
    [Serializable, ProtoContract(Name = @"S2CUpdateRank")]
    public class S2CUpdateRank : IExtensible
    {
        private int _rankType;
        /// <summary>
        /// With a default of 0 on an optional field, a value of 0 is not written when serializing
        /// and reads back as 0.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = @"rankType", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int rankType
        {
            get { return _rankType; }
            set { _rankType = value; }
        }
        private int _myRank;
        [ProtoMember(2, IsRequired = false, Name = @"myRank", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int myRank
        {
            get { return _myRank; }
            set { _myRank = value; }
        }
        private int _myScore;
        [ProtoMember(3, IsRequired = false, Name = @"myScore", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int myScore
        {
            get { return _myScore; }
            set { _myScore = value; }
        }
        private IExtension extensionObject;
        IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
    #endregion
}
