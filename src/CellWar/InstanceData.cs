/*
 * Holds the context for one skill or buff run: caster and target positions, rotations, transforms
 * and radii, effect placement, skill and buff references, and spare int, float and bool slots.
 * Setting SelfSessionData, SelfEntitySessionData or TargetSessionData looks the data's Id up in
 * BattleData's MonsterDic and caches the matching session, or clears it when the data is null or
 * the Id is absent. Clone makes a shallow copy for reuse.
 */
using SimpleSys;
using UnityEngine;
using BelriLix;

namespace CellWar
{

    public class InstanceData : TriggerData
    {
        public Vector3 SelfPosition;
        public Quaternion SelfRotation;
        public Transform SelfTransform;
        public float SelfRadius;

        /// <summary>
        /// Kept in step by the SelfSessionData setter; the SelfSession setter can later replace the
        /// session on its own, so the two may differ.
        /// </summary>
        private MonsterSessionData m_selfSessionData;
        private MonsterSession m_selfSession;

        /// <summary>
        /// The entity session is looked up in the same MonsterDic as the monster sessions.
        /// </summary>
        private EntitySessionData m_selfEntitySessionData;
        private EntitySession m_selfEntitySession;

        public float TargetRadius;

        private MonsterSessionData m_targetSesstionata;
        private MonsterSession m_targetSesstion;

        public Transform TargetTransform;
        public Vector3 TargetPosition;

        public Transform FxParent;
        public Vector3 FxPosition;
        public Quaternion FxRotation;
        public Vector3 FxToTargetPosition;

        public int SkillId;
        public float SkillAttackPercent;
        public Vector3 DemagePosition;
        public SkillInstance Skill;
        public ConfigData.SkillConfigData SkillConfig;
        public SkillComponent SkillComponent;

        public Vector3 SkillToPosition = Vector3.zero;

        public int BuffId;
        public BuffInstance Buff;
        public BuffComponent BuffComponent;

        public int DelayCDCount = 2;

        /*主要用于HitTrigger的参数*/
        public int iValue;
        public float fValue;
        public bool bValue;

        #region Property

        /// <summary>
        /// Reassigning with data whose Id is not in MonsterDic drops any earlier cached session
        /// instead of keeping it.
        /// </summary>
        public MonsterSessionData SelfSessionData
        {
            get { return m_selfSessionData; }
            set
            {
                m_selfSessionData = value;
                if (m_selfSessionData != null && Singleton<BattleData>.Instance.MonsterDic.ContainsKey(m_selfSessionData.Id))
                {
                    m_selfSession = Singleton<BattleData>.Instance.MonsterDic[m_selfSessionData.Id];
                }
                else
                {
                    m_selfSession = null;
                }
            }
        }

        /// <summary>
        /// Writes only the cached session and leaves SelfSessionData untouched.
        /// </summary>
        public MonsterSession SelfSession
        {
            get { return m_selfSession; }
            set { m_selfSession = value; }
        }

        public EntitySessionData SelfEntitySessionData
        {
            get { return m_selfEntitySessionData; }
            set
            {
                m_selfEntitySessionData = value;
                if (m_selfEntitySessionData != null && Singleton<BattleData>.Instance.MonsterDic.ContainsKey(m_selfEntitySessionData.Id))
                {
                    m_selfEntitySession = Singleton<BattleData>.Instance.MonsterDic[m_selfEntitySessionData.Id];
                }
                else
                {
                    m_selfEntitySession = null;
                }
            }
        }

        public EntitySession SelfEntitySession
        {
            get { return m_selfEntitySession; }
            set { m_selfEntitySession = value; }
        }

        /// <summary>
        /// Same lookup as SelfSessionData, applied to the target; a null value clears
        /// TargetSession.
        /// </summary>
        public MonsterSessionData TargetSessionData
        {
            get { return m_targetSesstionata; }
            set
            {
                m_targetSesstionata = value;
                if (m_targetSesstionata != null && Singleton<BattleData>.Instance.MonsterDic.ContainsKey(m_targetSesstionata.Id))
                {
                    m_targetSesstion = Singleton<BattleData>.Instance.MonsterDic[m_targetSesstionata.Id];
                }
                else
                {
                    m_targetSesstion = null;
                }
            }
        }

        public MonsterSession TargetSession
        {
            get { return m_targetSesstion; }
            set { m_targetSesstion = value; }
        }
        #endregion

        /// <summary>
        /// MemberwiseClone copies value fields such as positions and ids, but the copy shares every
        /// reference: transforms, Skill, Buff, components and both cached sessions.
        /// </summary>
        public override TriggerData Clone()
        {
            InstanceData data = (InstanceData)this.MemberwiseClone();
            return data;
        }
    }
}
