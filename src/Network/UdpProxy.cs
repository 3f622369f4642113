/*
 * Runs fight traffic over UDP on top of NetProxy, adding heartbeats and a reconnect handshake.
 * Update drains received buffers into OnDataReceive in arrival order, then advances heartbeat
 * timing while the socket runs and IsStart is set. Each heartbeat timeout spends one unit of a
 * retry budget and reconnects; a heartbeat reply or a confirm (message 11010) refills the budget.
 * A reconnect sends the id and key stored by SetReconnectedKey plus the last received sequence
 * number, so that call must come first. On confirmation, cached messages are resent from the
 * client sequence number that the server returns.
 */
using cocosocket4unity;
using ProtoVO;
using System.Net;
using System.Collections.Generic;

namespace Network
{
    //UDP只传servernotify
    public class UdpProxy : NetProxy
    {
        NetUDPClient m_socket;

        /// <summary>
        /// Update reuses this queue and empties it fully on every call.
        /// </summary>
        LinkedList<ByteBuf> m_receiveList;

        // 重连确认id 和 key 
        long m_reconnectConfireId;
        string m_reconnectConfireKey;

        public UdpProxy() : base()
        {
            m_socket = new NetUDPClient();
            m_receiveList = new LinkedList<ByteBuf>();

            m_isReconnect = false;
            // The counter starts at 5 and drops once per timeout, giving five reconnect attempts;
            // the sixth timeout in a row, with the counter at 0, stops the proxy.
            m_reconnectMaxCount = 5;

            SetHeartTime(6, 4);
            // Heartbeat replies and reconnect confirmations arrive as plain messages, so they are
            // routed here by id.
            AddMsgEvent(11007, ProcessHeartTimeCallback);
            AddMsgEvent(11010, OnUdpConfirmSuccessed);
        }

        // 设置重连确认信息
        public void SetReconnectedKey(long id, string key)
        {
            m_reconnectConfireId = id;
            m_reconnectConfireKey = key;
        }

        // 获取ＩＰ　(真机可能是　ＩＰＶ６)
        string GetIp(string hostName)
        {
            string IpstrFormat = hostName;
            // It resolves m_ip rather than the hostName argument, though both callers pass m_ip;
            // the first DNS address may be IPv6.
            if (!m_isIp)
            {
                IPHostEntry ipHostEntry = Dns.GetHostEntry(m_ip);
                IpstrFormat = ipHostEntry.AddressList[0].ToString();
            }
            return IpstrFormat;
        }


        public override void Connect(string ip, int port, bool isIp)
        {
            m_ip = ip;
            m_port = port;
            m_isIp = isIp;
            IsStart = true;

            string ipStrFormat = GetIp(m_ip);

            UnityEngine.Debug.Log("++++++++++UdpProxy [Connect] UDP 开始连接");

            // Only the first Connect opens the socket. Later calls stop, rebind and restart it,
            // then call base.ReConnect, but unlike ReConnect they send no handshake.
            if (!m_isReconnect)
            {
                m_socket.Connect(ipStrFormat, port);
                m_socket.Start();

                m_isReconnect = true;
                m_reconnectCount = m_reconnectMaxCount;

                // TCP 连接完成 连接UDP发消息确认
                base.Connect(ip, port, isIp);
            }
            else
            {
                m_socket.Stop();
                m_socket.Reconnect(ipStrFormat, m_port);
                m_socket.Start();

                m_reconnectCount = m_reconnectMaxCount;

                base.ReConnect();
            }
        }


        public override void ReConnect()
        {
            UnityEngine.Debug.Log("++++++++++UdpProxy [ReConnect] UDP 开始重连");

            string ipStrFormat = GetIp(m_ip);
            m_socket.Stop();
            m_socket.Reconnect(ipStrFormat, m_port);
            m_socket.Start();

            // The handshake goes straight to the restarted socket rather than through Send, which
            // would call ReConnect again if the socket were not running.
            OnUdpReConneted();

            base.ReConnect();
        }


        public void Disconnect()
        {
            m_socket.Stop();
        }

