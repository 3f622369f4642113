/*
 * Runs the online login chain and turns server replies into GameData. SDKLogin gets SDK
 * credentials and publishes them on OnSDKLoginSuccess. InitRegister posts them to the HTTP login
 * server, whose reply supplies a game server address and a connect key; the client then opens a
 * TCP connection and sends a login message. The login reply triggers a player-info request, and
 * that reply fills the player's data, reports to the SDK and dispatches success on
 * loginFeedbackSignal. The TCP handlers receive messages only between RegisterNetMsg and
 * RemoveNetMsg.
 */
using System;
using System.Collections.Generic;
using cocosocket4unity;
using Network;
using ProtoVO;
using LitJson;
using System.Collections;

namespace CellWar
{
    public class LoginServer : BelriLix.ServerBase
    {
        /// <summary>
        /// Set in InitRegister from the SDK data's "account" entry, which holds the text the player
        /// typed into LoginView.
        /// </summary>
        public string m_account
        {
            get;
            set;
        }

        /// <summary>
        /// 请求登陆DSK
        /// </summary>
        public void SDKLogin()
        {
            UnityEngine.Debug.Log("登陆SDK");
            // isRelogin picks the call: a plain SDK login normally, or an account switch after a
            // failure. A failed login sets the flag and calls this method again, so the next
            // attempt goes through SDKSwitch. A failed switch tries the switch again, and a
            // successful switch clears the flag so the next round starts with a plain login.
            if (!AppSetting.Instance.isRelogin)
            {
                TinySDK.API.SDKLogin(
                     delegate (Hashtable ht)
                     {
                         BelriLix.Singleton<LoginSignal>.Instance.OnSDKLoginSuccess.Dispatch(ht);
                     },
                     delegate (int code, string msg)
                     {
                         UnityEngine.Debug.Log(string.Format("SDK login failed,code:{0},msg{1}", code, msg));
                         AppSetting.Instance.isRelogin = true;
                         SDKLogin();
                     });
            }
            else
            {
                TinySDK.API.SDKSwitch(
                     delegate (Hashtable ht)
                     {
                         AppSetting.Instance.isRelogin = false;
                         BelriLix.Singleton<LoginSignal>.Instance.OnSDKLoginSuccess.Dispatch(ht);
                     },
                     delegate (int code, string msg)
                     {
                         UnityEngine.Debug.Log(string.Format("SDK login failed,code:{0},msg{1}", code, msg));
                         SDKLogin();
                     });
            }
        }

        #region 接收消息
        public void RegisterNetMsg()
        {
            // Each message id gets one handler; RemoveNetMsg drops the same four ids, and
            // LoginMediator calls the two methods as a pair.
            BelriLix.Singleton<NetManager>.Instance.AddMsgEvent(Game.AUTH_LOGIN_CHECK, LoginCallback);
            BelriLix.Singleton<NetManager>.Instance.AddMsgEvent(Game.GT_PLAYER_INFO, RequestPlayerInfoCallback);
            BelriLix.Singleton<NetManager>.Instance.AddMsgEvent(Game.RACE_CARD_DECK_LIST, RaceCardCallback);
            BelriLix.Singleton<NetManager>.Instance.AddMsgEvent(Game.RACE_LIST, RaceListCallback);
        }

        public void RemoveNetMsg()
        {
            BelriLix.Singleton<NetManager>.Instance.RemoveMsgEvent(Game.AUTH_LOGIN_CHECK);
            BelriLix.Singleton<NetManager>.Instance.RemoveMsgEvent(Game.GT_PLAYER_INFO);
            BelriLix.Singleton<NetManager>.Instance.RemoveMsgEvent(Game.RACE_CARD_DECK_LIST);
            BelriLix.Singleton<NetManager>.Instance.RemoveMsgEvent(Game.RACE_LIST);
        }
        #endregion

        #region 处理消息
        public void InitRegister(Hashtable sdkData)
        {
            m_account = (string)sdkData["account"];
            RequestLogin(sdkData);
        }

