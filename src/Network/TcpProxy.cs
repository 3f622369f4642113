/*
 * Wraps a SocketClient as a TCP connection with heartbeats, bounded connect retries and server
 * control messages. The owner calls Update regularly: it advances heartbeat timing, drains
 * received messages into OnDataReceive, and turns the socket's Connected or ConnectTimeOut event
 * into OnConnected, OnReconnected, a retry or OnNeverConnected. Handlers registered by message id
 * deal with heartbeat replies, reconnect results and kicks.
 */
using System;
using cocosocket4unity;
using UnityEngine;
using ProtoVO;

namespace Network
{
    public class TcpProxy : NetProxy
    {
        private SocketClient m_socket = null;

        public Action<int, string> OnReconnectConfirm;
        public Action OnServerKillPlayerOnlined;
        public Action OnConnected;
        public Action OnConnectTimeOut;

        public TcpProxy()
        {
            m_socket = new SocketClient();
                
            // Three connect timeouts in a row are allowed; the count starts full and is refilled
            // on each successful connection and each reconnect result.
            m_reconnectMaxCount = 3;
            m_reconnectCount = m_reconnectMaxCount;

            SetHeartTime(15, 8);
            // ShutDown removes these same three ids, so after it no heartbeat, reconnect or kick
            // message is handled unless they are added again.
            AddMsgEvent(1101, ProcessHeartTimeCallback);
            AddMsgEvent(1103, OnTcpConfirmSuccessed);
            AddMsgEvent(1104, ServerKillPlayerOnline);
            
        }

        public override void Connect(string ip, int port, bool isIp)
        {
            // Cleared so the next Connected event raises OnConnected rather than OnReconnected.
            m_isReconnect = false;
            m_socket.Connect(ip, port, isIp);
            base.Connect(ip, port, isIp);
        }

        public override void ReConnect()
        {
            // Drops the old socket first; m_isReconnect is set afterwards so the resulting
            // connection raises OnReconnected.
            Disconnect();

            m_isReconnect = true;
            m_socket.ReConnect();

            base.ReConnect();
        }

        public void Disconnect()
        {
            m_socket.DisConnect();
            // Any state other than Runing stops Update from reading incoming messages.
            m_socket.State = NetState.Default;
        }

        public bool Connected
        {
            get { return m_socket == null ? false : m_socket.IsConnected(); }
        }

        public void ShutDown()
        {
            Disconnect();
            m_socket.State = NetState.Stop;

            RemoveMsgEvent(1101);
            RemoveMsgEvent(1103);
            RemoveMsgEvent(1104);
        }

        public override void Send(ByteBuf msg)
        {
            m_socket.Send(msg);
            base.Send(msg);
        }

        public void Update()
        {
            // IsStart is set below on a Connected event and cleared when retries run out or the
            // server kicks the player.
            if (IsStart)
            {
                UpdateHeartTime();
            }

            if (m_socket.State == NetState.Runing)
            {
                ByteBuf data = null;
                data = m_socket.Receive();
                // Drains every queued message in one call, so handlers run on whichever thread
                // calls Update.
                while (data != null)
                {
                    OnDataReceive(data);
                    data = m_socket.Receive();
                }
            }

            // Resetting EventType to None makes each socket event be handled once only.
            if (m_socket.EventType == NetEventType.Connected)
            {
                IsStart = true;
                OnTcpConnected();
                m_socket.EventType = NetEventType.None;
            }
            else if (m_socket.EventType == NetEventType.ConnectTimeOut)
            {
                OnTcpConnectTimeOut();
                m_socket.EventType = NetEventType.None;
            }
        }

        protected override void SendHeartTimeMsg()
        {
            C2SHeartbeat info = new C2SHeartbeat();
            var msg = ProtoUtil.encode(Game.GT_PLAYER_HEARTBEAT, false, info);
            Send(msg);
        }

        protected override void HeartTimeOut()
        {
            Debug.Log("---------TcpProxy [HeartTimeOut] ReconnectCount " + m_reconnectCount);

            base.HeartTimeOut();

            OnHeartTimeOut?.Invoke();

            // A heartbeat timeout always forces a reconnect, whatever retry count remains.
            ReConnect();
        }

        protected override void ProcessHeartTimeCallback(ByteBuf buffer)
        {
            base.ProcessHeartTimeCallback(buffer);
            OnHeartTick?.Invoke();
        }

        private void OnTcpConnectTimeOut()
        {
            Debug.Log("---------TcpProxy [OnTcpConnectTimeOut] ReconnectCount " + m_reconnectCount);
            // Example: starting at 3, the first two timeouts retry through ReConnect; the third
            // brings the count to 0, clears IsStart and raises OnNeverConnected instead.
            m_reconnectCount--;
            
            OnConnectTimeOut?.Invoke();
            
            if (m_reconnectCount <= 0)
            {
                Debug.Log("---------TcpProxy [OnTcpConnectTimeOut] ReconnectCount " + m_reconnectCount);
                IsStart = false;

                OnNeverConnected?.Invoke();
            }
            else
            {
                ReConnect();
            }
        }

        private void OnTcpConnected()
        {
            m_reconnectCount = m_reconnectMaxCount;
            ResetHearState();

            if (m_isReconnect)
            {
                OnReconnected?.Invoke();
            }
            else
            {
                OnConnected?.Invoke();
            }
        }

        private void OnTcpConfirmSuccessed(ByteBuf msg)
        {
            m_reconnectCount = m_reconnectMaxCount;

            S2CReconnect info = ProtoUtil.decode<S2CReconnect>(msg);
            int returnCode = info.reconnectResult;
            // A result of -1 closes the socket, but listeners still receive the code and key
            // below.
            if (returnCode == -1)
            {
                m_socket.DisConnect();
            }

            OnReconnectConfirm?.Invoke(returnCode, info.reconnectKey);
        }

        private void ServerKillPlayerOnline(ByteBuf msg)
        {
            S2CKickPlayer info = ProtoUtil.decode<S2CKickPlayer>(msg);
            var reason = info.reason;

            m_socket.DisConnect();
            // Stops Update from advancing heartbeat timing after the kick.
            IsStart = false;

            OnServerKillPlayerOnlined?.Invoke();
        }
    }
}
