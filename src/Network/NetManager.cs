/*
 * Routes network work to one TCP proxy and one UDP proxy by message id, plus an HTTP proxy that
 * InitHttp creates. Handler registration, handler removal and outgoing messages all pass through
 * IsTcpMsg, so ids below 9000 go to TCP and the rest go to UDP. Connection commands pick a proxy
 * by NetSocketType, and Update forwards the periodic tick to TCP first, then UDP. InitHttp must
 * run before Http or RequestPost are used, because m_httpProxy is assigned only there.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Net.Sockets;
using System;
using DG.Tweening;
using ProtoVO;
using BelriLix;
using cocosocket4unity;

namespace Network
{
    public class NetManager : Singleton<NetManager>
    {	
		private TcpProxy m_tcpProxy = new TcpProxy();
		private UdpProxy m_udpProxy = new UdpProxy();
        private HttpProxy m_httpProxy;
        public Action OnUdpReconnected;

		private string proxyName = "httpProxy";

        public TcpProxy Tcp
        {
            get
            {
                return m_tcpProxy;
            }
        }

		public UdpProxy Udp
		{
			get
			{
				return m_udpProxy;
			}
		}

        public HttpProxy Http
        {
            get
            {
                return m_httpProxy;
            }
        }

        /// <summary>
        /// Splits the id space at 9000: 8999 is a TCP message, while 9000 and above are UDP.
        /// AddMsgEvent, RemoveMsgEvent and Send all use this one rule, so a handler and its
        /// messages land on the same proxy.
        /// </summary>
        private bool IsTcpMsg(int msgId)
		{
            return msgId < 9000 ? true : false;
		}

		public void InitHttp()
        {
			// If a GameObject named httpProxy already exists, this returns without touching
			// m_httpProxy, so repeated calls create no second object.
			if (GameObject.Find (proxyName) != null) {
				return;
			}

			GameObject httpProxy = new GameObject (proxyName);
			httpProxy.AddComponent<HttpProxy> ();
            m_httpProxy = HttpProxy.Instance;
        }

		public void AddMsgEvent(Game msgId,Action<ByteBuf> callback)
		{
            int id = (int)msgId;
            if (IsTcpMsg(id))
            {
                m_tcpProxy.AddMsgEvent(id, callback);
            }
            else
            {
                m_udpProxy.AddMsgEvent(id, callback);
            }
		}

		public void RemoveMsgEvent(Game msgId)
		{
            int id = (int)msgId;
            if (IsTcpMsg(id))
            {
                m_tcpProxy.RemoveMsgEvent(id);
            }
            else
            {
                m_udpProxy.RemoveMsgEvent(id);
            }
		}

		/// <summary>
		/// Determines whether the specified hostName is IP.
		/// </summary>
		/// <returns><c>true</c> if the specified hostName is IP; otherwise, <c>false</c>.</returns>
		/// <param name="hostName">Host name.</param>
		public bool IsIp(string hostName)
		{
			string[] IpParts = hostName.Split('.');
			if (IpParts.Length != 4)
			{
				return false;
			}
			string lastPart = IpParts[3];
			char[] chs = new char[lastPart.Length];
			chs = lastPart.ToCharArray();
			for (int i = 0; i < chs.Length; i++)
			{
				if ((chs[i] < '0' || chs[i] > '9'))
				{
					return false;
				}
			}
			return true;
		}

        /// <summary>
        /// 连接服务器
        /// </summary>
        /// <param name="socketType">连接类型(Tcp或Udp)</param>
        public void Connect(NetSocketType socketType,string ip,int port,bool isIp)
        {
			// Any other NetSocketType value is ignored; ReConnect and Disconnect behave the same
			// way.
			if (socketType == NetSocketType.Tcp) {
				m_tcpProxy.Connect(ip,port,isIp);
			} else if (socketType == NetSocketType.Udp) {
				m_udpProxy.Connect (ip,port,isIp);
			}
        }

        /// <summary>
        /// 断开并重新连接服务器
        /// </summary>
        /// <param name="socketType">连接类型(Tcp或Udp)</param>
        public void ReConnect(NetSocketType socketType)
        {
			if (socketType == NetSocketType.Tcp) {
				m_tcpProxy.ReConnect ();
			} else if (socketType == NetSocketType.Udp) {
				m_udpProxy.ReConnect ();
			}
        }

        /// <summary>
        /// 断开服务器
        /// </summary>
        /// <param name="socketType"></param>
        public void Disconnect(NetSocketType socketType)
        {
			if (socketType == NetSocketType.Tcp) {
				m_tcpProxy.Disconnect ();
			} else if(socketType == NetSocketType.Udp) {
				m_udpProxy.Disconnect ();
			} 
        }

        /// <summary>
        /// 关闭所有连接
        /// </summary>
        public void ShutDown()
        {			
			m_tcpProxy.ShutDown ();
			m_udpProxy.ShutDown ();
        }


        /// <summary>
        /// 发送socket消息
        /// </summary>
		public void Send(ByteBuf msg)
        {			
            // Routes by BufType, which ProtoUtil.encode sets to the message id, so encoded
            // messages follow the same 9000 split as their handlers.
            if (IsTcpMsg(msg.BufType))
            {
                m_tcpProxy.Send(msg);
            }
            else
            {
                m_udpProxy.Send(msg);
            }

        }

        public void Send<T>(Game  netType,bool resend,T requestVO)
		{
			// For an enum, GetHashCode returns its underlying integer value, so this passes the
			// numeric message id. The resend flag decides whether encode assigns a nonzero
			// sequence number, which the proxy then caches for resending.
			ByteBuf bytes = ProtoUtil.encode<T> (netType.GetHashCode (),resend,requestVO);
			Send (bytes);
        }

        /// <summary>
        /// http post请求
        /// </summary>
        public void RequestPost(string url,Dictionary<string,string> keyValue,Action<string> callback)
        {
            m_httpProxy.RequestPost(url,keyValue,callback);
        }

        public void RequestPost(string url,string jsonKey,Dictionary<string,string> jsonValue,Action<string> callback)
        {
            m_httpProxy.RequestPost(url,jsonKey,jsonValue,callback);
        }

        public void Update()
        {
			m_tcpProxy.Update ();
			m_udpProxy.Update ();
        }
    }
}