        void RequestLogin(Hashtable sdkData)
        {
            // The casts need the token, userId, userName and account entries to be strings; a
            // missing key reads as null.
            string token = (string)sdkData["token"];
            string userId = (string)sdkData["userId"];
            string userName = (string)sdkData["userName"];
            string account = (string)sdkData["account"];

            // These are the form fields for the HTTP login server. imei, osVersion and mac are
            // sent empty, and the typed account is sent while the SDK user id is only logged.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic["account"] = account;
            dic["deviceId"] = UnityEngine.SystemInfo.deviceUniqueIdentifier;
            dic["deviceName"] = UnityEngine.SystemInfo.deviceName;
            dic["ip"] = IPManager.GetIP(IPManager.ADDRESSFAM.IPv4);
            dic["imei"] = string.Empty;
            dic["osName"] = UnityEngine.SystemInfo.operatingSystem;
            dic["osVersion"] = string.Empty;
            dic["mac"] = string.Empty;
            dic["pid"] = AppSetting.Instance.platformID;
            dic["platNickname"] = userName;
            dic["token"] = token;
            dic["refer"] = AppSetting.Instance.refer;

            UnityEngine.Debug.Log(string.Format("http login,userID:{0},userName:{1},platformID:{2}", userId, userName, AppSetting.Instance.platformID));
            // The dictionary is posted with the field name "data"; the reply text comes back in
            // OnRequestCompleted.
            BelriLix.Singleton<NetManager>.Instance.RequestPost(ServerPath.GetLoginServerPath(), "data", dic, OnRequestCompleted);
        }

        /// <summary>
        /// 请求本服务器，结果回调
        /// </summary>
        private void OnRequestCompleted(string text)
        {
            UnityEngine.Debug.Log(string.Format("OnRequestCompleted:{0}", text));
            // A reply of "-1" is handled as a failed request: TipSignal.DispatchSignal is raised
            // and loginFeedbackSignal is not dispatched.
            if (text == "-1")
            {
                BelriLix.Singleton<TipSignal>.Instance.DispatchSignal.Dispatch();
                return;
            }
            JsonData data = JsonMapper.ToObject<JsonData>(text);
            // Any other reply must be a JSON object with an integer "result"; 0 means success and
            // comes with connectKey, gameAddr and account.
            int result = (int)data["result"];
            if (result == 0)
            {
                string connectKey = data["connectKey"].ToString();
                string gameAddr = data["gameAddr"].ToString();
                string account = data["account"].ToString();
                UnityEngine.Debug.Log("------ http login result " + data["result"].ToString() + " " + data["gameAddr"].ToString());
                UnityEngine.Debug.Log("---------start connect gameServer " + gameAddr);
                //connectGameServer
                string[] ip_port = gameAddr.Split(':');
                // gameAddr is split as host:port, so "host:9001" gives host "host" and port 9001;
                // the result of IsIp on the host is passed to Connect with it.
                bool bIp = BelriLix.Singleton<NetManager>.Instance.IsIp(ip_port[0]);
                BelriLix.Singleton<NetManager>.Instance.Connect(NetSocketType.Tcp, ip_port[0], int.Parse(ip_port[1]), bIp);
                //login game server
                GameServerLogin(account, connectKey);
            }
            else
            {
                // A nonzero result reports failure to the mediator, which hides the mask and
                // records the failed entry with the SDK.
                BelriLix.Singleton<LoginSignal>.Instance.loginFeedbackSignal.Dispatch(false, "http login failed");
                BelriLix.Singleton<TipSignal>.Instance.DispatchSignal.Dispatch();
            }
        }

        /// <summary>
        /// Sends the login message on the TCP connection just opened, using the account and connect
        /// key from the HTTP reply; the answer arrives as AUTH_LOGIN_CHECK in LoginCallback.
        /// </summary>
        private void GameServerLogin(string account, string connectKey)
        {
            C2SLogin req = new C2SLogin();
            req.account = account;
            req.connectKey = connectKey;
            req.platId = 987654321;
            req.platToken = "tokenName";
            UnityEngine.Debug.Log("--------start login gameServer " + req.account + " " + (int)Game.AUTH_LOGIN_CHECK);
            BelriLix.Singleton<NetManager>.Instance.Send(Game.AUTH_LOGIN_CHECK, false, req);
        }

