// Stand-in for cocosocket4unity (ByteBuf): a growable big-endian byte buffer with the members the
// game calls, plus the message fields the game's fork adds (BufType, BufNo, Reliable).
using System;

namespace cocosocket4unity
{
    /// <summary>
    /// A byte array with a reader and a writer index; numbers are written and read big-endian.
    /// </summary>
    public class ByteBuf
    {
        private byte[] m_data;
        private int m_readerIndex;
        private int m_writerIndex;

        /// <summary>
        /// An empty buffer with room for capacity bytes.
        /// </summary>
        public ByteBuf(int capacity)
        {
            m_data = new byte[capacity];
        }

        /// <summary>
        /// A buffer over src, all of it readable.
        /// </summary>
        public ByteBuf(byte[] src)
        {
            m_data = src;
            m_writerIndex = src.Length;
        }

        /// <summary>
        /// Message id.
        /// </summary>
        public int BufType { get; set; }

        /// <summary>
        /// Sequence number; 0 for an unsequenced message.
        /// </summary>
        public int BufNo { get; set; }

        /// <summary>
        /// Whether the message must arrive.
        /// </summary>
        public bool Reliable { get; set; }

        /// <summary>
        /// The underlying array.
        /// </summary>
        public byte[] GetRaw()
        {
            return m_data;
        }

        public int ReaderIndex()
        {
            return m_readerIndex;
        }

        public int ReadableBytes()
        {
            return m_writerIndex - m_readerIndex;
        }

        public int ReadInt()
        {
            int v = (m_data[m_readerIndex] << 24) | (m_data[m_readerIndex + 1] << 16)
                | (m_data[m_readerIndex + 2] << 8) | m_data[m_readerIndex + 3];
            m_readerIndex += 4;
            return v;
        }

        public short ReadShort()
        {
            short v = (short)((m_data[m_readerIndex] << 8) | m_data[m_readerIndex + 1]);
            m_readerIndex += 2;
            return v;
        }

        public ByteBuf WriteInt(int v)
        {
            EnsureWritable(4);
            m_data[m_writerIndex++] = (byte)(v >> 24);
            m_data[m_writerIndex++] = (byte)(v >> 16);
            m_data[m_writerIndex++] = (byte)(v >> 8);
            m_data[m_writerIndex++] = (byte)v;
            return this;
        }

        public ByteBuf WriteShort(short v)
        {
            EnsureWritable(2);
            m_data[m_writerIndex++] = (byte)(v >> 8);
            m_data[m_writerIndex++] = (byte)v;
            return this;
        }

        public ByteBuf WriteBytes(byte[] src)
        {
            EnsureWritable(src.Length);
            Buffer.BlockCopy(src, 0, m_data, m_writerIndex, src.Length);
            m_writerIndex += src.Length;
            return this;
        }

        private void EnsureWritable(int count)
        {
            if (m_writerIndex + count > m_data.Length)
            {
                Array.Resize(ref m_data, Math.Max(m_data.Length * 2, m_writerIndex + count));
            }
        }
    }
}
