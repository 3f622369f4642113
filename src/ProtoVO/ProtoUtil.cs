/*
 * Converts between protobuf-net messages and ByteBufs. encode writes a 4-byte message type, a
 * 2-byte sequence number and the serialized body, and decode deserializes whatever is still
 * readable.
 */
using cocosocket4unity;
using System;
using System.IO;
using UnityEngine;
namespace ProtoVO
{
	public class ProtoUtil
	{
		private static SequenceNo SendSequence=new SequenceNo();

        public static ByteBuf encode<T>(Game netType,bool resend, T requestVO)
        {
            int type = netType.GetHashCode();
            return encode<T>(type, resend, requestVO);
        }

        /// <summary>
        /// 编码请求
        /// </summary>
        /// <param name="netType"></param>
        /// <param name="requestVO"></param>
        /// <returns></returns>
		public static ByteBuf encode<T>(int netType, bool resend, T requestVO)
		{
			// Only resend messages draw a number from the shared SendSequence. Other messages use
			// 0, which NetProxy.Send does not cache.
			int bufferNo = resend ? SendSequence.GetNew() : 0;
			byte[] encodedMsg;

			using (MemoryStream ms = new MemoryStream())
			{
				//Q-proto序列化
				ProtoBuf.Serializer.Serialize<T>(ms, requestVO);
				encodedMsg = new byte[ms.Length];
				ms.Position = 0;
				ms.Read(encodedMsg, 0, encodedMsg.Length);
			}

			//消息的类型和协议内容
			//编码buffer
			int headLen = 4 + 2; //四字节消息类型 两字节消息序号
			ByteBuf buffer = new ByteBuf(encodedMsg.Length + headLen);
			buffer.WriteInt(netType);
			// The header keeps only the low 16 bits while BufNo keeps the full int, so a sequence
			// number of 70000 is written as 4464.
			buffer.WriteShort((short)bufferNo);
			buffer.WriteBytes(encodedMsg);

            //是否是包含性的消息
            buffer.Reliable = true;
            buffer.BufType = (int)netType;
			buffer.BufNo = bufferNo;
			return buffer;
		}

		public static T decode<T>(ByteBuf buffer)
		{
			//先得到收到的字节流
			byte[] buf = new byte[buffer.ReadableBytes()];
			// Copies from the reader index, so once SplitPackets has read the type and sequence
			// fields, only the payload is deserialized.
			System.Array.Copy(buffer.GetRaw(), buffer.ReaderIndex(), buf, 0, buf.Length);

			//Q-proto 反序列化
			using (MemoryStream ms = new MemoryStream())
			{
				ms.Write(buf, 0, buf.Length);
				ms.Position = 0;
                T t = ProtoBuf.Serializer.Deserialize<T>(ms);
				return t;
			}
		}
	}
}
