/*
 * Carries the battle state of one monster: its config, hp, lifecycle state, navigation and path
 * data, attack and warning targets, and up to three skill slots. The constructor fills hp,
 * navigation type and skill slots from config. The range checks combine config or skill distances
 * with the inherited range modifiers and both bodies' shape radii, comparing squared lengths. The
 * target data setters look up the matching MonsterSession in BattleData.MonsterDic by Id, and
 * FindPathCallback refills PathTargets when a path search reports back.
 */
using System.Collections.Generic;

using UnityEngine;

using SimpleAstar;

namespace CellWar
{
    public class MonsterSessionData : EntitySessionData
    {
        public ConfigData.MonsterConfigData ConfigData;
        public SessionStateType SessionState;
        public bool IsNull;
        public PlayerSessionData PlayerSession;
        public RaceSession RSession;
        public int gameRound;

        /// <summary>
        /// IsInBunker checks only whether this is non-null.
        /// </summary>
        public MonsterSessionData PingZhangData;

        public int FullHp;
        public int Hp;

        public int AnimationFrameIndex;

        /// <summary>
        /// Backing field for NextState: Idle after construction, None after ResetAIDependance.
        /// </summary>
        private SessionStateType m_nextState;

        public bool IsDebugPath;
        public bool IsDebugAI;

        public SimpleAstar.MapNavigationType NavigationType;
        public SimpleAstar.BodyShapeType BodyShape;

        // 导航目的地
        public Vector3 MoveTarget;

        // 临时目标点
        public Vector3 WayPoint;

        // 导航目的地是否更新了
        public bool IsNewMoveTarget;

        // 最后寻路帧索引
        public int LastFindPathFrameIndex;

        // 是否有障碍物
        public bool IsHasObstacle;

        // 寻路途径路点
        public List<Vector3> PathTargets;

        public bool IsMoveLowFrequency;
        public float MoveFrequency;

        // 不可移动
        public bool IsNotMove;

        // 当前所处格子
        public MapAreaType CurrentMapArea;

        // 有挖地跳跃技能
        public bool IsDigTheGround;

        // 是否被攻击过
        public bool IsAttacked;

        /// <summary>
        /// Each target keeps both the data and the session; the session is refreshed only through
        /// the data setters below.
        /// </summary>
        private MonsterSessionData m_attackTargetData;
        private MonsterSession m_attackTarget;

        private MonsterSessionData m_warningTargetData;
        public MonsterSession m_warningTarget;

        public float ArrivePointDist = 0.25f;

        private SkillRuntimeData m_currentSkillRuntimeData;

        public bool IsSkillCombo;
        public bool IsSkillContinuity;

        public bool IsLockedTarget; //是否锁定攻击目标

        private int m_findPathIntervalFrame = 10;

        public int CurAbsorbMonsterCount; //当前吞噬小怪数量

        public MonsterSessionData(ConfigData.MonsterConfigData configData)
        {
            IsDebugPath = false;
            IsDebugAI = false;
            ConfigData = configData;
            NextState = SessionStateType.Idle;
            FullHp = Hp = ConfigData.Hp;
            PathTargets = new List<Vector3>();

            NavigationType = GetNavigationType(configData.BattleTypeEnum);

            // Skill ids are resolved in list order, and ids without a config are skipped. The
            // first three that resolve fill slots 1, 2 and 3, and any further ones are dropped.
            // Example: [A, unknown, B] gives Skill1 = A, Skill2 = B and Skill3 = null.
            for (int i = 0; i < configData.SkillId.Count; i++)
            {
                ConfigData.SkillConfigData config = SkillManager.Instance.GetConfigData(configData.SkillId[i]);
                if (config != null)
                {
                    if (Skill1Data == null)
                    {
                        Skill1Data = new SkillRuntimeData(config);
                    }
                    else if (Skill2Data == null)
                    {
                        Skill2Data = new SkillRuntimeData(config);
                    }
                    else if (Skill3Data == null)
                    {
                        Skill3Data = new SkillRuntimeData(config);
                    }
                }
            }
            // The current skill starts at slot 1 and stays null when no id resolved.
            // IsInAttackDistance reads CurSkillData.SkillDistance for any live target, so it needs
            // a current skill.
            CurSkillData = Skill1Data;
        }

        #region 属性访问器
        public MonsterSession Session
        {
            get
            {
                // Explicit cast: a null EntitySession yields null, and any non-MonsterSession
                // throws InvalidCastException.
                return (MonsterSession)EntitySession;
            }
            set
            {
                EntitySession = value;
            }
        }
        public bool IsDeath
        {
            get
            {
                // The IsNull flag counts as dead before the state is looked at.
                if (IsNull)
                {
                    return true;
                }

                if (SessionState == SessionStateType.Death || SessionState == SessionStateType.Destroy)
                {
                    return true;
                }
                return false;
            }
        }
        public bool IsInBunker
        {
            get
            {
                return PingZhangData != null;
            }
        }
        public SessionStateType NextState
        {
            get
            {
                return m_nextState;
            }
            set
            {
                m_nextState = value;
            }
        }

