/*
 * Runs the player lifecycle without a server. RequestMatch builds two sessions, self and enemy,
 * under random ids. RequestEnterRoom then fills both with formation buffs, races, monsters and
 * magic taken from config and the card group in use. FightOver turns a result code into a win,
 * loss or tie signal. These methods share state through singletons, mainly GameData.SelfSession
 * and BattleData.PlayerDataList, so RequestMatch must run before RequestEnterRoom or no enemy
 * session exists. FightFrameDataParse turns the raw player actions of one frame into queued
 * NetAction objects for FrameDataManager.
 */
using System;
using System.Collections.Generic;
using BelriLix;
using UnityEngine;

namespace CellWar
{
    public class PlayerLogicLocal : IPlayerLogic
    {
        public PlayerLogicLocal()
        { 
            
        }
        
        /// <summary>
        /// Left empty, like RemoveNetMsg: in local play nothing is registered with a network layer.
        /// </summary>
        public void RegisterNetMsg()
        {
       
        }

        public void RemoveNetMsg()
        {

        }

        public void RequestMatch()
        {
            //匹配
            Singleton<PlayerSignal>.Instance.ApplyMatchCallBack.Dispatch();
            // Emptied first so that players from an earlier match are not kept next to the two
            // created below.
            Singleton<BattleData>.Instance.PlayerDataList.Clear();
            // The self session is reused across matches, so its per-fight data is emptied here.
            PlayerSessionData selfSession = Singleton<GameData>.Instance.SelfSession;
            selfSession.FormationBuffList.Clear();
            selfSession.CurRaceDic.Clear();
            selfSession.CurRaceCostDic.Clear();
            selfSession.CurLimitNum.Clear();
            selfSession.CurMonsterDic.Clear();
            selfSession.CurMagicDic.Clear();
            // UnityEngine.Random.Range with int arguments excludes the maximum, so ids fall in
            // 100000..999998.
            long SelfID = UnityEngine.Random.Range(100000, 999999);
            // The same id goes to both SelfSession.Id and GameData.MyId. RequestEnterRoom later
            // tells self from enemy by comparing each key with SelfSession.Id.
            Singleton<GameData>.Instance.SelfSession.Id = Singleton<GameData>.Instance.MyId = SelfID;
            Singleton<GameData>.Instance.SelfSession.Camp = CampType.My;
            Singleton<BattleData>.Instance.PlayerDataList.Add(Singleton<GameData>.Instance.SelfSession.Id,
            Singleton<GameData>.Instance.SelfSession);

            long TargetID = UnityEngine.Random.Range(100000, 999999);
            // The enemy gets a new session, and RequestEnterRoom fills its collections later.
            PlayerSessionData TargetSession = new PlayerSessionData();
            TargetSession.Id = TargetID;
            TargetSession.Camp = CampType.Enemy;
            Singleton<BattleData>.Instance.PlayerDataList.Add(TargetSession.Id, TargetSession);
            Debug.Log("--------模拟创建两个玩家完成 id ：" + SelfID + " , " + TargetID + " " + Singleton<BattleData>.Instance.PlayerDataList.Count);
            // Matching is marked successful at once, without waiting for anything.
            Singleton<NetBusinessManager>.Instance.MatchType = NetBusinessManager.FightMatchType.MatchSuccess;
        }

        public void RequestCanceMatch()
        { 
            Singleton<PlayerSignal>.Instance.CancelMatchFight.Dispatch();

            // Clears the per-fight card data of every registered player. FormationBuffList and the
            // PlayerDataList entries stay until the next RequestMatch.
            foreach (KeyValuePair<long, PlayerSessionData> pair in Singleton<BattleData>.Instance.PlayerDataList)
            {
                pair.Value.CurRaceDic.Clear();
                pair.Value.CurRaceCostDic.Clear();
                pair.Value.CurLimitNum.Clear();
                pair.Value.CurMonsterDic.Clear();
                pair.Value.CurMagicDic.Clear();
            }
        }
        