        public override void Send(ByteBuf msg)
        {
            // When the socket is down, msg is not written to it here; a reconnect runs instead,
            // and msg still goes to base.Send.
            if (!m_socket.IsRunning())
            {
                ReConnect();
            }
            else
            {
                m_socket.Send(msg);
            }

            base.Send(msg);
        }

        public void Update()
        {
            m_socket.Receive(50, m_receiveList);
            ByteBuf buff = null;
            while (m_receiveList.Count > 0)
            {
                buff = m_receiveList.First.Value;
                m_receiveList.RemoveFirst();
                OnDataReceive(buff);
            }

            // Heartbeats are not sent or timed while the socket is stopped or after the retry
            // budget is used up.
            if (m_socket.IsRunning() && IsStart)
            {
                this.UpdateHeartTime();
            }
        }

        // 心跳包发包
        protected override void SendHeartTimeMsg()
        {
            C2SFightHeartbeat c2sFightHeartbeat = new C2SFightHeartbeat();

            ByteBuf buffer = ProtoUtil.encode(Game.FIGHT_ROOM_HEARTBEAT, false, c2sFightHeartbeat);
            Send(buffer);
        }

        // 心跳超时 HandleTime内 没回调
        protected override void HeartTimeOut()
        {
            if (OnHeartTimeOut != null) OnHeartTimeOut();

            if (m_reconnectCount > 0)
            {
                m_reconnectCount--;
                ResetHearState();
                ReConnect();
            }
            else
            {
                // Clearing IsStart stops Update from driving heartbeats, so no further timeouts
                // fire.
                IsStart = false;

                if (OnNeverConnected != null) OnNeverConnected();
                
                m_socket.Stop();

                UnityEngine.Debug.Log("++++++++++UdpProxy [HeartTimeOut] NeverConnect ReconnectCount " + m_reconnectCount);
                return;
            }

            UnityEngine.Debug.Log("++++++++++UdpProxy [HeartTimeOut] ReconnectCount " + m_reconnectCount);
        }

        // 心跳包回调 更新 移动的时间 和 ping
        protected override void ProcessHeartTimeCallback(ByteBuf buffer)
        {
            base.ProcessHeartTimeCallback(buffer);
            // Any heartbeat reply restores the full retry budget, so only consecutive timeouts
            // count against it.
            m_reconnectCount = m_reconnectMaxCount;
            if (OnHeartTick != null) OnHeartTick();
        }

        private void OnUdpReConneted()
        {
            C2SFightReconnect c2sopenRoom = new C2SFightReconnect();
            c2sopenRoom.playerId = m_reconnectConfireId;
            c2sopenRoom.playerKey = m_reconnectConfireKey;
            // This tells the server the last sequence number received, so it knows where this
            // client stopped.
            c2sopenRoom.serverSequenceNO = m_receivedSequnceNO;

            ByteBuf buffer = ProtoUtil.encode(Game.FIGHT_ROOM_RECONNECT, false, c2sopenRoom);
            // Pending sends are cleared first, so the handshake is not queued behind packets from
            // before the drop.
            m_socket.ClearSendList();
            m_socket.Send(buffer);

            UnityEngine.Debug.Log("++++++++++UdpProxy [OnUdpReConneted] UDP 重连握手确认中 confirId " + m_reconnectConfireId +
                " confirKey " + m_reconnectConfireKey + " serverNo " + m_receivedSequnceNO);
        }

        private void OnUdpConfirmSuccessed(ByteBuf buff)
        {
            m_reconnectCount = m_reconnectMaxCount;
            S2CFightReconnect s2cFightReconnect = ProtoUtil.decode<S2CFightReconnect>(buff);

            // 下发 没发就掉的包可能是重连时停止的发送
            ReSendCache(s2cFightReconnect.clientSequenceNO);
            // Heartbeat timing restarts from the confirmation, so time spent reconnecting does not
            // count toward a timeout.
            ResetHearState();

            if (OnReconnected != null) OnReconnected();

            UnityEngine.Debug.Log("++++++++++UdpProxy [OnTcpConfirmSuccessed] UDP 握手成功");
        }

        public void ShutDown()
        {
            this.Disconnect();
            RemoveMsgEvent(11007);
            RemoveMsgEvent(11010);
        }
    }
}