        /// <summary>
        /// 登录成功反馈
        /// </summary>
        private void LoginCallback(ByteBuf msg)
        {
            S2CLogin resp = ProtoUtil.decode<S2CLogin>(msg);
            // Keeps the reconnect key and the new-role flag. RequestPlayerInfoCallback reads the
            // flag later, which is why the player-info request is sent from here, after it is
            // stored.
            BelriLix.Singleton<GameData>.Instance.TcpReconnectKey = resp.reconnectKey;
            BelriLix.Singleton<GameData>.Instance.IsNewRole = resp.newRole;
            UnityEngine.Debug.Log(string.Format("---------login gameServer result playerId{0},name:{1},newRole:{2}", resp.playerId, resp.name, resp.newRole));
            UnityEngine.Debug.Log("---------start requst playerInfo");
            C2SPlayerInfo req = new C2SPlayerInfo();
            BelriLix.Singleton<NetManager>.Instance.Send(Game.GT_PLAYER_INFO, false, req);
        }

        /// <summary>
        /// playerInfo回调
        /// </summary>
        private void RequestPlayerInfoCallback(ByteBuf msg)
        {
            S2CPlayerInfo resp = ProtoUtil.decode<S2CPlayerInfo>(msg);
            // InitPlayerInfo must run before the SDK role calls below, because they read the
            // SelfSession fields and CreateTime that it fills.
            InitPlayerInfo(resp.playerInfo);
            InitItemInfo(resp.items);
            UnityEngine.Debug.Log("--------request player info result id " + resp.playerInfo.playerId + " level " + resp.playerInfo.level);

            // CreateRole is reported only when the login reply marked the role as new; SubmitRole
            // is reported on every login.
            if (BelriLix.Singleton<GameData>.Instance.IsNewRole)
            {
                TinySDK.API.CreateRole("" + BelriLix.Singleton<GameData>.Instance.SelfSession.Id, BelriLix.Singleton<GameData>.Instance.SelfSession.Name, BelriLix.Singleton<GameData>.Instance.SelfSession.Level, "ts01", "文明之荣耀", 0, 0, "", BelriLix.Singleton<GameData>.Instance.CreateTime, "");
            }
            TinySDK.API.SubmitRole("" + BelriLix.Singleton<GameData>.Instance.SelfSession.Id, BelriLix.Singleton<GameData>.Instance.SelfSession.Name, BelriLix.Singleton<GameData>.Instance.SelfSession.Level, "ts01", "文明之荣耀", 0, 0, "", BelriLix.Singleton<GameData>.Instance.CreateTime, "");

            TinySDK.API.SDKTrackEv(TinySDK.TNGameEv.ENTER_GAME, TinySDK.TNRet.SUCCESS, "enter game success");
            // This is the success signal LoginMediator waits for, and it ends the login chain.
            BelriLix.Singleton<LoginSignal>.Instance.loginFeedbackSignal.Dispatch(true, string.Empty);
        }

        /// <summary>
        /// RACE_CARD_DECK_LIST
        /// </summary>
        private void RaceCardCallback(ByteBuf msg)
        {
            S2CCardDeckList resp = ProtoUtil.decode<S2CCardDeckList>(msg);
            // Rebuilds the card groups every time this message arrives.
            InitRaceGroupInfo(resp.cardDeckInfo);
        }

        /// <summary>
        /// RACE_LIST
        /// </summary>
        private void RaceListCallback(ByteBuf msg)
        {
            S2CRaceList resp = ProtoUtil.decode<S2CRaceList>(msg);
            InitUnlockInfo(resp.raceInfo);
        }

