/*
 * Client side of the match and fight network flow, with RegisterNetMsg binding each server message
 * id to a handler and RemoveNetMsg unbinding them. Requests go out through the NetManager
 * singleton. Replies move NetBusinessManager.MatchType through MatchRequestSuccess, MatchSuccess,
 * RoomEnterSuccess, StartFight and OverFight. The start-game reply opens a UDP connection to the
 * fight server, and the room-entry reply fills BattleData.PlayerDataList and SelfSession. Frame
 * data goes to IPlayerLogic.FightFrameDataParse, and results leave through PlayerSignal
 * dispatches.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using cocosocket4unity;
using Network;
using BelriLix;
using strange.extensions.context.impl;
using ProtoVO;
using ProtoBuf;
using TinySDK;

namespace CellWar
{
    public class PlayerServer : ServerBase
    {
        /// <summary>
        /// Injected signal set used here only for ApplyMatchError and FightOverCallBackSignal; the
        /// other handlers dispatch through Singleton&lt;PlayerSignal&gt;.Instance instead.
        /// </summary>
        [Inject]
        public PlayerSignal m_ps { get; set; }
        /// <summary>
        /// Receives every decoded frame, from both the single-frame reply and the sync batch,
        /// through FightFrameDataParse.
        /// </summary>
        [Inject]
        public IPlayerLogic m_pl { get; set; }

        public Queue<NetAction> m_netActions = new Queue<NetAction>();

        public PlayerServer()
        {
        }

        /// <summary>
        /// Pairs each message id with its handler and hooks ErrorTipSignal to ErrorTipError;
        /// RemoveNetMsg must run before this is called again, since the same ids are registered
        /// anew.
        /// </summary>
        public void RegisterNetMsg()
        {
            Singleton<NetManager>.Instance.AddMsgEvent(Game.MATCH_START, RequestMatchCallback);
            Singleton<NetManager>.Instance.AddMsgEvent(Game.MATCH_PUSH_PLAYER_INFO, ResponsMatchPlayerInfoCallback);
            Singleton<NetManager>.Instance.AddMsgEvent(Game.MATCH_CANCEL, RequestCanceMatchCallback);

            Singleton<NetManager>.Instance.AddMsgEvent(Game.FIGHT_START_GAME, ResponstEnterGameServerCallback);
            Singleton<NetManager>.Instance.AddMsgEvent(Game.FIGHT_ROOM_ENTRY, RequestEnterRoomCallback);
            Singleton<NetManager>.Instance.AddMsgEvent(Game.FIGHT_ROOM_FRAME_DATA, RequestFrameDataCallback);
            Singleton<NetManager>.Instance.AddMsgEvent(Game.FIGHT_ROOM_SYNC_FRAME_DATA, ResponstSyncFightFrameDataCallback);
            Singleton<NetManager>.Instance.AddMsgEvent(Game.FIGHT_ROOM_FIGHT_END, FightRoomEnd);
            Singleton<NetManager>.Instance.AddMsgEvent(Game.FIGHT_ROOM_SOCKET_CLOSE, FightRoomSocketClose);
            Singleton<NetManager>.Instance.AddMsgEvent(Game.FIGHT_SETTLEMENT, FightSettlement);

            Singleton<NetManager>.Instance.AddMsgEvent(Game.RANK_INFO_UPDATE, MyRankInfoUpdate);
            Singleton<NetSignal>.Instance.ErrorTipSignal.AddListener(ErrorTipError);
        }

        /// <summary>
        /// Unbinds handlers by message id alone, then detaches the error listener using the same
        /// method as RegisterNetMsg attached.
        /// </summary>
        public void RemoveNetMsg()
        {
            Singleton<NetManager>.Instance.RemoveMsgEvent(Game.MATCH_START);
            Singleton<NetManager>.Instance.RemoveMsgEvent(Game.MATCH_PUSH_PLAYER_INFO);
            Singleton<NetManager>.Instance.RemoveMsgEvent(Game.MATCH_CANCEL);

            Singleton<NetManager>.Instance.RemoveMsgEvent(Game.FIGHT_START_GAME);
            Singleton<NetManager>.Instance.RemoveMsgEvent(Game.FIGHT_ROOM_ENTRY);
            Singleton<NetManager>.Instance.RemoveMsgEvent(Game.FIGHT_ROOM_STATE);
            Singleton<NetManager>.Instance.RemoveMsgEvent(Game.FIGHT_ROOM_FRAME_DATA);
            Singleton<NetManager>.Instance.RemoveMsgEvent(Game.FIGHT_ROOM_SYNC_FRAME_DATA);
            Singleton<NetManager>.Instance.RemoveMsgEvent(Game.FIGHT_ROOM_FIGHT_END);
            Singleton<NetManager>.Instance.RemoveMsgEvent(Game.FIGHT_ROOM_SOCKET_CLOSE);
            Singleton<NetManager>.Instance.RemoveMsgEvent(Game.FIGHT_SETTLEMENT);
            Singleton<NetManager>.Instance.RemoveMsgEvent(Game.RANK_INFO_UPDATE);
            Singleton<NetSignal>.Instance.ErrorTipSignal.RemoveListener(ErrorTipError);
        }

        #region 匹配
        /// <summary>
        /// Clears IsMatchSuccessed after sending, so the next start-game reply passes the guard in
        /// ResponstEnterGameServerCallback.
        /// </summary>
        public void RequestMatch()
        {
            C2SStartMatch c2sStartMatch = new C2SStartMatch();
            Singleton<NetManager>.Instance.Send(Game.MATCH_START, false, c2sStartMatch);

            Singleton<NetBusinessManager>.Instance.IsMatchSuccessed = false;
        }

        /// <summary>
        /// The reply body is not read; receiving it is treated as acceptance, so MatchType becomes
        /// MatchRequestSuccess and IsMatchSuccessed is cleared again.
        /// </summary>
        void RequestMatchCallback(ByteBuf msg)
        {    
            Singleton<PlayerSignal>.Instance.ApplyMatchCallBack.Dispatch();

            Singleton<NetBusinessManager>.Instance.MatchType = NetBusinessManager.FightMatchType.MatchRequestSuccess;

            Singleton<NetBusinessManager>.Instance.IsMatchSuccessed = false;
            Debug.Log("---------PlayerServer [RequestMatchCallback]");
        }
        void ResponsMatchPlayerInfoCallback(ByteBuf msg)
        {
        }


        /// <summary>
        /// Only sends the request; CancelMatchFight is dispatched later, when the server's cancel
        /// reply reaches RequestCanceMatchCallback.
        /// </summary>
        public void RequestCanceMatch()
        {
            Debug.Log("---------PlayerServer [RequestCanceMatch]");
            C2SCancelMatch c2sCancelMatch = new C2SCancelMatch();
            Singleton<NetManager>.Instance.Send(Game.MATCH_CANCEL, false, c2sCancelMatch);
        }
        public void RequestCanceMatchCallback(ByteBuf msg)
        {
            Debug.Log("---------PlayerServer [RequestCanceMatchCallback]");
            Singleton<PlayerSignal>.Instance.CancelMatchFight.Dispatch();
        }
        #endregion

        #region 开始游戏
        /// <summary>
        /// The IsMatchSuccessed flag lets this run once per match: a repeated start-game message
        /// returns at once until RequestMatch or its reply clears the flag. IsStartFight is reset
        /// so that the next state-1 frame counts as the first.
        /// </summary>
        void ResponstEnterGameServerCallback(ByteBuf msg)
        {
            if (Singleton<NetBusinessManager>.Instance.IsMatchSuccessed) return;
            Singleton<NetBusinessManager>.Instance.IsMatchSuccessed = true;
            Singleton<NetBusinessManager>.Instance.IsStartFight = false;

            ProtoVO.S2CStartGame s2cStartGame = ProtoUtil.decode<ProtoVO.S2CStartGame>(msg);
            // Stored for RequestEnterRoom, which sends this key together with the player's own id.
            Singleton<GameData>.Instance.gameKey = s2cStartGame.playerKey;
            Debug.Log("---------PlayerServer [ResponstEnterGameServerCallback] gameStart ip " + s2cStartGame.fightServerIp + " port " + s2cStartGame.fightServerPort + " " + msg.BufType);

            Debug.Log("---------PlayerServer [ResponstEnterGameServerCallback] start connet fightServer");

            // Whether fightServerIp is an IP literal is passed as Connect's last argument for the
            // UDP connection.
            bool isIp = Singleton<NetManager>.Instance.IsIp(s2cStartGame.fightServerIp);
            Singleton<NetManager>.Instance.Connect(NetSocketType.Udp, s2cStartGame.fightServerIp, s2cStartGame.fightServerPort, isIp);


            // Set only after Connect has been called, so MatchSuccess implies a UDP connection was
            // requested.
            Singleton<NetBusinessManager>.Instance.MatchType = NetBusinessManager.FightMatchType.MatchSuccess;
        }
        #endregion


        #region 进入房间匹配
        /// <summary>
        /// Must run after ResponstEnterGameServerCallback has stored gameKey. The same id and key
        /// are also given to the UDP socket through SetReconnectedKey.
        /// </summary>
        public void RequestEnterRoom()
        {
            ProtoVO.C2SEntryFightRoom request = new ProtoVO.C2SEntryFightRoom();

            request.playerId = Singleton<GameData>.Instance.SelfSession.Id;
            request.playerKey = Singleton<GameData>.Instance.gameKey;
            Singleton<NetManager>.Instance.Send(Game.FIGHT_ROOM_ENTRY, false, request);
            Singleton<Network.NetManager>.Instance.Udp.SetReconnectedKey(request.playerId, request.playerKey);
            Debug.Log("--------PlayerServer [RequestEnterRoom] " + Game.FIGHT_ROOM_ENTRY);
        }
        void RequestEnterRoomCallback(ByteBuf msg)
        {
            // A non-empty PlayerDataList means the room was already filled, so a repeated
            // room-entry reply is dropped. Without this, Dictionary.Add would throw on the ids
            // already present.
            if (Singleton<BattleData>.Instance.PlayerDataList.Count > 0)
            {
                return;
            }
            ProtoVO.S2CEntryFightRoom response = ProtoUtil.decode<ProtoVO.S2CEntryFightRoom>(msg);
            BattleData.Instance.RandomSeed = response.randomSeed;
            for (int i = 0; i < response.fightPlayers.Count; i++)
            {
				PlayerSessionData playerSessionData = new PlayerSessionData();
                playerSessionData.Id = response.fightPlayers[i].playerId;

                // The player's own entry gets Camp My and replaces GameData.SelfSession; every
                // other player gets Enemy.
                if (playerSessionData.Id == Singleton<GameData>.Instance.SelfSession.Id)
                {
                    playerSessionData.Camp = CampType.My;
                    Singleton<GameData>.Instance.SelfSession = playerSessionData;
                }
                else
                {
                    playerSessionData.Camp = CampType.Enemy;
                }

                // Dictionary.Add throws if fightPlayers lists the same playerId twice.
                BattleData.Instance.PlayerDataList.Add(response.fightPlayers[i].playerId , playerSessionData);
            }

            // Copies the entries and reinserts them in ascending player id order. For example, ids
            // 42 and 7 are reinserted as 7, then 42.
            Dictionary<long, PlayerSessionData> sortPlayerDataList = new Dictionary<long, PlayerSessionData>();
            foreach (PlayerSessionData o in BattleData.Instance.PlayerDataList.Values)
            {
                sortPlayerDataList.Add(o.Id, o);
            }

            BattleData.Instance.PlayerDataList.Clear();
            BattleData.Instance.PlayerDataList = sortPlayerDataList.OrderBy(p => p.Key).ToDictionary(p => p.Key, o => o.Value);

            // The second pass looks each player up by id in the rebuilt dictionary to fill the
            // name, host/guest type and loadouts.
            for (int i = 0; i < response.fightPlayers.Count; i++)
            {
                ProtoVO.FightPlayer fightPlayer = response.fightPlayers[i];

                PlayerSessionData playerSessionData = BattleData.Instance.PlayerDataList[fightPlayer.playerId];
                playerSessionData.Name = fightPlayer.playerName;
                // The raw int campType is cast straight to HostGuestType; FightSettlement later
                // compares this value as an int with victoryCamp.
                playerSessionData.TheHostGuestType = (HostGuestType)fightPlayer.campType;
                Debug.Log(playerSessionData.Id + "  " + playerSessionData.Camp + " " + playerSessionData.TheHostGuestType);

                // A race is added only on its first monster, starting at its IniDeployCost. Each
                // monster gets a limit counter at 0 of LimitNum. A repeated monster id throws on
                // Add.
                for (int j = 0; j < fightPlayer.monsterId.Count; j++)
                {
					int tempIndex = j;
                    ConfigData.MonsterConfigData item = BelriLix.Singleton<BelriLix.ConfigDataManager<ConfigData.MonsterConfigData>>.Instance.GetConfigData(fightPlayer.monsterId[tempIndex]);
                    if (!playerSessionData.CurRaceDic.ContainsKey(item.Race))
                    {
                        var tempData = BelriLix.Singleton<BelriLix.ConfigDataManager<ConfigData.RaceConfigData>>.Instance.GetConfigData(item.Race);
                        playerSessionData.CurRaceDic.Add(item.Race, tempData);
                        playerSessionData.CurRaceCostDic.Add(item.Race, tempData.IniDeployCost);
                    }
                    MonsterLimitCountData monsterLimitCountData = new MonsterLimitCountData();
                    monsterLimitCountData.curCount = 0;
                    monsterLimitCountData.totalCount = item.LimitNum;

                    playerSessionData.CurLimitNum.Add(fightPlayer.monsterId[tempIndex], monsterLimitCountData);
                    playerSessionData.CurMonsterDic.Add(fightPlayer.monsterId[tempIndex], item);
                }

                // Maps each magic id to its config; a repeated id throws on Add.
                for (int j = 0; j < fightPlayer.magicId.Count; j++)
                {
					int tempIndex = j;
                    ConfigData.MagicConfigData item = BelriLix.Singleton<BelriLix.ConfigDataManager<ConfigData.MagicConfigData>>.Instance.GetConfigData(fightPlayer.magicId[tempIndex]);
                    playerSessionData.CurMagicDic.Add(fightPlayer.magicId[tempIndex], item);
                }

                for (int j = 0; j < fightPlayer.formationBuffs.Count; j++)
                {
                    // Each value packs a formation id above the low 8 bits and a buff config id in
                    // the low 8 bits. Example: 0x305 is binary 1100000101, giving formation 3 and
                    // buff 5. A value below 256 is padded to 9 binary digits, so its formation
                    // part reads as zero.
                    string bits = System.Convert.ToString(fightPlayer.formationBuffs[j], 2).PadLeft(9, '0');
                    // Padding to 9 digits leaves at least one digit here, so Convert.ToInt32 never
                    // receives an empty string. For example, 5 becomes "000000101", which splits
                    // into "0" and "00000101".
                    string formationBits = bits.Substring(0, bits.Length - 8);
                    string buffBits = bits.Substring(bits.Length - 8, 8);
                    FormationBuffData formationBuffData = new FormationBuffData();
                    formationBuffData.formationID = System.Convert.ToInt32(formationBits, 2);
                    // The low 8 bits are looked up as a buff config id, and that config's
                    // BuffTxtId is stored as buffID rather than the raw id.
                    formationBuffData.buffID = Singleton<ConfigDataManager<ConfigData.BuffConfigData>>.Instance.GetConfigData(System.Convert.ToInt32(buffBits, 2)).BuffTxtId;
                    playerSessionData.FormationBuffList.Add(formationBuffData);
                }
            }

            // Set only after every player has been filled, so RoomEnterSuccess implies
            // PlayerDataList is complete.
            Singleton<NetBusinessManager>.Instance.MatchType = NetBusinessManager.FightMatchType.RoomEnterSuccess;
            Debug.Log("---------PlayerServer [RequestEnterRoomCallback] playerCount " + response.fightPlayers.Count + " randomeSeed " + response.randomSeed + " " + msg.BufType);

        }
        #endregion

        #region 战斗帧
        /// <summary>
        /// Asks the server for frameCount frames starting at frameIndex; the reply arrives in
        /// RequestFrameDataCallback.
        /// </summary>
        public void RequestFrameData(int frameIndex, int frameCount)
        {
            C2SFightFrameData c2SFightFrameData = new C2SFightFrameData();
            c2SFightFrameData.count = frameCount;
            c2SFightFrameData.frameIndex = frameIndex;
            Singleton<NetManager>.Instance.Send(Game.FIGHT_ROOM_FRAME_DATA, false, c2SFightFrameData);
            Debug.Log("---------PlayerServer [RequestFrameData] frameIndex " + frameIndex + " count " + frameCount + " " + Game.FIGHT_ROOM_FRAME_DATA);
        }

        /// <summary>
        /// The frame is parsed before its state is checked. State 1 switches MatchType to
        /// StartFight only while IsStartFight is false, so only the first such frame changes it.
        /// </summary>
        void RequestFrameDataCallback(ByteBuf msg)
        {
            ProtoVO.S2CFightFrameData response = ProtoUtil.decode<ProtoVO.S2CFightFrameData>(msg);
            m_pl.FightFrameDataParse(response.frameData.frameIndex, response.frameData.playerActions);
            if (response.frameData.state == 1 && !Singleton<NetBusinessManager>.Instance.IsStartFight)
            {
                Debug.Log("----------PlayerServer [RequestFrameDataCallback] recive first frame startFight");
                Singleton<NetBusinessManager>.Instance.IsStartFight = true;
                Singleton<NetBusinessManager>.Instance.MatchType = NetBusinessManager.FightMatchType.StartFight;
            }
        }



		/// <summary>
		/// Parses each frame in batch order. Here a state-1 frame sets StartFight without checking
		/// IsStartFight, and state 3 sets OverFight, so the last such frame in the batch decides.
		/// For example, states 1 then 3 end with OverFight.
		/// </summary>
		void ResponstSyncFightFrameDataCallback(ByteBuf msg){
			ProtoVO.S2CSyncFightFrameData response = ProtoUtil.decode<ProtoVO.S2CSyncFightFrameData> (msg);
			for (int i = 0; i < response.frameData.Count; i++) {
				ProtoVO.FrameData item = response.frameData [i];
				m_pl.FightFrameDataParse (item.frameIndex, item.playerActions);

                if (item.state == 1)
                {
                    Debug.Log("----------PlayerServer [ResponstSyncFightFrameDataCallback] recive first frame startFight");
                    Singleton<NetBusinessManager>.Instance.IsStartFight = true;
                    Singleton<NetBusinessManager>.Instance.MatchType = NetBusinessManager.FightMatchType.StartFight;
                }
                else if (item.state == 3)
                {
                    Singleton<NetBusinessManager>.Instance.MatchType = NetBusinessManager.FightMatchType.OverFight;
                }
			}
		}


        #endregion

        #region 战斗结算
        /// <summary>
        /// Reports the winning camp to the server; the displayed result arrives separately through
        /// FightSettlement.
        /// </summary>
        public void FightOver(int type)
        {
            C2SFightEnd c2SFightEnd = new C2SFightEnd();
            c2SFightEnd.victoryCamp = type;
            Singleton<NetManager>.Instance.Send(Game.FIGHT_ROOM_FIGHT_END, false, c2SFightEnd);
        }

        //战斗结束通知 真正的结束还需要等待 S2CFightSettlement
        void FightRoomEnd(ByteBuf msg)
        {
            ProtoVO.S2CFightEnd response = ProtoUtil.decode<ProtoVO.S2CFightEnd>(msg);
        }

        //战斗结束 关闭socket
        void FightRoomSocketClose(ByteBuf msg)
        {
            S2CFightServerSocketClose response = ProtoUtil.decode<S2CFightServerSocketClose>(msg);

            // Closes only the UDP fight connection opened in ResponstEnterGameServerCallback.
            Singleton<NetManager>.Instance.Disconnect(NetSocketType.Udp);

        }

        //战斗的结算现实数据
        void FightSettlement(ByteBuf msg)
        {
            ProtoVO.S2CFightSettlement response = ProtoUtil.decode<ProtoVO.S2CFightSettlement>(msg);
            FightResultData fightResultData = new FightResultData();
            //0和棋 1host胜利 2guest胜利
            if (response.victoryCamp == 0)
            {
                fightResultData.reslutType = GameResultType.Tie;
            }
            else
            {
                // Win only when the player's own host/guest value, as an int, equals victoryCamp.
                // For example, an own value of 2 with victoryCamp 2 gives Win, and with
                // victoryCamp 1 gives Lost.
                fightResultData.reslutType = (int)Singleton<GameData>.Instance.SelfSession.TheHostGuestType == response.victoryCamp ? GameResultType.Win : GameResultType.Lost;
            }
            fightResultData.score = response.addScore;
            // Listeners get the result before the tracking fields below are built.
            m_ps.FightOverCallBackSignal.Dispatch(fightResultData);

            // String-keyed tracking fields for the SDK call, with numbers turned into strings by
            // concatenation with an empty string.
            var dic = new Dictionary<string, string>();
            //玩家ID
            dic["drid"] = "" + Singleton<GameData>.Instance.MyId;

            //玩家昵称名
            dic["drname"] = Singleton<GameData>.Instance.SelfSession.Name;

            //玩家等级
            dic["drlevel"] = "" + Singleton<GameData>.Instance.SelfSession.Level;

            //游戏区服ID
            dic["dsid"] = "ts01";

            //游戏区服名字
            dic["dsname"] = "文明之荣耀";

            //玩家创建角色的时间
            dic["drctime"] = "" + Singleton<GameData>.Instance.CreateTime;

            //战斗开始时间
            dic["battle_sta"] = "" + response.battleStartTime;

            //战斗结束时间
            dic["battle_end"] = "" + response.battleEndTime;

            //战斗id
            dic["battleid"] = response.battleId;

            //战斗胜利标记;1 胜利；2 失败；3平局
            dic["battle_win"] = ((int)fightResultData.reslutType == 0) ? "1" : ((fightResultData.reslutType == GameResultType.Lost) ? "2" : "3"); ;

            //战斗类型,单人模式为1,双人模式为2
            dic["ai"] = "2";

            //战斗类型;1 普通对战
            dic["battle_type"] = "" + response.battleType;

            // Sends the collected battle fields as a tracking event of type 1.
            API.SDKTrackGame(1, dic);
        }


        // 我的积分排行信息修改
        void MyRankInfoUpdate(ByteBuf msg)
        {
            // Only rankType 1 updates the player's own rank and score and notifies listeners;
            // other rank types are decoded and ignored.
            S2CUpdateRank updateRank = ProtoUtil.decode<S2CUpdateRank>(msg);
            if (updateRank.rankType == 1) {
                Singleton<GameData>.Instance.MyRank = updateRank.myRank;
                Singleton<GameData>.Instance.MyScore = updateRank.myScore;
                Singleton<PlayerSignal>.Instance.MyRankUpdateSignal.Dispatch();
            }
        }
        #endregion




        /// <summary>
        /// Only error code 3001 is forwarded, as ApplyMatchError; every other code is ignored here.
        /// </summary>
        void ErrorTipError(int code)
        {
            if (code == 3001)
            {
                m_ps.ApplyMatchError.Dispatch();
            }
        }
    }
}
