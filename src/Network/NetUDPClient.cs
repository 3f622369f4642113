using UnityEngine;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System;
using cocosocket4unity;

namespace Network
{
    /// <summary>
    /// UDP client for the fight server: one message per datagram, sent and received on a
    /// background thread; the game thread only queues sends and takes received messages.
    /// </summary>
    public class NetUDPClient
    {
        private const int m_msgHeadLength = 4 + 2; // 消息类型 + 消息序号
        private const int m_readBufferLength = 65536;

        private IPEndPoint m_remote;
        /// <summary>
        /// The open socket; each background loop runs only while this is still its own socket.
        /// </summary>
        private volatile Socket m_socket;
        private byte[] m_readBuffer = new byte[m_readBufferLength];

        private Queue<ByteBuf> m_sendMessageList = new Queue<ByteBuf>();
        private readonly System.Object m_sendQueueLocker = new System.Object();
        private Queue<ByteBuf> m_recvMessageList = new Queue<ByteBuf>();
        private readonly System.Object m_recvQueueLocker = new System.Object();

        /// <summary>
        /// Sets the fight server address; the socket opens in Start.
        /// </summary>
        public void Connect(string ip, int port)
        {
            m_remote = new IPEndPoint(IPAddress.Parse(ip.Trim()), port);
        }

        /// <summary>
        /// Re-targets the client; called between Stop and Start.
        /// </summary>
        public void Reconnect(string ip, int port)
        {
            Connect(ip, port);
        }

        /// <summary>
        /// Opens the socket to the set address and starts its background loop.
        /// </summary>
        public void Start()
        {
            if (m_socket != null)
            {
                return;
            }
            Socket socket = new Socket(m_remote.AddressFamily, SocketType.Dgram, ProtocolType.Udp);
            socket.Connect(m_remote);
            m_socket = socket;

            Thread thread = new Thread(() => DoNetProcess(socket));
            thread.IsBackground = true;
            thread.Start();
            Debug.Log("--------NetUDPClient [Start] UDP " + m_remote);
        }

        /// <summary>
        /// Closes the socket; queued sends stay and go out after the next Start unless ClearSendList
        /// drops them.
        /// </summary>
        public void Stop()
        {
            Socket socket = m_socket;
            m_socket = null;
            if (socket != null)
            {
                socket.Close();
            }
        }

        public bool IsRunning()
        {
            return m_socket != null;
        }

        public void Send(ByteBuf buffer)
        {
            lock (m_sendQueueLocker)
            {
                m_sendMessageList.Enqueue(buffer);
            }
        }

        public void ClearSendList()
        {
            lock (m_sendQueueLocker)
            {
                m_sendMessageList.Clear();
            }
        }

        /// <summary>
        /// Moves up to maxCount received messages, oldest first, to the end of output.
        /// </summary>
        public void Receive(int maxCount, LinkedList<ByteBuf> output)
        {
            lock (m_recvQueueLocker)
            {
                while (maxCount > 0 && m_recvMessageList.Count > 0)
                {
                    output.AddLast(m_recvMessageList.Dequeue());
                    maxCount--;
                }
            }
        }

        private void DoNetProcess(Socket socket)
        {
            while (m_socket == socket)
            {
                try
                {
                    DoSend(socket);
                    // Waits up to 5 ms for a datagram, which also paces the loop.
                    if (socket.Poll(5000, SelectMode.SelectRead))
                    {
                        DoReceive(socket);
                    }
                }
                catch (Exception e)
                {
                    if (m_socket == socket)
                    {
                        Debug.Log("--------NetUDPClient [DoNetProcess] UDP 异常 " + e.Message);
                    }
                }
            }
        }

        private void DoSend(Socket socket)
        {
            while (true)
            {
                ByteBuf buf;
                lock (m_sendQueueLocker)
                {
                    if (m_sendMessageList.Count == 0)
                    {
                        return;
                    }
                    buf = m_sendMessageList.Dequeue();
                }
                // The whole message from index 0: type, sequence and body.
                socket.Send(buf.GetRaw(), 0, buf.ReaderIndex() + buf.ReadableBytes(), SocketFlags.None);
            }
        }

        private void DoReceive(Socket socket)
        {
            int readlen = socket.Receive(m_readBuffer);
            if (readlen < m_msgHeadLength)
            {
                return;
            }
            byte[] msg = new byte[readlen];
            System.Buffer.BlockCopy(m_readBuffer, 0, msg, 0, readlen);
            ByteBuf buffer = new ByteBuf(msg);
            // Datagram is 4-byte type then 2-byte sequence, matching ProtoUtil.encode.
            buffer.BufType = buffer.ReadInt();
            buffer.BufNo = buffer.ReadShort();
            lock (m_recvQueueLocker)
            {
                m_recvMessageList.Enqueue(buffer);
            }
        }
    }
}