        /// <summary>
        /// Copies the reply's player fields into GameData; MyId and SelfSession.Id both get the
        /// same player id.
        /// </summary>
        private void InitPlayerInfo(PlayerInfo info)
        {
            BelriLix.Singleton<GameData>.Instance.MyId = info.playerId;
            BelriLix.Singleton<GameData>.Instance.SelfSession.Id = info.playerId;
            BelriLix.Singleton<GameData>.Instance.SelfSession.Name = info.name;
            BelriLix.Singleton<GameData>.Instance.SelfSession.Level = info.level;
            BelriLix.Singleton<GameData>.Instance.Gold = info.gameMoney;    //gameMoney 存 金币
            BelriLix.Singleton<GameData>.Instance.Crystal = info.chargeMoney; //chargeMoney 存晶体
            BelriLix.Singleton<GameData>.Instance.Dust = info.growthMoney;     //growthMoney 存尘埃
            BelriLix.Singleton<GameData>.Instance.CreateTime = info.createTime;
        }

        private void InitItemInfo(BackpackItems items)
        {
            // A missing backpack leaves the item dictionary untouched.
            if (items == null)
            {
                return;
            }

            // Each item id becomes a key with a fresh config entry that holds only that id;
            // existing entries are not cleared first.
            for (int i = 0; i < items.itemList.Count; i++)
            {
                ConfigData.ItemConfigData itemData = new ConfigData.ItemConfigData();
                itemData.TypeId = items.itemList[i].itemId;
                BelriLix.Singleton<GameData>.Instance.SelfSession.CurItemDic.Add(itemData.TypeId, itemData);
            }
        }

        /// <summary>
        /// Replaces the card groups with the server's decks, keeping each deck's own index and
        /// in-use flag rather than its position in the list.
        /// </summary>
        private void InitRaceGroupInfo(List<CardDeckInfo> list)
        {
            BelriLix.Singleton<GameData>.Instance.CardGroupList = new List<CardGroupInfo>();

            for (int i = 0; i < list.Count; i++)
            {
                CardGroupInfo info = new CardGroupInfo();
                info.index = list[i].index;
                info.monsterIdList = new List<int>();
                for (int k = 0; k < list[i].monsterId.Count; k++)
                {
                    // Zero ids count as empty slots and are dropped, so monsterId [201, 0, 205, 0]
                    // becomes [201, 205].
                    if (list[i].monsterId[k] != 0)
                    {
                        info.monsterIdList.Add(list[i].monsterId[k]);
                    }
                }
                info.magicIdList = new List<int>();
                for (int k = 0; k < list[i].magicId.Count; k++)
                {
                    if (list[i].magicId[k] != 0)
                    {
                        info.magicIdList.Add(list[i].magicId[k]);
                    }
                }
                info.isUsing = list[i].inUse;
                BelriLix.Singleton<GameData>.Instance.CardGroupList.Add(info);
            }
        }

        /// <summary>
        /// Replaces the unlock list with a copy of the server data, nested race to monster to
        /// attribute, each level copied field by field into the game's own classes.
        /// </summary>
        private void InitUnlockInfo(List<RaceInfo> list)
        {
            BelriLix.Singleton<GameData>.Instance.UnlockMonsterList = new List<NetRaceInfo>();

            for (int i = 0; i < list.Count; i++)
            {
                NetRaceInfo raceInfo = new NetRaceInfo();
                raceInfo.raceId = list[i].raceId;
                raceInfo.monsterInfoList = new List<NetMonsterInfo>();
                for (int k = 0; k < list[i].monsterInfo.Count; k++)
                {
                    NetMonsterInfo monsterInfo = new NetMonsterInfo();
                    monsterInfo.monsterId = list[i].monsterInfo[k].monsterId;
                    monsterInfo.attrInfoList = new List<NetAttributeInfo>();
                    for (int v = 0; v < list[i].monsterInfo[k].monsterAttr.Count; v++)
                    {
                        NetAttributeInfo attrInfo = new NetAttributeInfo();
                        attrInfo.attrId = list[i].monsterInfo[k].monsterAttr[v].id;
                        attrInfo.value = list[i].monsterInfo[k].monsterAttr[v].value;

                        monsterInfo.attrInfoList.Add(attrInfo);
                    }
                    raceInfo.monsterInfoList.Add(monsterInfo);
                }
                BelriLix.Singleton<GameData>.Instance.UnlockMonsterList.Add(raceInfo);
            }
        }
        #endregion
    }
}