        public SimplePhysics.PhysicQuantityType PhyQuantity
        {
            get
            {
                // Maps each body weight level to the physics quantity of the same name; any other
                // value falls back to Normal.
                if (BodyLevel == BodyLevelType.Empty)
                {
                    return SimplePhysics.PhysicQuantityType.Empty;
                }
                else if (BodyLevel == BodyLevelType.Heavy)
                {
                    return SimplePhysics.PhysicQuantityType.Heavy;
                }
                else if (BodyLevel == BodyLevelType.Immovable)
                {
                    return SimplePhysics.PhysicQuantityType.Immovable;
                }
                else if (BodyLevel == BodyLevelType.Light)
                {
                    return SimplePhysics.PhysicQuantityType.Light;
                }
                else if (BodyLevel == BodyLevelType.LittleHeavy)
                {
                    return SimplePhysics.PhysicQuantityType.LittleHeavy;
                }
                else if (BodyLevel == BodyLevelType.Normal)
                {
                    return SimplePhysics.PhysicQuantityType.Normal;
                }
                return SimplePhysics.PhysicQuantityType.Normal;
            }
        }

        // 身体重量
        public BodyLevelType BodyLevel
        {
            get
            {
                return ConfigData.BodyWeightEnum;
            }
        }

        public int FindPathIntervalFrame
        {
            get
            {
                return m_findPathIntervalFrame;
            }
            set
            {
                m_findPathIntervalFrame = value;
            }
        }

        // 移动速度
        public float MoveSpeed
        {
            get
            {
                return ConfigData.MoveSpeed;
            }
        }

        // 警觉视野
        public float AlertSight
        {
            // Example: AlertDistance 5, AlertRangePercent 1.2 and AlertRangeSpecificValue 1 give 5
            // * 1.2 + 1 = 7.
            get
            {
                return ConfigData.AlertDistance * AlertRangePercent + AlertRangeSpecificValue;  // 安全距离 + 怪物范围增幅
            }
        }

        public MonsterSessionData AttackTargetData
        {
            get
            {
                return m_attackTargetData;
            }
            set
            {
                // AttackTargetData is stored even when the lookup fails. In that case, or for
                // null, AttackTarget becomes null, so the two can disagree for a target missing
                // from MonsterDic.
                m_attackTargetData = value;
                if(m_attackTargetData!= null && BelriLix.Singleton<BattleData>.Instance.MonsterDic.ContainsKey(m_attackTargetData.Id))
                {
                    m_attackTarget = BelriLix.Singleton<BattleData>.Instance.MonsterDic[m_attackTargetData.Id];
                }
                else
                {
                    m_attackTarget = null;
                }
            }
        }
        public MonsterSession AttackTarget
        {
            get
            {
                return m_attackTarget;
            }
        }

        public MonsterSession WarningTarget
        {
            get
            {
                return m_warningTarget;
            }
        }

        public MonsterSessionData WarningTargetData
        {
            get
            {
                return m_warningTargetData;
            }
            set
            {
                m_warningTargetData = value;
                // Same lookup as AttackTargetData: the session is resolved from MonsterDic by Id,
                // or set to null.
                if (m_warningTargetData != null && BelriLix.Singleton<BattleData>.Instance.MonsterDic.ContainsKey(m_warningTargetData.Id))
                {
                    m_warningTarget = BelriLix.Singleton<BattleData>.Instance.MonsterDic[m_warningTargetData.Id];
                }
                else
                {
                    m_warningTarget = null;
                }
            }
        }

        public SkillRuntimeData CurSkillData
        {
            get
            {
                return m_currentSkillRuntimeData;
            }
            set
            {
                m_currentSkillRuntimeData = value;
            }
        }

        public SkillRuntimeData Skill1Data
        {
            get;
            private set;
        }

        public SkillRuntimeData Skill2Data
        {
            get;
            private set;
        }

        public SkillRuntimeData Skill3Data
        {
            get;
            private set;
        }

        public SkillRuntimeData getSkillData(int id)
        {
            // Searches Skill1Data, then Skill2Data, by SkillId; any other id returns null.
            if(Skill1Data!=null && Skill1Data.SkillId == id)
            {
                return Skill1Data;
            }
            if (Skill2Data != null && Skill2Data.SkillId == id)
            {
                return  Skill2Data;
            }
            return null;
        }
        public float BloodHight
        {
            get
            {
                // Config size times ModelPercent; for example, 0.4 * 1.5 = 0.6.
                return ConfigData.BloodHight * ModelPercent;
            }
        }
        public float BloodWidth
        {
            get
            {
                return ConfigData.BloodWidth * ModelPercent;
            }
        }

        #endregion

        #region 方法

