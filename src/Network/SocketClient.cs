/*
 * Runs a TCP client whose connect, send and receive work happens on a background thread. The
 * constructor starts that thread, and it polls State every 5 ms until State becomes Stop. Other
 * threads only change State through Connect, ReConnect or DisConnect, and they exchange messages
 * through two queues, each guarded by its own lock. Outgoing ByteBufs are framed with a 4-byte
 * big-endian length and packed into a 4096-byte write buffer. Incoming bytes collect in a
 * 131072-byte read buffer and are cut into frames; each frame's type and sequence number are read
 * before the message is queued for Receive. Connection failures and drops go through DoClosed,
 * which empties both queues and leaves the state at Disconnect until Connect or ReConnect is
 * called again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Text;
using System.Linq;
using System;
using cocosocket4unity;

namespace Network
{
    public class SocketClient
    {       
		private NetState m_state;
        public NetState State
        {
            get
            {
                return m_state;
            }
            set
            {
                this.m_state = value;
               // Every state change is logged, including changes made from socket callbacks that
               // run on other threads.
               Debug.Log("--------SocketClient [State] " + m_state);
            }
        }

		private NetEventType m_eventType;
        public NetEventType EventType
        {
            get { return m_eventType; }
            set
            {
                this.m_eventType = value;
            }
        }

        private string m_ip;
        private int m_port;
		private Socket m_socket;
        private bool m_isConnectionSuccessful = false;
        private bool m_isIP = true;
        private ManualResetEvent m_timeOutObject = new ManualResetEvent(false);
        public SocketClient()
        {
            // Buffers and queues are created before the thread starts because DoNetProcess reads
            // them. The thread begins in Default and idles until Connect is called.
            m_socket = null;
            State = NetState.Default;
            EventType = NetEventType.None;
            
            m_recvMessageList = new Queue<ByteBuf>();
            m_readFlag = false;
            m_readBufferSize = 0;
            m_readBuffer = new byte[m_readBufferLength];

            m_sendMessageList = new Queue<ByteBuf>();
            m_writeFlag = false;
            m_writeBufferSize = 0;
            m_writeBuffer = new byte[m_writeBufLength];

            Thread mainThread = new Thread(DoNetProcess);
            mainThread.IsBackground = true;
            mainThread.Start();
        }

        /// <summary>
        /// Only stores the endpoint and requests a connection; the network thread picks up the
        /// Connect state within about 5 ms and does the blocking work in DoConnect.
        /// </summary>
        public void Connect(string ip, int port, bool isIp)
        {
            this.m_ip = ip;
            this.m_port = port;
            this.m_isIP = isIp;

            State = NetState.Connect;
        }

		/// <summary>
		/// Reconnect this instance.
		/// </summary>
        public void ReConnect()
        {
            State = NetState.Reconnect;
        }

		/// <summary>
		/// Disconnect this instance.
		/// </summary>
        public void DisConnect()
        {
            // The second assignment makes the state Disconnect even when DoClosed's try block
            // throws before reaching its own assignment.
            DoClosed();
            State = NetState.Disconnect;
        }
        //---------------------------数据相关----------------------------
         //----------send------------------
        private Queue<ByteBuf> m_sendMessageList;
        private readonly System.Object m_sendQueueLocker = new System.Object();
        /// <summary>
        /// 发送数据
        /// </summary>	
        /// <param name="message">Message.</param>
        public void Send(ByteBuf buffer)
        {
            // Only queues the buffer; DoSend on the network thread later copies it into the write
            // buffer. Messages queued while the client is not running wait here unless DoClosed
            // clears them first.
            lock (m_sendQueueLocker)
            {
                m_sendMessageList.Enqueue(buffer);
            }           
        }


        const int m_writeBufLength = 4096;// 缓冲区大小 
        private bool m_writeFlag;// 是否正在写数据(发送数据)  
        private int m_writeBufferSize;
        private byte[] m_writeBuffer; // 数据缓冲区  


		/// <summary>
		/// 发送数据
		/// </summary>
        private bool DoSend()
        {
            // A dropped connection is detected here and closed, which moves the state to
            // Disconnect and stops the send/receive cycle.
            if (!m_socket.Connected)
            {
                Debug.Log("--------SocketClient[DoSend] TCP DoSend 与服务器已断开连接，发送数据失败");
                DoClosed();
                return false;
            }


            // Only one BeginSend is in flight at a time. SendCallback clears m_writeFlag when it
            // finishes, and queued messages wait for the next 5 ms pass.
            if (m_writeFlag)// 正在发送数据   
            {
                return true;
            }

            // 写数据  
            try
            {
                lock (m_sendQueueLocker)
                {
                    if (m_sendMessageList.Count == 0)
                    {
                        return true;
                    }
                    int bufLength = m_writeBufLength;//4096
                    // Copies messages in queue order while space remains. The loop stops at the
                    // first message that does not fit and leaves it, and everything behind it,
                    // queued for a later pass.
                    while (m_writeBufferSize < bufLength && m_sendMessageList.Count > 0)
                    {
                        ByteBuf buf = m_sendMessageList.Peek();
                        int msglength =  buf.ReadableBytes();
                        // Each message takes msglength plus a 4-byte length prefix, and both
                        // are checked against the 4096 buffer.
                        int nNewLength = m_writeBufferSize + msglength;// 防止溢出  
                        // Example: with 104 bytes already packed, a 3000-byte message needs 104 +
                        // 3000 + 4 = 3108 <= 4096, so it fits. A message longer than 4092 bytes
                        // can never fit.
                        if (nNewLength + m_msgHeadLength <= bufLength)
                        {
                            //消息长度
							byte[] length = BitConverter.GetBytes(msglength);//消息字节流的长度
                                                                          //高位在前低位在后，服务器需要反过来转
                            Array.Reverse(length);

                            // BitConverter uses the machine's byte order; on a little-endian host
                            // the reverse gives big-endian, so a length of 100 is written as 00 00
                            // 00 64. SplitPackets reverses the bytes the same way when reading.
                            System.Buffer.BlockCopy(length, 0, m_writeBuffer, m_writeBufferSize, length.Length);
                            m_writeBufferSize += length.Length;
							System.Buffer.BlockCopy(buf.GetRaw(), 0, m_writeBuffer, m_writeBufferSize, msglength);
                            m_writeBufferSize += msglength;  // 更新数据写入长度
                            m_sendMessageList.Dequeue();//删除已经复制到缓冲区的数据  
                        }
                        else
                        {
                            break;
                        }
                    }
                }

                // 发送数据到服务器  
                try
                {
                    if (m_writeBufferSize > 0)
                    {
                        m_writeFlag = true;
                        // m_writeFlag is set before BeginSend so that the next pass cannot start
                        // an overlapping send.
                        m_socket.BeginSend(m_writeBuffer, 0, m_writeBufferSize, SocketFlags.None, new AsyncCallback(SendCallback), m_socket);
                    }
                }
                catch (Exception e)
                {                    
                    Debug.Log("--------SocketClient[DoSend] TCP DoSend 异常1. " +e);
                    return false;
                }
            }
            catch (Exception ex)
            {             
                Debug.Log("--------SocketClient[DoSend] TCP DoSend 异常2. " +ex);
                return false;
            }
            return true;
        }


		/// <summary>
		/// 发送数据回调
		/// </summary>
        private void SendCallback(IAsyncResult iar)
        {
            try
            {
                if (m_socket != null)
                {
                    int nBytesSent = m_socket.EndSend(iar);

                    // A partial send leaves the rest at the front, where the next DoSend can
                    // append to it and send it. Example: with 104 bytes queued and 60 sent, 44
                    // remain and are copied from offset 60 to offset 0.
                    m_writeBufferSize -= nBytesSent;
                    if (m_writeBufferSize < 0)
                    {
                        m_writeBufferSize = 0;
                    }
                    // 还有数据没有发送完毕,全部移动的最前面  
                    if (m_writeBufferSize > 0)
                    {
                        System.Buffer.BlockCopy(m_writeBuffer, nBytesSent, m_writeBuffer, 0,
                            m_writeBufferSize);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.Log("--------SocketClient[SendCallback] TCP SendCallback 异常   " +e);
            }
            finally
            {
                // Cleared in finally so that a failed EndSend does not block all later sends.
                m_writeFlag = false;// 重置发送标志
            }
        }

        //----------receive------------------
        private const int m_msgHeadLength = 4; // 消息头字节数(四字节表示消息长度)        
        private const int m_msgTypeLength = 4; // 协议号长度
        private const int m_readBufferLength = 131072; // 缓冲区大小  2048*64
        private bool m_readFlag;// 是否正在读数据   
        private int m_readBufferSize;// 已经读取的长度。  
        private byte[] m_readBuffer;// 消 息数据缓冲区 
        private Queue<ByteBuf> m_recvMessageList;// 存储服务器发来的数据  
        private readonly System.Object m_recvQueueLocker = new System.Object();

		public ByteBuf Receive()
        {
			// Returns null when the client is not Runing or nothing is queued. The count is
			// checked once without the lock as a cheap test, then again under the lock before
			// dequeuing.
			if (m_state != NetState.Runing) {
				return null;
			}
			ByteBuf buffer = null;
            if (m_recvMessageList.Count > 0)
            {
                lock (m_recvQueueLocker)
                {
                    if (m_recvMessageList.Count > 0)
                    {
                        buffer = m_recvMessageList.Dequeue();
                    }
                }
            }
            return buffer;
        }


		/// <summary>
		/// 表示与服务器是否连接
		/// </summary>
		public bool IsConnected()  
        {  
			if (m_socket != null && m_socket.Connected)  
            {  
                return true;  
            }  
            else  
            {  
                return false;  
            }  
        }


		/// <summary>
		/// 连接
		/// </summary>
        public void DoConnect()
        {
            try
            {

                Debug.Log("--------SocketClient [DoConnect] TCP 开始连接");
                // Reset first so that a Set left over from an earlier attempt cannot end the wait
                // below early.
                m_timeOutObject.Reset();
                m_isConnectionSuccessful = false;               
                m_ip = m_ip.Trim();
                IPAddress ipAddress;
                if(m_isIP){
                    ipAddress = IPAddress.Parse(m_ip);
                }else{                    
                 IPHostEntry ipHostInfo = Dns.GetHostEntry(m_ip);
                 // Uses the first resolved address; the socket is created for its address
                 // family.
                 ipAddress = ipHostInfo.AddressList[0];
                }
                IPEndPoint remoteEp = new IPEndPoint(ipAddress, m_port);
				m_socket = new Socket(ipAddress.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
				m_socket.BeginConnect(remoteEp,
                    new AsyncCallback(ConnectCallback), m_socket);
                // Blocks the network thread for up to 5000 ms. ConnectCallback always sets
                // m_timeOutObject in its finally block, whether or not the connect succeeded.
                if (m_timeOutObject.WaitOne(5000, false))//连接超时
                {
                    // The wait was signaled in time but ConnectCallback did not mark success, for
                    // example because EndConnect threw after the server refused the connection.
                    if (!m_isConnectionSuccessful)//超时后未连接成功
                    {
                        DoClosed();
                        Debug.Log("--------SocketClient [DoConnect] TCP 连接不成功");
                        EventType = NetEventType.ConnectTimeOut;
                    }
                }
                else
                {
                    DoClosed();
                    EventType =NetEventType.ConnectTimeOut;
                    Debug.Log("--------SocketClient [DoConnect] TCP连接等待超时， 连接不成功");
                }

            }
            catch (Exception e)
            {
                // Parse, DNS and socket errors also end as ConnectTimeOut. DoClosed leaves the
                // state at Disconnect, so no retry happens until Connect or ReConnect is called
                // again.
                Debug.Log("--------SocketClient [DoConnect] TCP连接异常: " + e.Message);
                DoClosed();
                EventType = NetEventType.ConnectTimeOut;
            }
        }

		private void ConnectCallback(IAsyncResult asyncConnect){
			m_isConnectionSuccessful = false;
			try{
				if (m_socket != null){
					m_socket.EndConnect (asyncConnect);
				}
				if (m_socket == null || !m_socket.Connected) {
					Debug.Log("--------SocketClient [ConnectCallback] TCP连接后等待服务端返回超时");
					if (m_socket != null) {
						DoClosed ();
					}
				} else {                    
					// On success the read and write counters are reset so that no bytes from an
					// earlier connection are reused. Setting Runing then starts the send/receive
					// cycle in DoNetProcess.
					m_isConnectionSuccessful = true;
					m_readFlag = false;       
					m_readBufferSize = 0;
					m_writeFlag = false;       
					m_writeBufferSize = 0;


					State = NetState.Runing;                    
					EventType = NetEventType.Connected;
                    Debug.Log("--------SocketClient [ConnectCallback] TCP 已连接上 SocketHashCode: " + m_socket.GetHashCode()
						+" 当前状态: "+m_state);
				}
			}catch(Exception e){
				Debug.Log("--------SocketClient [ConnectCallback] TCP Exception = " + e.Message);
			}finally{
				m_timeOutObject.Set();
			}
		}

		/// <summary>
		/// 关闭连接
		/// </summary>
		private void DoClosed()
        {
            try
            {
				// Unsent messages are discarded along with the socket. The receive queue is
				// cleared too, so Receive returns nothing from the old connection.
				m_sendMessageList.Clear ();

				// Shutdown and Close run only on a socket that is still connected; the reference
				// is dropped in every case.
				if (m_socket != null && m_socket.Connected) {
					m_socket.Shutdown (SocketShutdown.Both);
					m_socket.Close ();
				}
				m_socket = null;

                State = NetState.Disconnect;
				m_recvMessageList.Clear ();
            }
            catch (Exception e)
            {
                Debug.Log("--------SocketClient [ConnectCallback] TCP DoClosed 异常 " + e);
            }
        }

		/// <summary>
		/// 请求接受回应
		/// </summary>
		private bool DoReceive()
        {
			if (!m_socket.Connected) {
				Debug.Log ("--------SocketClient [DoReceive] TCP 与服务器已断开连接，接收数据失败");
				DoClosed ();
				return false;
			}
            // Only one receive is outstanding at a time; ReceiveCallback clears m_readFlag when
            // the receive completes.
            if (m_readFlag)
            {
                return true;
            }

			try {
				m_readFlag = true;
				// Reads into the free tail of the buffer, after the m_readBufferSize bytes still
				// held from a partial frame.
				m_socket.BeginReceive(m_readBuffer, m_readBufferSize, m_readBufferLength - m_readBufferSize, SocketFlags.None, 
					new AsyncCallback(ReceiveCallback), m_socket);
			} catch (Exception e) {                
				Debug.Log ("--------SocketClient[DoReceive] TCP DoReceive TCP接收数据异常"+e);
				DoClosed ();
				return false;
			}
            return true;
        }


		/// <summary>
		/// 请求接受回应回调
		/// </summary>
		private void ReceiveCallback(IAsyncResult iar)
        {
            try
            {
                if (m_socket != null)
                {                
                    int readlen = m_socket.EndReceive(iar);
                    // A zero-byte read means the peer closed the connection, so the client closes
                    // too.
                    if (readlen > 0)
                    {
                        m_readBufferSize += readlen;
                        //超出了以后处理
                        if (m_readBufferSize > m_readBufferLength)
                        {
                            m_readBufferSize = m_readBufferLength;
                        }
                        // Frames are split on this callback thread and queued under
                        // m_recvQueueLocker, so that Receive can take them from another thread.
                        SplitPackets();
                    }
                    else
                    {
                        DoClosed();
                    }
                }
            }
            catch (Exception e)
            {               
                Debug.Log("--------SocketClient[ReceiveCallback] TCP ReceiveCallback 接收数据异常!" + e);
            }finally{
                m_readFlag = false;
            }
        }



		/// <summary>
		/// 分包处理
		/// </summary>
		private void SplitPackets()
		{
			try
			{
				int idx = 0;
				// Loops while more than a header's worth of bytes remain, so a lone 4-byte header
				// waits for more data. idx marks the start of the next unread frame, and
				// m_readBufferSize counts the bytes from idx onward.
				while (m_readBufferSize > m_msgHeadLength)// 处理分包
				{
					try{
						byte[] length = new byte[m_msgHeadLength];
						System.Buffer.BlockCopy(m_readBuffer, idx, length, 0, m_msgHeadLength);
						// The length is big-endian on the wire; reversing the bytes converts it
						// for BitConverter on a little-endian host.
						Array.Reverse(length);
						idx += m_msgHeadLength;
						int msgLength = BitConverter.ToInt32(length, 0);
						//消息长度不在缓冲区可容纳的范围内，断开连接
						if (msgLength < 0 || msgLength > m_readBufferLength - m_msgHeadLength)
						{
							Debug.Log("--------SocketClient[SplitPackets] TCP 消息长度无效 " + msgLength);
							m_readBufferSize = 0;
							DoClosed();
							return;
						}
						//不足一个完成数据包长度
						if (m_readBufferSize >= msgLength + m_msgHeadLength)
						{
							//完整的消息
							byte[] msg = new byte[msgLength];
							System.Buffer.BlockCopy(m_readBuffer, idx, msg, 0, msgLength);
							ByteBuf buffer=new ByteBuf(msg);
							// msgLength counts everything after the length prefix, including the
							// 4-byte type and 2-byte sequence number read here. Only the protobuf
							// payload is left readable for ProtoUtil.decode.
							buffer.BufType = buffer.ReadInt ();                
                            buffer.BufNo = buffer.ReadShort();
							lock (m_recvQueueLocker)
							{
								m_recvMessageList.Enqueue(buffer);
							}
							// Example: 17 buffered bytes holding a 4 + 10 byte frame and 3 bytes
							// of the next frame leave m_readBufferSize at 3 and idx at 14. The
							// loop then ends, and those 3 bytes are moved to the front below.
							m_readBufferSize -= (msgLength + m_msgHeadLength);
							idx += msgLength;
						}
						else
						{
							// An incomplete frame rewinds idx to its length header, so the header
							// is kept and read again once the rest arrives.
							idx = idx - m_msgHeadLength;
							break;
						}                    
					}catch(Exception){
						// Any parsing exception ends the loop, and the frames already queued are
						// kept.
						break;
					}
				}
				// 将处理过的数据截取丢掉  
				if (idx > 0 && m_readBufferSize > 0)
				{
					System.Buffer.BlockCopy(m_readBuffer, idx, m_readBuffer, 0, m_readBufferSize);
				}
			}
			catch (Exception e)
			{                                
				Debug.Log("--------SocketClient[SplitPackets] TCP SplitPackets 分包处理异常 " + e);
			}
		}



		/// <summary>
		/// 启动网络监听
		/// </summary>
		private void DoNetProcess()
        {
            while (m_state != NetState.Stop)
            {
                try
                {                    
                    // Each request state is replaced before DoConnect runs, so one request leads
                    // to exactly one connection attempt.
                    switch (State)
                    {
                        case NetState.Connect:// 请求建立TCP连接   
                            State = NetState.Connecting;
                            DoConnect();
                            break;
                        // While Runing, each 5 ms pass starts at most one send and one receive;
                        // both return early while their previous operation is still pending.
                        case NetState.Runing:// 连接成功 
                            DoSend();// 发送数据
                            DoReceive();// 接收数据
                            break;                        
                        case NetState.Reconnect://重新连接
                            State = NetState.Reconnecting;
                            DoConnect();
                            break;
                        default:
                            break;
                    }

                    Thread.Sleep(5);
                }catch(Exception e){
                   
					// A failure in one pass is logged, and the loop continues with the next pass.
					Debug.Log("--------SocketClient [DoNetProcess] TCP线程异常 " + e);
                }                                 
            }
        }



    }
}
