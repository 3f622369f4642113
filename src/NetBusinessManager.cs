/*
 * Bridges network connection events to UI and game signals and drives the matchmaking flow. Init
 * registers handlers on NetManager's TCP and UDP objects and resets the match state. TCP failure
 * prompts are suppressed while UDP is running, and heartbeats clear tips. UpdateMatch is a
 * per-frame state machine over FightMatchType. Some states dispatch a request and move on, while
 * others wait for outside code to set MatchType. Its timers count down by Time.deltaTime.
 */
using BelriLix;
using ProtoVO;
using Network;
using cocosocket4unity;
using CellWar;

/// <summary>
///  NetBusinessManager 游戏消息流管理者
/// </summary>
public class NetBusinessManager : Singleton<NetBusinessManager>
{
    /// <summary>
    /// States advance inside UpdateMatch or when outside code assigns them; None stops all
    /// matchmaking work.
    /// </summary>
    public enum FightMatchType
    {
        None = 0,
        MatchRequest,
        MatchRequesting,
        MatchRequestSuccess,
        MatchStart,
        Matching,
        MatchSuccess,
        RoomEntering,
        RoomEnterSuccess,
        StartFight,
        OverFight,
    }

    /// <summary>
    /// Seconds to wait in RoomEntering before the room request is sent again.
    /// </summary>
    private float m_maxInterval = 5;

    private float m_intervalCounter;

    public bool IsMatchSuccessed;

    public bool IsStartFight = false;

    /// <summary>
    /// Seconds to wait in StartFight before the battle begins; it is reset to 3 each time the room
    /// request is sent.
    /// </summary>
    private float m_startFightDelay;

    private FightMatchType m_matchType;

    /// <summary>
    /// Must run before the network raises events, because the handlers are only assigned here. Each
    /// assignment replaces any earlier handler on that property.
    /// </summary>
    public void Init()
    {
        Singleton<NetManager>.Instance.Tcp.OnConnected = OnTcpConnected;
        Singleton<NetManager>.Instance.Tcp.OnConnectTimeOut = OnTcpConnectTimeOut;
        Singleton<NetManager>.Instance.Tcp.OnReconnected = OnTcpReconnected;
        Singleton<NetManager>.Instance.Tcp.OnReconnectConfirm = OnTcpReconnectConfirm;
        Singleton<NetManager>.Instance.Tcp.OnNeverConnected = OnTcpNeverConnected;
        Singleton<NetManager>.Instance.Tcp.OnServerKillPlayerOnlined = OnTcpServerKillPlayerOnlined;
        Singleton<NetManager>.Instance.Tcp.OnHeartTimeOut = OnTcpHeartTimeOut;
        Singleton<NetManager>.Instance.Tcp.OnHeartTick = OnTcpHeartTick;

        Singleton<NetManager>.Instance.Udp.OnReconnected = OnUdpReconnected;
        Singleton<NetManager>.Instance.Udp.OnHeartTick = OnUdpHeartTick;
        Singleton<NetManager>.Instance.Udp.OnHeartTimeOut = OnUdpHeartTimeOut;
        Singleton<NetManager>.Instance.Udp.OnNeverConnected = OnUdpNeverConnected;

        MatchType = FightMatchType.None;
    }

    private void OnTcpConnected()
    {
    }

    private void OnTcpConnectTimeOut()
    {
    }

    private void OnTcpReconnected()
    {
        // With no stored key there is nothing to resume, so no handshake is sent.
        if (string.IsNullOrEmpty(Singleton<GameData>.Instance.TcpReconnectKey)) return;
        C2SReconnect data = new C2SReconnect();
        data.playerId = Singleton<GameData>.Instance.MyId;
        data.reconnectKey = Singleton<GameData>.Instance.TcpReconnectKey;
        // The reconnect message is encoded here and written straight to the TCP object rather than
        // going through NetManager.Send.
        ByteBuf buffer = ProtoUtil.encode(Game.GT_PLAYER_RECONNECT, false, data);
        Singleton<NetManager>.Instance.Tcp.Send(buffer);
		UnityEngine.Debug.Log("---------TcpProxy [OnTcpReconnected] TCP重连握手中...");
    }

    private void OnTcpReconnectConfirm(int result, string key)
    {
        // A result of 0 means success: the new key replaces the old one for the next reconnect.
        // Any other result is only logged.
        if (result == 0)
        {
            Singleton<GameData>.Instance.TcpReconnectKey = key;
            Singleton<TipSignal>.Instance.ClearTipSignal.Dispatch();
            Singleton<NetSignal>.Instance.TcpReconnentedSignal.Dispatch();
        }
		UnityEngine.Debug.Log("---------TcpProxy [OnTcpConfirmSuccessed] TCP重连握手确认 " + (result == 0 ? "成功" : "失败"));
    }