        public void RequestEnterRoom()
        {
            List<CardGroupInfo> cardDatas = Singleton<GameData>.Instance.CardGroupList;
            CardGroupInfo cardInfo = null;
            // Takes the first card group flagged isUsing. At least one must exist, or cardInfo
            // stays null and reading its lists below throws.
            foreach (CardGroupInfo cardData in cardDatas)
            {
                if (cardData.isUsing == true)
                {
                    cardInfo = cardData;
                    break;
                }
            }
         
            List<int> monsterCards = cardInfo.monsterIdList;
            List<int> magicCards = cardInfo.magicIdList;
            // Self is always Host, and every other session becomes Guest in the loop below.
            // FightOver compares the given result code with this value.
            Singleton<GameData>.Instance.SelfSession.TheHostGuestType = HostGuestType.Host;
            //同步阵型buff数据
            foreach (FormationBuffData formation in Singleton<BattleData>.Instance.formationBuffDatas)
            {
                // Every formation entry is added to every player, so 4 entries and 2 players give
                // each FormationBuffList 4 items. RequestMatch clears the self list beforehand,
                // and the enemy session starts new.
                foreach (PlayerSessionData player in Singleton<BattleData>.Instance.PlayerDataList.Values)
                {
                    player.FormationBuffList.Add(formation);
                }
            }


            foreach (KeyValuePair<long, PlayerSessionData> kv in Singleton<BattleData>.Instance.PlayerDataList)
            {
                // This is the same object as kv.Value. The dictionary is only read here, not
                // changed, so the enumeration stays valid.
                PlayerSessionData session = Singleton<BattleData>.Instance.PlayerDataList[kv.Key];
                
                
                //我方不变， 敌方阵营 变为次队伍
                if (Singleton<GameData>.Instance.SelfSession.Id != kv.Key)
                {
                    session.TheHostGuestType = HostGuestType.Guest;
                    // Only the first three formation entries go into the guest's formationManager.
                    // With five entries, indexes 0..2 are added and the loop breaks at the fourth.
                    int count = 0;
                    foreach (FormationBuffData formationData in Singleton<BattleData>.Instance.formationBuffDatas)
                    {
                        if (count < 3)
                        {
                            session.formationManager.AddFormationBuffData(formationData.formationID, formationData.buffID);
                            count++;
                        }
                        else
                        {
                            break;
                        }

                    }

                }
               
                if (Singleton<GameData>.Instance.SelfSession.Id == kv.Key)
                {
                    //主队伍
                    for (int i = 0; i < monsterCards.Count; i++)
                    {
                        int j = i;
                        ConfigData.MonsterConfigData monsterItem = Singleton<ConfigDataManager<ConfigData.MonsterConfigData>>.Instance.GetConfigData(monsterCards[j]);
                        // A race is added once, however many cards share it, with IniDeployCost as
                        // its starting cost. For example, three cards of one race make one race
                        // entry.
                        if (!session.CurRaceDic.ContainsKey(monsterItem.Race))
                        {
                            ConfigData.RaceConfigData raceConfigData = Singleton<ConfigDataManager<ConfigData.RaceConfigData>>.Instance.GetConfigData(monsterItem.Race);
                            session.CurRaceDic.Add(monsterItem.Race, raceConfigData);
                            session.CurRaceCostDic.Add(monsterItem.Race, raceConfigData.IniDeployCost);

                            
                        }
                        MonsterLimitCountData limitData = new MonsterLimitCountData();
                        limitData.curCount = 0;
                        limitData.totalCount = monsterItem.LimitNum;
                        // Limit entries are keyed by monster TypeId, while monsters are keyed by
                        // card id. Each limit counts up from 0 against the configured LimitNum.
                        session.CurLimitNum.Add(monsterItem.TypeId, limitData);
                        session.CurMonsterDic.Add(monsterCards[j], monsterItem);
                    }
                }
                else
                {
                    // The guest ignores any deck. It receives every configured race plus the
                    // default monsters of each race.
                    Dictionary<int, ConfigData.RaceConfigData> mRaceConfigData = Singleton<ConfigDataManager<ConfigData.RaceConfigData>>.Instance.configDataDic;
                    //次队伍会全部有  记录每种族1级  每种族2级   宠物  资源
                    foreach (ConfigData.RaceConfigData raceItem in mRaceConfigData.Values)
                    {
                        if (!session.CurRaceDic.ContainsKey(raceItem.TypeId))
                        {

                            session.CurRaceDic.Add(raceItem.TypeId, raceItem);
                            session.CurRaceCostDic.Add(raceItem.TypeId, raceItem.IniDeployCost);
                        }

                        for (int i = 0; i < raceItem.DefaultMonster.Count; i++)
                        {
                            MonsterLimitCountData limitData = new MonsterLimitCountData();
                            limitData.curCount = 0;
                            // Guest monsters get a fixed cap of 999 instead of a configured
                            // LimitNum.
                            limitData.totalCount = 999;
                
                            session.CurLimitNum.Add(raceItem.DefaultMonster[i], limitData);
                
                            ConfigData.MonsterConfigData monsterData = Singleton<ConfigDataManager<ConfigData.MonsterConfigData>>.Instance.GetConfigData(raceItem.DefaultMonster[i]);
                            session.CurMonsterDic.Add(raceItem.DefaultMonster[i], monsterData);
                        }
                    }

                }

            
                // This runs for every session, so the guest also receives the magic cards from the
                // self player's deck.
                for (int i = 0; i < magicCards.Count; i++)
                {
                    int j = i;
                    ConfigData.MagicConfigData magicItem = Singleton<ConfigDataManager<ConfigData.MagicConfigData>>.Instance.GetConfigData(magicCards[j]);
                    session.CurMagicDic.Add(magicCards[j], magicItem);
                }
            }
            // Order matters: the empty callback hook runs first, then MatchType becomes
            // StartFight, then EnterFightRoom listeners run, and by then all sessions are filled.
            RequestEnterRoomCallback();
            Singleton<NetBusinessManager>.Instance.MatchType = NetBusinessManager.FightMatchType.StartFight;
            Singleton<PlayerSignal>.Instance.EnterFightRoom.Dispatch();
        }