        SimpleAstar.MapNavigationType GetNavigationType(ConfigData.MonsterBattleType battleType)
        {
            // Flags are tested with bitwise and, and ground flags win. BuilderForce or LandForce
            // gives Ground even if AirForce is also set, AirForce alone gives Air, and no flag
            // gives Ground.
            if ((battleType & global::ConfigData.MonsterBattleType.BuilderForce) != 0 || (battleType & global::ConfigData.MonsterBattleType.LandForce) != 0)
            {
                return SimpleAstar.MapNavigationType.Ground;
            }
            else if ((battleType & global::ConfigData.MonsterBattleType.AirForce) != 0)
            {
                return SimpleAstar.MapNavigationType.Air;
            }
            return SimpleAstar.MapNavigationType.Ground;
        }
        Vector3 GetDelta(MonsterSessionData target)
        {
            // Unlike GetNavigationType, this compares BattleTypeEnum to AirForce with ==, so a
            // combined flag value counts as non-air. Two air or two non-air units measure between
            // their Positions, while a mixed pair measures between the sessions' BodyPosition.
            if ((ConfigData.BattleTypeEnum == global::ConfigData.MonsterBattleType.AirForce
                 && target.ConfigData.BattleTypeEnum == global::ConfigData.MonsterBattleType.AirForce)
                 || (ConfigData.BattleTypeEnum != global::ConfigData.MonsterBattleType.AirForce
                 && target.ConfigData.BattleTypeEnum != global::ConfigData.MonsterBattleType.AirForce))
            {
                return Position - target.Position;
            }
            else if ((ConfigData.BattleTypeEnum == global::ConfigData.MonsterBattleType.AirForce
                && target.ConfigData.BattleTypeEnum != global::ConfigData.MonsterBattleType.AirForce)
                || (ConfigData.BattleTypeEnum != global::ConfigData.MonsterBattleType.AirForce
                && target.ConfigData.BattleTypeEnum == global::ConfigData.MonsterBattleType.AirForce))
            {
                return Session.BodyPosition - target.Session.BodyPosition;
            }

            return Position - target.Position;
        }

        public bool IsInAttackDistance(MonsterSessionData target,out float sqrMagnitude)
        {
            if (target != null && !target.IsDeath)
            {
                Vector3 delta = GetDelta(target);
                // Example: SkillDistance 3, AttackRangePercent 1.5, AttackRangeSpecificValue 0 and
                // radii 0.5 and 1 give 3 * 1.5 + 0 + 0.5 + 1 = 6. This is compared as 36 against
                // the squared distance, so no square root is taken.
                float attackDist = CurSkillData.SkillDistance * AttackRangePercent + AttackRangeSpecificValue + Session.ShapeRadius + target.Session.ShapeRadius;  // 射程 + 自身攻击范围增幅
                // The squared distance is rounded with 4 digits before the comparison and is
                // handed back through the out parameter.
                sqrMagnitude = FloatTool.Round(delta.sqrMagnitude, 4);
                return attackDist * attackDist >= sqrMagnitude;
            }
            // A null or dead target reports 0 and false, so callers check the return value before
            // using sqrMagnitude.
            sqrMagnitude = 0;
            return false;
        }

        public bool IsInWarningDistance(MonsterSessionData target, out float sqrMagnitude)
        {
            if (target != null && !target.IsDeath)
            {
                Vector3 delta = GetDelta(target);
                float warningDist = AlertSight;  // 警觉距离
                // The check uses this monster's own side: Host reads HostAreaPosCount, Guest reads
                // GuestAreaPosCount, and a count of 0 or less widens the range.
                if ((TheHostGuestType == HostGuestType.Host && BelriLix.Singleton<MapData>.Instance.HostAreaPosCount <= 0)
                    || (TheHostGuestType == HostGuestType.Guest && BelriLix.Singleton<MapData>.Instance.GuestAreaPosCount <= 0))
                {
                    warningDist = 10000f; //基本坐标表出现任一朝向的怪物全死 就可以全图寻路
                }
                // Shape radii are added to the warning range the same way as in
                // IsInAttackDistance.
                float dist = warningDist + Session.ShapeRadius + target.Session.ShapeRadius;
                sqrMagnitude = FloatTool.Round(delta.sqrMagnitude, 4);
                return dist * dist >= sqrMagnitude;
            }
            sqrMagnitude = 0;
            return false;
        }

        public void FindPathCallback(List<Vector3> paths,bool findSuccess)
        {
            // Every callback clears the obstacle flag, stamps the current battle frame as the last
            // search and resets MoveFrequency before replacing the path.
            IsHasObstacle = false;
            LastFindPathFrameIndex = BelriLix.Singleton<BattleData>.Instance.FrameCount;

            MoveFrequency = 0;
            PathTargets.Clear();
            // A null or empty path falls back to a single waypoint at MoveTarget, so PathTargets
            // is not left empty after a callback.
            if (paths == null || paths.Count == 0)
            {
                PathTargets.Add(MoveTarget);
                return;
            }
            PathTargets.AddRange(paths);
        }

        public void ResetAIDependance()
        {
            // Clearing through the setters also nulls the cached sessions. NextState goes to None,
            // not the Idle that the constructor sets.
            WarningTargetData = null;
            AttackTargetData = null;
            IsLockedTarget = false;
            NextState = SessionStateType.None;
        }
        #endregion
    }
}
