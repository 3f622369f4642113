/*
 * Runs a monster that loads no game object, physics, AI, animator, material, state machine or UI,
 * because those hooks and the per-frame update are empty. Its load step only adds skill and buff
 * components and subscribes to the monster-death signal. Each death that signal reports queues the
 * soul HP buff on this session's buff component, targeting the dead monster's data. Release
 * removes both components and drops the subscription, mirroring the load step. Skill and buff
 * instance data are filled from this session's position, rotation, body transform and shape
 * radius.
 */
using UnityEngine;
using BelriLix;
using ConfigData;
using SimpleECS;
using DG.Tweening;

namespace CellWar
{
    /// <summary>
    /// 水晶幻影怪物 -灵魂吸收
    /// </summary>
    public class OverallSoulAbsorbSession : MonsterSession
    {
        /// <summary>
        /// Buff queued once for every monster death the signal reports.
        /// </summary>
        private const int SoulAddHpBuffId = 800025;

        public OverallSoulAbsorbSession() : base()
        {

        }
        #region OverallSoulAbsorb 初始化

        /// <summary>
        /// Skips the base call, so only these three steps run when loading begins.
        /// </summary>
        protected override void OnLoadEntityBegin()
        {
            InitSkill();
            InitBuff();
            // Paired with the RemoveListener in Release; both pass the same method group, so the
            // same handler is matched and removed.
            Singleton<BattleSignal>.Instance.MonsterDeathSignal.AddListener(SoulAbsorbEvent);//灵魂吸收
        }
        protected override void LoadUIAsync()
        {

        }

        protected override void LoadGameObjectAsync()
        {
        }

        protected override void InitPhysics()
        {

        }

        protected override void InitAI()
        { 

        }

        protected override void InitSkill()
        {
            //技能注册
            AddElement<SkillComponent>();

        }


        protected override void InitBuff()
        {
            //BUff注册
            AddElement<BuffComponent>();
        }

        protected override void InitAnimator()
        {

        }

        protected override void InitMaterial()
        {

        }

        protected override void InitState()
        {

        }

        protected override void InitUI()
        { 

        }

        #endregion

        #region 更新

        /// <summary>
        /// No base call, so nothing of the base per-frame update runs for this monster.
        /// </summary>
        public override void UpdateSession(int frameIndex)
        {

        }

        #endregion

        #region OverallSoulAbsorb生命周期 OnEnter Start
        protected override void Release()
        {
            //技能销毁
            RemoveElement<SkillComponent>();
            RemoveElement<BuffComponent>();
            // Without this the signal would keep calling SoulAbsorbEvent on a released session.
            Singleton<BattleSignal>.Instance.MonsterDeathSignal.RemoveListener(SoulAbsorbEvent);//灵魂吸收
        }

        #endregion

        #region 灵魂吸收
        private void SoulAbsorbEvent(int mCouId)
        {
            // An id missing from MonsterDic is logged and ignored, so no buff is queued.
            if (!Singleton<BattleData>.Instance.MonsterDic.ContainsKey(mCouId))
            {
                UnityEngine.Debug.Log("怪物列表出错 灵魂吸收功能出错");
                return;
            }
            // The dead monster's data, read by the same id, becomes the buff target instead of
            // this session.
            MonsterSessionData annihiliatorSessionData = Singleton<BattleData>.Instance.MonsterDataList[mCouId];
            PlayBuff(SoulAddHpBuffId, null, annihiliatorSessionData);
        }
        #endregion

        #region 技能

        public override void PlaySkill(int skillId)
        {
            base.PlaySkill(skillId);
        }

        /// <summary>
        /// Fills a skill instance from this session, with the current attack target as target. The
        /// skill's config is fetched twice, once for the instance and once for its attack percent.
        /// </summary>
        protected override void SetSkillData(int skillId, InstanceData data)
        {
            data.SkillId = skillId;
            data.SkillConfig = SkillManager.Instance.GetConfigData(skillId);
            data.SelfSessionData = SessionData;
            data.SelfTransform = transform;
            data.FxPosition = SessionData.Position;
            data.FxRotation = SessionData.Rotation;
            data.FxParent = BodyTransForm;
            data.TargetRadius = ShapeRadius;
            data.SelfEntitySessionData = SessionData;
            data.SelfEntitySession = this;
            data.TargetSessionData = SessionData.AttackTargetData;
            data.BuffComponent = this.GetElement<BuffComponent>();
            // TargetPosition is only written for a live target; otherwise it keeps whatever value
            // the passed instance already had.
            if (SessionData.AttackTargetData != null && !SessionData.AttackTargetData.IsDeath)
                data.TargetPosition = SessionData.AttackTarget.BodyPosition;
            data.DemagePosition = SessionData.Position;
            data.SkillAttackPercent = SkillManager.Instance.GetConfigData(skillId).AttackPercent;
        }
        /// <summary>
        /// Reuses the caller's instance or makes a new one, points the target at this session
        /// itself, and only enqueues it on WaitForRunBuffs. Nothing is queued when no BuffComponent
        /// is attached.
        /// </summary>
        public override void PlayBuff(int buffId, InstanceData insData)
        {
            BuffComponent component = this.GetElement<BuffComponent>();
            if (component != null)
            {
                InstanceData data = insData != null ? insData : new InstanceData();
                data.BuffId = buffId;
                data.SelfSessionData = SessionData;
                data.SelfSession = this;
                data.SelfEntitySessionData = SessionData;
                data.SelfEntitySession = this;
                data.SelfTransform = transform;
                data.FxPosition = SessionData.Position;
                data.FxRotation = SessionData.Rotation;
                data.FxParent = BodyTransForm;
                data.TargetRadius = ShapeRadius;
                data.TargetSessionData = SessionData;
                data.DemagePosition = SessionData.Position;
                data.BuffComponent = component;
                component.WaitForRunBuffs.Enqueue(data);
            }
        }

        /// <summary>
        /// Same as the other overload, except that the target is the given monster and
        /// DemagePosition is left as the instance had it.
        /// </summary>
        public override void PlayBuff(int buffId, InstanceData insData, MonsterSessionData targetMonster)
        {
            BuffComponent component = this.GetElement<BuffComponent>();
            if (component != null)
            {
                InstanceData data = insData != null ? insData : new InstanceData();
                data.BuffId = buffId;
                data.SelfSessionData = SessionData;
                data.SelfSession = this;
                data.SelfEntitySessionData = SessionData;
                data.SelfEntitySession = this;
                data.SelfTransform = transform;
                data.FxPosition = SessionData.Position;
                data.FxRotation = SessionData.Rotation;
                data.FxParent = BodyTransForm;
                data.TargetRadius = ShapeRadius;
                data.TargetSessionData = targetMonster;
                data.BuffComponent = component;
                component.WaitForRunBuffs.Enqueue(data);
            }
        }

        /// <summary>
        /// The buff callbacks and the trigger handler below do nothing for this monster.
        /// </summary>
        public override void OnBuffEnter(InstanceData data)
        {

        }

        public override void OnBuffUpdate(InstanceData data)
        {

        }

        public override void OnBuffExit(InstanceData data)
        {

        }

        public override void OnFightTriggerEnter(SimpleSys.ITrigger trigger)
        {

        }
        #endregion
    }
}
