/*
 * Holds the shared state of one battle as a singleton and advances it once per lockstep frame.
 * Initialize starts the entity, lockstep and behavior managers, registers the battle systems and
 * calls GameStart. UpdateFight then drives the magic units, the buff and round timers, every live
 * monster, the deferred monster removals and the king-war stage check, in that order. Population,
 * monster, race and id counters live here and are read by other code through the singleton.
 * GameOver freezes the lockstep loop once, and Release clears the tables and counters so the next
 * battle begins again from round 1 and id 1.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using ConfigData;
using BelriLix;
using SimpleECS;
using Network;
using SimpleAstar;

namespace CellWar
{
    public class BattleData : Singleton<BattleData>
    {
        public float MapY = 0.005f;
        /// <summary>
        /// 需要几种bodyRadius
        /// </summary>
        public Dictionary<float, BodyShapeType> BodyRadius = new Dictionary<float, BodyShapeType>();
        public event Action OnInitialize;
        public event Action OnRelease;
        /// <summary>
        /// Setting RandomSeed also reseeds RandomTool, so assign it before any code draws random
        /// numbers for the battle.
        /// </summary>
        int m_randomSeed;
        public int RandomSeed
        {
            get { return m_randomSeed; }
            set { m_randomSeed = value; RandomTool.InitRandomSeed(m_randomSeed); }
        }
        /// <summary>
        /// Read from LockStepManager's running frame count rather than stored here; UpdateFight
        /// passes this value, not its own frameIndex argument, to each monster.
        /// </summary>
        public int FrameCount
        {
            get { return Singleton<LockStepManager>.Instance.RuningFrameCount; }
        }

        /// <summary>
        /// Set to FightRuning by GameStart and to FightOver by GameOver, which checks it so its
        /// work happens only once.
        /// </summary>
        public FightStateType FightState;
        /// <summary>
        /// 战斗时长
        /// </summary>
        float FightTime;
        public int KingWarAniFrame = 39;
        
        /// <summary>
        /// 战斗阶段
        /// </summary>
        public BattleStage battleStage;
        /// <summary>
        /// Last round of the normal phase: UpdateGameTime stops counting after it, and KingWarJudge
        /// starts the king-war animation once the round count reaches it.
        /// </summary>
        public int KingStageRound;
        /// <summary>
        /// Frames spent in the KingWarUIAni stage; reset to 0 only by Release.
        /// </summary>
        int curKingwarAniFrame;
        
        /// <summary>
        /// 玩家数据list
        /// </summary>
        public Dictionary<long, PlayerSessionData> PlayerDataList = new Dictionary<long, PlayerSessionData>();
        /// <summary>
        /// 怪物数据list
        /// </summary>
        public Dictionary<int, MonsterSessionData> MonsterDataList = new Dictionary<int, MonsterSessionData>();
        /// <summary>
        /// 当前怪物list
        /// </summary>
        public Dictionary<int, MonsterSession> MonsterDic = new Dictionary<int, MonsterSession>();
        /// <summary>
        /// 将要增加的怪物 容器
        /// </summary>
        public List<MonsterSession> MonsterAddList = new List<MonsterSession>();
        /// <summary>
        /// 将要销毁的怪物list
        /// </summary>
        public List<MonsterSession> MonsterDeathList = new List<MonsterSession>();
        /// <summary>
        /// 当前族群list
        /// </summary>
        public Dictionary<int, RaceSession> RaceDic = new Dictionary<int, RaceSession>();
        /// <summary>
        /// 组合技怪物数量列表
        /// </summary>
        public List<MonsterAbsorbData> MonsterAbsorbList = new List<MonsterAbsorbData>();

        public FormationBuffData[] formationBuffDatas;

        public int MaxMoveTime = 10; // 最大可以直移次数
        public int TopPopulation = 150; // 基地人口上限

       
        public FaShuSession MyMagicMonster;
        public FaShuSession EnemyMagicMonster;

        public int SkillIdArea = 710000;

        public int MainTowerMonsterId = 29999; // 主核的怪物

        public int SecondTowerMonsterId = 29998; // 第二个怪的Id
        public int CenterAssetId = 29997;

        public int GuardId = 29996;
        public int KingId = 29995;

        #region 王权相关
        public Dictionary<long, InheritData> KingInheritDic = new Dictionary<long, InheritData>();

        public MonsterSessionData BlueBossMonsterData;
        public GuoWangSession BlueBossMonster;

        public MonsterSessionData RedBossMonsterData;

        public GuoWangSession RedBossMonster;

        public OverallSoulAbsorbSession OverallSoulAbsorbMonster;

        #endregion
        /// <summary>
        /// Changed only through AddPopulation and RemovePopulation, which keep it between 0 and
        /// TopPopulation; the same holds for m_curMyPopulation.
        /// </summary>
        int m_curEnemyPopulation;
        public int CurEnemyPopulation
        {
            get { return m_curEnemyPopulation; }
        }
        int m_curMyPopulation;
        public int CurMyPopulation
        {
            get { return m_curMyPopulation; }
        }
        /// <summary>
        /// Rounds are 1-based: round n reads GameRoundTimeList[n - 1], and Release sets this back
        /// to 1.
        /// </summary>
        int m_curGameRounds = 1;
        public int CurGameRounds
        {
            get { return m_curGameRounds; }
        }

        /// <summary>
        /// Index into GameData.BuffTimeList for the current buff period.
        /// </summary>
        int m_curBuffRounds;

        int m_racekId;
        int m_monsterId;

        /// <summary>
        /// Pre-increments, so the first id after Release is 1 and each later call returns a new
        /// value for the rest of the battle; GetMonsterNewId works the same way on its own counter.
        /// </summary>
        public int GetRaceNewId()
        {
            m_racekId++;
            return m_racekId;
        }

        public int GetMonsterNewId()
        {
            m_monsterId++;
            return m_monsterId;
        }

        /// <summary>
        /// Adds to one camp's count and caps it at TopPopulation before dispatching, so listeners
        /// receive the capped value: with TopPopulation 150, 140 plus 20 dispatches 150. Any camp
        /// other than My is counted as the enemy.
        /// </summary>
        public void AddPopulation(int value, CampType camp)
        {
            if (camp == CampType.My)
            {
                m_curMyPopulation += value;
                if (m_curMyPopulation > TopPopulation)
                    m_curMyPopulation = TopPopulation;
                Singleton<BattleSignal>.Instance.PopulationSignal.Dispatch(camp, m_curMyPopulation);
            }
            else
            {
                m_curEnemyPopulation += value;
                if (m_curEnemyPopulation > TopPopulation)
                    m_curEnemyPopulation = TopPopulation;
                Singleton<BattleSignal>.Instance.PopulationSignal.Dispatch(camp, m_curEnemyPopulation);
            }
        }

        /// <summary>
        /// Mirror of AddPopulation that floors the count at 0 instead of capping it: 10 minus 25
        /// dispatches 0.
        /// </summary>
        public void RemovePopulation(int value, CampType camp)
        {
            if (camp == CampType.My)
            {
                m_curMyPopulation -= value;
                if (m_curMyPopulation < 0)
                    m_curMyPopulation = 0;
                Singleton<BattleSignal>.Instance.PopulationSignal.Dispatch(camp, m_curMyPopulation);
            }
            else
            {
                m_curEnemyPopulation -= value;
                if (m_curEnemyPopulation < 0)
                    m_curEnemyPopulation = 0;
                Singleton<BattleSignal>.Instance.PopulationSignal.Dispatch(camp, m_curEnemyPopulation);
            }
        }
        /// <summary>
        /// 计算伤害
        /// </summary>
        /// <param name="baseAttack">基础攻击力</param>
        /// <param name="skillPercent">技能系数</param>
        /// <param name="bufferPercent">buffer 乘算系数</param>
        /// <param name="bufferSpecificValue">buffer 加算系数</param>
        /// <returns></returns>
        public int GetDemageValue(int baseAttack, float skillPercent, float bufferPercent, float bufferSpecificValue)
        {
            // Multiplicative terms apply first, then the flat bonus; the int cast truncates toward
            // zero. Example: attack 100, skill 1.5, buff 1.2 and flat 10 give 180 + 10 = 190, and
            // a result of 189.9 would become 189.
            float result = (baseAttack * skillPercent * bufferPercent) + bufferSpecificValue;

            return (int)result;
        }
        /// <summary>
        /// 计算技能cd帧数值
        /// </summary>
        /// <param name="cdFrameCount">配置数据cd帧数</param>
        /// <param name="cdPercent">cd减少的百分比</param>
        /// <returns></returns>
        public int GetSkillCdValue(int cdFrameCount, float cdPercent)
        {
            // Scales the configured frame count by cdPercent and truncates: 300 frames with 0.8
            // gives 240, and with 0.333 gives 99 rather than 99.9.
            float result = (cdFrameCount * cdPercent);

            return (int)result;
        }

        float m_buffTime;
        /// <summary>
        /// Accumulates time against BuffTimeList[m_curBuffRounds], so that list needs an entry for
        /// every buff round reached. When the threshold is met, each player's formation buffs
        /// rotate one step, the round index advances and the timer restarts at 0, dropping any
        /// overshoot.
        /// </summary>
        public void UpdateBuffTime(float deltaTime)
        {
            m_buffTime += deltaTime;
            // Rounds to four decimal places after each addition, so the threshold comparison works
            // on a quantized sum.
            m_buffTime = FloatTool.Round(m_buffTime, 4);
            if (m_buffTime >= Singleton<GameData>.Instance.BuffTimeList[m_curBuffRounds])
            {
                var l = PlayerDataList.GetEnumerator();
                while (l.MoveNext())
                {
                    var pd = l.Current.Value;
                    // Moves the first buff to the end: [A, B, C] becomes [B, C, A]. Each player's
                    // FormationBuffList must be non-empty here.
                    var fbd = pd.FormationBuffList[0];
                    pd.FormationBuffList.RemoveAt(0);
                    pd.FormationBuffList.Add(fbd);
                }
                l.Dispose();
                m_curBuffRounds++;
                m_buffTime = 0;
                Singleton<FormationSignal>.Instance.AutoRefreshBuffSignal.Dispatch();
            }
        }

        float m_gameTime;
        public void UpdateGameTime(float deltaTime)
        {
            // Once the round passes KingStageRound, the round timer and its signal stop entirely.
            if (m_curGameRounds > KingStageRound)
                return;
            m_gameTime += deltaTime;
            m_gameTime = FloatTool.Round(m_gameTime, 4);
            Singleton<BattleSignal>.Instance.GameRoundTimeSignal.Dispatch(m_gameTime);
            // Strictly greater than, unlike the >= used for buffs. Trace with KingStageRound 3:
            // leaving round 2 grants energy, moves to round 3, spawns monsters, refreshes enemy
            // buffs and resets the timer; leaving round 3 grants energy and moves to 4 but spawns
            // nothing and keeps the timer, and later calls return at the top.
            if (m_gameTime > Singleton<GameData>.Instance.GameRoundTimeList[m_curGameRounds - 1])
            {
                var l = PlayerDataList.GetEnumerator();
                while (l.MoveNext())
                {
                    var pd = l.Current.Value;
                    pd.AddEnergy(Singleton<GameData>.Instance.PlayerGetEnergyCount);
                }
                m_curGameRounds++;
                Singleton<BattleSignal>.Instance.GameRoundSignal.Dispatch();
                if (m_curGameRounds <= KingStageRound)
                {
                    Singleton<MonsterSignal>.Instance.UnifyCreatMonsterSignal.Dispatch();
                    Singleton<FormationSignal>.Instance.RefreshEnemyBuffSignal.Dispatch();
                    m_gameTime = 0;
                }
            }
        }

        public void UpdateFight(int frameIndex)
        {
            //设置initialize的监听 第三帧后只发生一次
            if (frameIndex == 3)
            {
                if (OnInitialize != null)
                    OnInitialize();
            }
            // MyMagicMonster and EnemyMagicMonster must be assigned before frame 4, since they are
            // called here without a null check.
            if (frameIndex > 3)
            {
                MyMagicMonster.UpdateSession(frameIndex);
                EnemyMagicMonster.UpdateSession(frameIndex);
            }
            // Both timers advance by TimeLine.DeltaTime on every frame, with buff time updated
            // before round time.
            UpdateBuffTime(TimeLine.DeltaTime);
            UpdateGameTime(TimeLine.DeltaTime);

            // Monsters already in the Destroy state are skipped but stay in MonsterDic until their
            // id reaches RemoveMonster.
            foreach (MonsterSession ms in MonsterDic.Values)
            {
                if (ms.SessionData.SessionState != SessionStateType.Destroy)
                {
                    ms.UpdateSession(FrameCount);
                }
            }
            // Removals are applied after the loop, because removing from MonsterDic while
            // enumerating its Values would make the enumerator throw.
            if (MonsterDeathList.Count > 0)
            {
                for (int i = 0; i < MonsterDeathList.Count; i++)
                {
                    RemoveMonster(MonsterDeathList[i].SessionData.Id);
                }
                MonsterDeathList.Clear();
            }
            // KingWarJudge uses an if / else-if chain, so the stage moves at most one step per
            // frame.
            KingWarJudge();
            // Fog of war is refreshed only for the AlwaysRender and Normal render types.
            if (Singleton<RenderSystem>.Instance.RType == RenderType.AlwaysRender || Singleton<RenderSystem>.Instance.RType == RenderType.Normal)
            {
                Singleton<FOWSignal>.Instance.FogUpdateSignal.Dispatch();
            }
        }

        /// <summary>
        /// Registers the monster in both tables under its session id; Dictionary.Add throws if that
        /// id is already present.
        /// </summary>
        public void AddMonster(MonsterSession ms)
        {
            MonsterDataList.Add(ms.SessionData.Id, ms.SessionData);
            MonsterDic.Add(ms.SessionData.Id, ms);
        }

        /// <summary>
        /// Missing ids are ignored, so removing the same monster twice does nothing the second
        /// time.
        /// </summary>
        public void RemoveMonster(int id)
        {
            if (MonsterDataList.ContainsKey(id))
                MonsterDataList.Remove(id);
            if (MonsterDic.ContainsKey(id))
            {
                MonsterDic.Remove(id);
            }
        }

        #region 初始化开局相关

        /// <summary>
        /// Managers are initialized before any system is registered with the EntityManager; Release
        /// removes the same seven systems.
        /// </summary>
        public void Initialize()
        {
            Singleton<EntityManager>.Instance.Initialize();
            Singleton<LockStepManager>.Instance.Initialize();
            Singleton<BehaviorManager>.Instance.Initialize();

            Singleton<EntityManager>.Instance.RegisterSystem<AISystem>();
            Singleton<EntityManager>.Instance.RegisterSystem<RaceSystem>();
            Singleton<EntityManager>.Instance.RegisterSystem<AnimatorSystem>();
            Singleton<EntityManager>.Instance.RegisterSystem<SkillSystem>();
            Singleton<EntityManager>.Instance.RegisterSystem<BuffSystem>();
            Singleton<EntityManager>.Instance.RegisterSystem<UISystem>();
            Singleton<EntityManager>.Instance.RegisterSystem<ExteriorSystem>();

            // Indexer assignment rather than Add, so a second Initialize overwrites these entries
            // instead of throwing. The radii step by 0.16 from 0.22 to 1.18.
            BodyRadius[0.22f] = BodyShapeType.Nine;
            BodyRadius[0.38f] = BodyShapeType.TwentyFive;
            BodyRadius[0.54f] = BodyShapeType.FortyNine;
            BodyRadius[0.7f]  = BodyShapeType.EightyOne;
            BodyRadius[0.86f] = BodyShapeType.Node121;
            BodyRadius[1.02f] = BodyShapeType.Node169;
            BodyRadius[1.18f] = BodyShapeType.Node225;

            GameStart();
        }

        /// <summary>
        /// Sets the stage to Normal, gives each player the configured starting energy and mana,
        /// then marks the fight running and unpauses the lockstep manager last.
        /// </summary>
        public void GameStart()
        {
            Singleton<BattleData>.Instance.battleStage =  BattleStage.Normal;
            
            var l = BelriLix.Singleton<BattleData>.Instance.PlayerDataList.Values.GetEnumerator();
            while (l.MoveNext())
            {
                var playerdata = l.Current;
                playerdata.AddEnergy(Singleton<GameData>.Instance.PlayerBattleInitEnergy);
                playerdata.AddMana(Singleton<GameData>.Instance.PlayerBattleInitMana);
            }
            FightState = FightStateType.FightRuning;
            Singleton<LockStepManager>.Instance.Stop = false;
        }
        #endregion

        #region 结束 以及统一清空调用相关

        /// <summary>
        /// The first call stops the lockstep loop, clears the UDP start flag and dispatches the
        /// result; later calls only log the round.
        /// </summary>
        public void GameOver(int type)
        {
            //0 平局 1 赢家 2 输家
            Debug.Log(Singleton<BattleData>.Instance.CurGameRounds);
            if (FightState != FightStateType.FightOver)
            {
                FightState = FightStateType.FightOver;
                Singleton<LockStepManager>.Instance.Stop = true;
                Singleton<NetManager>.Instance.Udp.IsStart = false;
                // r is 0 for a draw. Otherwise, when type differs from this client's host/guest
                // value, r is that value as an int; when they match, r is 2 for the host and 1 for
                // the guest.
                int r = 0;
                if (type == 0)
                {
                    r = type;
                }
                else if (type != (int)Singleton<GameData>.Instance.SelfSession.TheHostGuestType)
                {
                    r = (int)Singleton<GameData>.Instance.SelfSession.TheHostGuestType;
                }
                else
                {
                    r = Singleton<GameData>.Instance.SelfSession.TheHostGuestType == HostGuestType.Host ? 2 : 1;
                }
                Singleton<PlayerSignal>.Instance.FightOverSignal.Dispatch(r);
            }
        }

        /// <summary>
        /// Stage flow is Normal, then KingWarUIAni once the round count reaches KingStageRound,
        /// then KingWar after KingWarAniFrame frames of animation. This relies on BattleStage
        /// ordering Normal and DoubleAsset below KingWarUIAni, and KingWarUIAni below KingWar.
        /// </summary>
        void KingWarJudge()
        {
            if (battleStage == BattleStage.KingWar && curKingwarAniFrame > KingWarAniFrame)
                return;
            // Entering KingWarUIAni does not count a frame; counting starts on the next call. With
            // KingWarAniFrame 39, the switch to KingWar, the enter signal and the boss music
            // happen on the 39th call after the one that entered.
            if (CurGameRounds >= KingStageRound && battleStage < BattleStage.KingWarUIAni)
            {
                battleStage = BattleStage.KingWarUIAni;
            }
            else if (battleStage == BattleStage.KingWarUIAni)
            {
                curKingwarAniFrame++;
                if (curKingwarAniFrame == KingWarAniFrame)
                {
                    battleStage = BattleStage.KingWar;
                    Singleton<BattleSignal>.Instance.KingWarEnterSignal.Dispatch();
                    Singleton<MusicManager>.Instance.PlayBGM(BundlePath.BGM_Battle_Boss);
                }
            }
        }

        /// <summary>
        /// Resets counters and tables, removes the systems and disposes the EntityManager, clears
        /// lockstep, render, pool and effect state, and raises OnRelease last so listeners see the
        /// cleared state.
        /// </summary>
        public void Release()
        {
            m_racekId = 0;
            m_monsterId = 0;
            PlayerDataList.Clear();
            MonsterDataList.Clear();
            MonsterDic.Clear();
            MonsterDeathList.Clear();
            RaceDic.Clear();
            _idToDestinigerSet.Clear();
            _monsterToDestinigerSet.Clear();
            Singleton<GameData>.Instance.SelfSession.Release();
            m_curEnemyPopulation = 0;
            m_curMyPopulation = 0;
            battleStage = BattleStage.None;
            curKingwarAniFrame = 0;
            KingInheritDic.Clear();

            m_curGameRounds = 1;
            m_curBuffRounds = 0;
            m_gameTime = 0;
            m_buffTime = 0;
            FightTime = 0;

            Singleton<EntityManager>.Instance.RemoveSystem<AISystem>();
            Singleton<EntityManager>.Instance.RemoveSystem<RaceSystem>();
            Singleton<EntityManager>.Instance.RemoveSystem<AnimatorSystem>();
            Singleton<EntityManager>.Instance.RemoveSystem<SkillSystem>();
            Singleton<EntityManager>.Instance.RemoveSystem<BuffSystem>();
            Singleton<EntityManager>.Instance.RemoveSystem<UISystem>();
            Singleton<EntityManager>.Instance.RemoveSystem<ExteriorSystem>();
            Singleton<EntityManager>.Instance.Dispose();
            Singleton<LockStepManager>.Instance.Clear();
            Singleton<RenderSystem>.Instance.Clear();

            PoolManager.ReleasePool();
            Singleton<FxSystem>.Instance.Clear();
            if (OnRelease != null)
            {
                OnRelease();
            }
        }
        #endregion



        /// <summary>
        /// Groups monsters under a string id: the HashSet rejects duplicates while the list keeps
        /// insertion order.
        /// </summary>
        private class DestinigerSet
        {
            public string id { get; }
            private readonly HashSet<MonsterSessionData> _destinigerSet = new HashSet<MonsterSessionData>();
            private readonly List<MonsterSessionData> _destinigers = new List<MonsterSessionData>();
            public DestinigerSet(string id)
            {
                this.id = id;
            }
            public void Add(MonsterSessionData sessionData)
            {
                if (!_destinigerSet.Add(sessionData))
                    return;
                _destinigers.Add(sessionData);
            }

            /// <summary>
            /// Returns the live list, so callers see later additions and the effect of Clear.
            /// </summary>
            public List<MonsterSessionData> GetMonsters()
            {
                return _destinigers;
            }
            public void Clear()
            {
                _destinigers.Clear();
                _destinigerSet.Clear();
            }
        }
        private readonly Dictionary<string, DestinigerSet> _idToDestinigerSet = new Dictionary<string, DestinigerSet>();
        private readonly Dictionary<MonsterSessionData, DestinigerSet> _monsterToDestinigerSet = new Dictionary<MonsterSessionData, DestinigerSet>();

        /// <summary>
        /// The id concatenates the round and the two race ids, smaller id first, so either argument
        /// order gives the same id: round 2 with races 13 and 5 gives "2513". An existing set with
        /// that id is kept as it is.
        /// </summary>
        public string CreateDestinigerSet(int gameRound, RaceSession r0, RaceSession r1)
        {
            string id = r0.SessionData.Id < r1.SessionData.Id ? string.Empty + gameRound + r0.SessionData.Id + r1.SessionData.Id : string.Empty + gameRound + r1.SessionData.Id + r0.SessionData.Id;
            DestinigerSet destiniger;
            if (!_idToDestinigerSet.TryGetValue(id, out destiniger))
            {
                _idToDestinigerSet[id] = new DestinigerSet(id);
            }
            return id;
        }
        /// <summary>
        /// Returns false when no set has this id. The monster's mapping points to the last set it
        /// was added to.
        /// </summary>
        public bool AddDestiniger(string id, MonsterSessionData sessionData)
        {
            DestinigerSet destiny;
            if (!this._idToDestinigerSet.TryGetValue(id, out destiny))
                return false;
            destiny.Add(sessionData);
            _monsterToDestinigerSet[sessionData] = destiny;
            return true;
        }

        /// <summary>
        /// Returns null, not an empty list, when the monster belongs to no set.
        /// </summary>
        public List<MonsterSessionData> GetDestinigerMonsters(MonsterSessionData sessionData)
        {
            DestinigerSet destiniger;
            if (!this._monsterToDestinigerSet.TryGetValue(sessionData, out destiniger))
                return null;
            return destiniger.GetMonsters();
        }

        /// <summary>
        /// Clearing through any one member disbands the whole set: every member loses its mapping
        /// and the id is freed, so a later CreateDestinigerSet with the same id starts empty.
        /// </summary>
        public bool ClearDestiniger(MonsterSessionData sessionData)
        {
            DestinigerSet destiniger;
            if (!this._monsterToDestinigerSet.TryGetValue(sessionData, out destiniger))
                return false;
            var monsterList = destiniger.GetMonsters();
            foreach (var monster in monsterList)
            {
                _monsterToDestinigerSet.Remove(monster);
            }
            destiniger.Clear();
            _idToDestinigerSet.Remove(destiniger.id);
            return true;
        }
    }

    /// <summary>
    /// Value type of BattleData.KingInheritDic, stored per long key.
    /// </summary>
    public class InheritData
    {
        public float hpFillAmount;
    }

    public class MonsterLimitCountData
    {
        public int curCount;
        public int totalCount;
    }

    public class MonsterAbsorbData
    {
        public MonsterSession monster;
        public int curCount;
        public int curTime;
    }
}