    private void OnTcpNeverConnected()
    {
        // While UDP is running, a lost TCP connection shows no prompt.
        if (Singleton<NetManager>.Instance.Udp.IsStart)
        {
            return;
        }
        Singleton<TipSignal>.Instance.DispatchSignal.Dispatch();
    }

    private void OnTcpServerKillPlayerOnlined()
    {
        // Shows the KickErrorId tip.
        Singleton<TipSignal>.Instance.DispatchIdSignal.Dispatch(TipId.KickErrorId);
    }

    private void OnTcpHeartTimeOut()
    {
        if (Singleton<NetManager>.Instance.Udp.IsStart) { return; }
        Singleton<TipSignal>.Instance.NetFaultSignal.Dispatch();
    }

    private void OnTcpHeartTick()
    {
        Singleton<TipSignal>.Instance.ClearTipSignal.Dispatch();
    }

    private void OnUdpHeartTimeOut()
    {
        // A UDP timeout always raises the fault prompt; a TCP timeout does so only when UDP is not
        // running.
        Singleton<TipSignal>.Instance.NetFaultSignal.Dispatch();
    }

    private void OnUdpHeartTick()
    {
        Singleton<TipSignal>.Instance.ClearTipSignal.Dispatch();
    }

    private void OnUdpReconnected()
    {
        Singleton<TipSignal>.Instance.ClearTipSignal.Dispatch();
        Singleton<NetSignal>.Instance.UdpReconnentedSignal.Dispatch();
    }

    private void OnUdpNeverConnected()
    {
        Singleton<TipSignal>.Instance.DispatchSignal.Dispatch();
    }

    public FightMatchType MatchType { get { return m_matchType; } set { m_matchType = value; } }

    public void UpdateMatch()
    {
        if (MatchType == FightMatchType.None)
        {
            return;
        }

        // The timer only counts down while it is positive, so once it expires it stays at or just
        // below 0.
        if (m_intervalCounter > 0)
        {
            m_intervalCounter -= UnityEngine.Time.deltaTime;
        }

        if (MatchType == FightMatchType.MatchRequest)
        {
            UnityEngine.Debug.Log("----------NetBusinessManager [UpdateMatch] " + m_matchType);
            // Moving to MatchRequesting first makes ApplayFight fire once. The state then waits
            // for outside code to set MatchRequestSuccess.
            MatchType = FightMatchType.MatchRequesting;
            Singleton<MainSignal>.Instance.ApplayFight.Dispatch();
        }
        else if (MatchType == FightMatchType.MatchRequestSuccess)
        {
            UnityEngine.Debug.Log("----------NetBusinessManager [UpdateMatch] " + m_matchType);
            // Matching has no branch below, so it waits until outside code sets MatchSuccess or
            // another state.
            MatchType = FightMatchType.Matching;
        }
        else if (MatchType == FightMatchType.MatchSuccess)
        {
            UnityEngine.Debug.Log("----------NetBusinessManager [UpdateMatch] " + m_matchType);
            // Arms a 5-second timeout. If outside code does not move the state out of RoomEntering
            // in time, it falls back to MatchSuccess and the room request is sent again.
            MatchType = FightMatchType.RoomEntering;
            Singleton<MapSignal>.Instance.CreatFightRoomSignal.Dispatch();
            m_intervalCounter = m_maxInterval;
            m_startFightDelay = 3f;
        }
        else if (MatchType == FightMatchType.RoomEntering)
        {
            // At 60 frames per second the counter drops about 0.017 per frame, so roughly 300
            // frames pass before the retry.
            if (m_intervalCounter <= 0) { MatchType = FightMatchType.MatchSuccess; }
        }
        else if (MatchType == FightMatchType.RoomEnterSuccess)
        {
            if (MatchType != FightMatchType.StartFight)
            {
                MatchType = FightMatchType.MatchSuccess;
            }
            UnityEngine.Debug.Log("----------NetBusinessManager [UpdateMatch] " + m_matchType);
        }
        else if (MatchType == FightMatchType.StartFight)
        {
            UnityEngine.Debug.Log("----------NetBusinessManager [UpdateMatch] " + m_matchType);
            // With the 3-second delay set when the room request went out, StartFight lasts about
            // 180 frames at 60 per second before the battle begins.
            if (m_startFightDelay > 0) { m_startFightDelay -= UnityEngine.Time.deltaTime; }
            if (m_startFightDelay <= 0)
            {
                // Resetting to None first stops further matchmaking work; BattleData is then
                // initialised and entry to the game server is signalled.
                MatchType = FightMatchType.None;
                Singleton<BattleData>.Instance.Initialize();
                Singleton<PlayerSignal>.Instance.EnterGameServer.Dispatch();
            }
        }
        else if (MatchType == FightMatchType.OverFight)
        {
            UnityEngine.Debug.Log("----------NetBusinessManager [UpdateMatch] " + m_matchType);
            // OverFight only returns the state to None.
            MatchType = FightMatchType.None;
        }
    }
}