        public void RequestEnterRoomCallback()
        {
            
        }

        public void RequestFrameData(int frameIndex, int frameCount)
        {
        
        }
    
        public void FightOver(int type)
        {
            FightResultData data = new FightResultData();
            // A type of 0 is a tie. Any other value is compared with the numeric HostGuestType of
            // the self session: equal wins, anything else loses.
            if (type == 0)
            {
                data.reslutType = GameResultType.Tie;
            }
            else
            {
                data.reslutType = ((int)Singleton<GameData>.Instance.SelfSession.TheHostGuestType == type) ? GameResultType.Win : GameResultType.Lost;
            }
            // Local play always reports a score of 0.
            data.score = 0;
            Singleton<PlayerSignal>.Instance.FightOverCallBackSignal.Dispatch(data);

            // The UI roots are nulled only after the dispatch, so signal handlers can still reach
            // them.
            UISystem.MonsterStateUIRoot = null;
            UISystem.MonsterHighPriorityUIRoot = null;
        }
        
        //每一帧数据逐个解析
        public void FightFrameDataParse(int frameIndex, List<ProtoVO.PlayerAction> actions)
        {
            Queue<NetAction> actionQueue = new Queue<NetAction>();

            for (int i = 0; i < actions.Count; i++)
            {
                ProtoVO.PlayerAction action = actions[i];
                // Action types with no case below are skipped and add nothing to the queue.
                switch ((ActionType)action.type)
                {
                    case ActionType.AddRace:
                        {
                            // Positions arrive as integers, and each axis is converted with
                            // FloatTool.IntToFloat.
                            Vector3 pos = new Vector3(FloatTool.IntToFloat(action.x), FloatTool.IntToFloat(action.y), FloatTool.IntToFloat(action.z));
                            CreateRaceAction createRaceAction = new CreateRaceAction(action.playerId, action.raceId, action.level, pos, action.angle);
                            actionQueue.Enqueue(createRaceAction);
                        }
                        break;
                    case ActionType.AddMonster:
                        {
                            CreateMonsterAction createMonsterAction = new CreateMonsterAction(action.raceId, action.monsterId);
                            actionQueue.Enqueue(createMonsterAction);
                        }
                        break;
                    case ActionType.PlayMagic:
                        {
                            Vector3 pos = new Vector3(FloatTool.IntToFloat(action.x), FloatTool.IntToFloat(action.y), FloatTool.IntToFloat(action.z));
                            PlayMagicAction playMagicAction = new PlayMagicAction(action.playerId, action.skillId, pos);
                            actionQueue.Enqueue(playMagicAction);
                        }
                        break;
                    case ActionType.RaceMove:
                        {
                            Vector3 pos = new Vector3(FloatTool.IntToFloat(action.x), FloatTool.IntToFloat(action.y), FloatTool.IntToFloat(action.z));
                            RaceMoveAction raceMoveAction = new RaceMoveAction(action.playerId, action.raceId, pos);

                            actionQueue.Enqueue(raceMoveAction);
                        }
                        break;
                    case ActionType.AtomicBuild:
                        {
                            AtomicBuildAction BuildAction = new AtomicBuildAction(action.playerId, action.entityId);
                            actionQueue.Enqueue(BuildAction);    
                        }
                        break;
                    case ActionType.AtomicShoot:
                        {
                            AtomicShootAction shootAction = new AtomicShootAction(action.entityId);
                            actionQueue.Enqueue(shootAction);
                        }
                        break;
                    case ActionType.PurchaseBattleBuff:
                    {
                        // Here x and y are passed on as raw integers, not converted to float
                        // coordinates.
                        PurchaseBattleBuffAction purchaseBattleBuffAction = new PurchaseBattleBuffAction(action.playerId, action.x, action.y);
                        
                        actionQueue.Enqueue(purchaseBattleBuffAction);
                    }
                        break;
                }
            }
            // A frame with no recognized action is not stored at all.
            if (actionQueue.Count > 0)
            {
                Singleton<FrameDataManager>.Instance.AddOneFrame(frameIndex, actionQueue);
            }
        }
    }
}
