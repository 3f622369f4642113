/*
 * Base class for the TCP and UDP proxies. It records the endpoint, dispatches each received
 * ByteBuf to the single callback registered for its type id, and runs a heartbeat timer. Connect,
 * Send, SendHeartTimeMsg and HeartTimeOut are virtual so that subclasses can supply the transport,
 * and UpdateHeartTime and OnDataReceive are protected helpers for them to drive. Outgoing buffers
 * with a nonzero sequence number stay in m_sendMessageCache, so that ReSendCache can trim them
 * against the server's last received number and send the rest again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using ProtoVO;
using cocosocket4unity;

namespace Network {
    public class NetProxy {
		public bool IsStart = false; 
        protected string m_ip;
        protected int m_port;
        protected bool m_isIp = true;

        /// <summary>
        /// Timings are in seconds and are compared against sums of Time.deltaTime. By default the
        /// first heartbeat goes out 2 s after Connect, the next one 20 s after each reply, and a
        /// reply arriving later than 5 s counts as a timeout.
        /// </summary>
        protected HeartTimeState m_heartState;// 心跳包状态
        protected int m_heartInterval = 20;// 心跳发送间隔
        protected float m_heartTime = 2f;  // 心跳包计时器
        protected int m_heartTimeOut = 5;  // 心跳响应超时

        protected Dictionary<int, Action<ByteBuf>> m_msgEventDic = new Dictionary<int, Action<ByteBuf>>();
        protected bool m_isReconnect = false;
        protected int m_reconnectMaxCount = 3;
        protected int m_reconnectCount = 3;
        protected int m_receivedSequnceNO = 0;
        protected Queue<ByteBuf> m_sendMessageCache;
        public int ReceivedSequnceNO
        {
            get
            {
                return m_receivedSequnceNO;
            }
        }

        public Action OnNeverConnected, OnHeartTimeOut, OnHeartTick, OnReconnected;

       
        public NetProxy()
        {        
            InitHeartTime();
            m_sendMessageCache = new Queue<ByteBuf>();
            m_receivedSequnceNO = 0;
        }

        public void AddMsgEvent(int msgId, Action<ByteBuf> callback)
        {
            // Only one callback is allowed per id: a second registration is logged and ignored,
            // and the first is kept. Call RemoveMsgEvent before replacing a handler.
            if (m_msgEventDic.ContainsKey(msgId))
            {
				Debug.LogError("---------NetProxy [AddMsgEvent] msgId " + msgId + "已存在");
                return;
            }
            m_msgEventDic.Add(msgId, callback);
        }

        public void RemoveMsgEvent(int msgID)
        {
            if (m_msgEventDic.ContainsKey(msgID))
            {
                m_msgEventDic.Remove(msgID);
            }
        }     

        /// <summary>
        /// 连接
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <param name="isIp"></param>
        public virtual void Connect(string ip, int port, bool isIp)
        {
            m_ip = ip;
            m_port = port;
            m_isIp = isIp;

            InitHeartTime();
        }

        /// <summary>
        /// 重新连接
        /// </summary>
        public virtual void ReConnect()
        {
            // Unlike Connect, a reconnect waits the full interval (20 s by default) before sending
            // its first heartbeat.
            m_heartState = HeartTimeState.HeartTime_Received;
            m_heartTime = m_heartInterval;
        }

        /// <summary>
        /// 发送信息
        /// </summary>
        /// <param name="buffer"></param>
        public virtual void Send(ByteBuf buffer)
        {                        
            // Only buffers encoded with resend get a BufNo above 0, and those stay cached until
            // ReSendCache trims them. This base version writes nothing to a socket.
            if (buffer.BufNo > 0)
			{
				//这个消息要保存
				m_sendMessageCache.Enqueue(buffer);				
			}			     
        }

        protected virtual void OnDataReceive(ByteBuf msg)
        {
            try
            {                
                // Keeps the last nonzero sequence number seen; messages numbered zero leave it
                // unchanged. An exception thrown by a handler is caught below and logged, so it
                // never reaches the subclass that passed the message in.
                if (msg.BufNo > 0)
                {
                    m_receivedSequnceNO = msg.BufNo;
                }
                if (m_msgEventDic.ContainsKey(msg.BufType))
                {
                    m_msgEventDic[msg.BufType].Invoke(msg);
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("----------OnDataReceive [NetProxy]:  解析消息出错  " + e);
            }
        }

        /// <summary>
        /// 初始化心跳计时器
        /// </summary>
        protected void InitHeartTime()
        {
            m_heartState = HeartTimeState.HeartTime_Received;
            m_heartTime = 2f;
        }

        protected void SetHeartTime(int heartInteval, int heartTimeOut)
        {
            m_heartInterval = heartInteval;
            m_heartTimeOut = heartTimeOut;
        }

        /// <summary>
        /// 重置心跳状态
        /// </summary>
        protected void ResetHearState()
        {
            m_heartState = HeartTimeState.HeartTime_Received;
            m_heartTime = m_heartInterval;
        }

        /// <summary>
        /// 发送心跳消息
        /// </summary>
        protected virtual void SendHeartTimeMsg()
        {
        }

        protected virtual void HeartTimeOut()
        {

        }

        /// <summary>
        /// 心跳包发送
        /// </summary>
        protected void UpdateHeartTime()
        {
            // Two-phase timer. While Received, m_heartTime counts down; at zero a heartbeat is
            // sent and the timer restarts from 0. While Sending, the timer counts up, and once it
            // passes m_heartTimeOut, HeartTimeOut runs on every call until
            // ProcessHeartTimeCallback sets Received again.
            if (m_heartState == HeartTimeState.HeartTime_Received)
            {
                m_heartTime -= Time.deltaTime;
                if (m_heartTime <= 0)
                {
                    SendHeartTimeMsg();
                    m_heartState = HeartTimeState.HeartTime_Sending;
                    m_heartTime = 0f;
                }
            }
            else if (m_heartState == HeartTimeState.HeartTime_Sending)
            {
                m_heartTime += Time.deltaTime;
                if (m_heartTime > m_heartTimeOut)
                {
                    HeartTimeOut();
                }
            }
        }

		protected virtual void ProcessHeartTimeCallback(ByteBuf buffer){
			buffer.BufNo = 0;
			ResetHearState();
		}


		private void DequeneSendCache(int serverReceiveSqNO)
		{
			// Drops cached buffers from the front until the head's BufNo equals serverReceiveSqNO;
			// if no buffer matches, the whole cache is emptied. Example: a cache of 5,6,7 with
			// server number 6 leaves 6,7.
			while (m_sendMessageCache.Count > 0)
			{				
				ByteBuf buf = m_sendMessageCache.Peek ();
				if (buf.BufNo != serverReceiveSqNO) {
					m_sendMessageCache.Dequeue();
				} else {
					break;
				}

			}
		}

		public void ClearSendCache(){
			m_sendMessageCache.Clear ();
		}

		public  void ReSendCache(int serverReceiveSqNO)
		{
			DequeneSendCache(serverReceiveSqNO);

			int cacheCount = m_sendMessageCache.Count;
			if (cacheCount > 0) {
				// The head, which matches the server's number, is moved to the back instead of
				// being resent, and the other cacheCount-1 entries are each dequeued and passed to
				// Send. Example: after trimming to 6,7,8, buffer 6 goes to the back and 7 then 8
				// are sent; with the base Send each is cached again, which gives 6,7,8.
				ByteBuf firstBuffer = m_sendMessageCache.Dequeue ();
				m_sendMessageCache.Enqueue (firstBuffer);

				cacheCount--;

				for (; cacheCount > 0;cacheCount--) {
					ByteBuf buf = m_sendMessageCache.Dequeue ();

					this.Send (buf);
				}
			}
		}
    }
}
