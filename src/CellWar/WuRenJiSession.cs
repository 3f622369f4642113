/*
 * Runs a monster session whose model has a rotating node that turns toward the attack target.
 * Loading caches the spawn rotation and fixes the foot position, and the node is looked up once
 * the model exists. The Init overrides register the state machine, an AIComponent running
 * WuRenJiAI, the animation clips and an air-only circular physics body. Each UpdateSession turns a
 * stored aim rotation toward the target and copies it to the node. Skill, walk and death callbacks
 * clear the lock flag, stop skills or reset the node.
 */
using BelriLix;
using ConfigData;
using SimpleSys;
using SimpleECS;
using UnityEngine;

namespace CellWar
{
	public class WuRenJiSession : MonsterSession
    {
        /// <summary>
        /// Rotating node of the model; null when the model has no such child, so each use below
        /// checks it, and BodyTransForm can return null.
        /// </summary>
        private Transform m_body;
        /// <summary>
        /// Aim rotation kept apart from the node, so aiming still advances when m_body is missing;
        /// it starts as the spawn rotation copied in OnLoadEntityBegin and is rounded after every
        /// turn step.
        /// </summary>
        private Quaternion m_bodyRotation = Quaternion.identity;
        protected bool m_isStandUp = false;

        public WuRenJiSession():base(){ }

        public override Transform BodyTransForm
        {
            get { return m_body; }
        }

        protected override void OnLoadEntityBegin()
        {
            base.OnLoadEntityBegin();            
            m_bodyRotation = SessionData.Rotation;
            // Overrides the configured foot position with a fixed local offset;
            // ShowFormationBuffFx places the buff effect here when the buff uses its origin.
            SessionData.ConfigData.footPosition = new Vector3(0f, 1.4f, 0f);
        }

        protected override void OnLoadEntityCompleted()
        {
            base.OnLoadEntityCompleted();
            // Find returns null if the model lacks this node; like UpdateSession and the state
            // callbacks, the rounding below checks m_body for null.
            m_body = m_monsterGo.transform.Find("Dummy001/xuanzhuanguadian");
            if (m_body != null)
            {
                m_body.rotation = FloatTool.RoundRotation(m_body.rotation);
            }
        }

        protected override void InitState()
        {
            // Reuses an m_fsm that already exists instead of replacing it; every state has to be
            // added before Fsm.Start runs.
            if (m_fsm == null)
            {
                m_fsm = new FsmStateManager<MonsterSession>(this);
            }

            Fsm.Add<BirthState>();
            Fsm.Add<StandbyState>();
            Fsm.Add<Idletate>();
            Fsm.Add<WalkState>();
            Fsm.Add<AttackState>();
            Fsm.Add<BeHitState>();
            Fsm.Add<DeathState>();
            Fsm.Add<DestroyState>();

            Fsm.Start();       
        }

        protected override void InitAI()
        {
            base.InitAI();

            AIComponent ai = this.AddElement<AIComponent>();
            ai.MonsterData = this.SessionData;
            ai.Monster = this;
            // InputData is filled first because OutputData.SetData is handed that same InputData.
            ai.InputData.SetData(this, SessionData, Singleton<BattleData>.Instance, Singleton<MapData>.Instance);
            ai.OutputData.SetData(ai.InputData);
            ai.CurBehavior = new WuRenJiAI();
        }

        protected override void InitAnimator()
        {
            base.InitAnimator();
            AnimationComponent anim = this.AddElement<AnimationComponent>();
            anim.Init(this, m_monsterGo.transform, SessionData.Id, "ActionId");

            // Clip ids are Birth 0, Idle 1, Walk 2, Skill1 3 and Death 5; each end frame is read
            // from the config by layer path, so the config needs an entry for all five.
            anim.AddState("Base Layer.Birth", 0, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Birth"]);
            anim.AddState("Base Layer.Idle", 1, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Idle"]);
            anim.AddState("Base Layer.Walk", 2, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Walk"]);
            anim.AddState("Base Layer.Death", 5, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Death"]);
            anim.AddState("Base Layer.Skill1", 3, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Skill1"]);

            AnimatorSystem animSystem = Singleton<EntityManager>.Instance.GetSystem<AnimatorSystem>();
            anim.OnEnter = animSystem.OnAnimationEnter;
            anim.OnExit = animSystem.OnAnimationExit;
            anim.OnUpdate = animSystem.OnAnimationUpdate;
        }

        protected override void InitPhysics()
        {
            SetPhysics();
            // The 2D body lies on the ground plane: x and z of position and forward become the
            // vector's x and y, and height is dropped.
            m_phyBody.Init(new Vector2(SessionData.Position.x, SessionData.Position.z), new Vector2(SessionData.Forward.x, SessionData.Forward.z),
                SimplePhysics.CollisionSpaceType.AirOnly, SimplePhysics.CollisionShapeType.Circle, SessionData.PhyQuantity);
        }

        protected override void ShowFormationBuffFx()
        {           
            // Nothing is shown without an RSession or a positive formation buff id.
            if (SessionData.RSession != null)
            {
                if (_formationBuffID > 0)
                {
                    // The effect is first looked up by this monster's body size; when that finds
                    // nothing, the entry for body size 0.38 is tried instead.
                    BuffConfigData.BuffFxInfo buffFxInfo = Singleton<ConfigDataManager<BuffConfigData>>.Instance.GetBuffFxInfo(_formationBuffID, SessionData.ConfigData.BodySize);
                    if(buffFxInfo == null)
                    {
                        buffFxInfo = Singleton<ConfigDataManager<BuffConfigData>>.Instance.GetBuffFxInfo(_formationBuffID, 0.38f);
                    }

                    if (buffFxInfo != null)
                    {
                        RenderObject fxGo = Singleton<RenderSystem>.Instance.AddRender(buffFxInfo.bundleName, buffFxInfo.assetName);
                        _formationBuffFxID = fxGo.Id;
                        fxGo.GameParent = transform;

                        // Placed at the foot offset when useOrgin is set, otherwise at HeadPoint
                        // plus the entry's offset.
                        fxGo.Position = SessionData.ConfigData.footPosition;
                        if (!buffFxInfo.useOrgin)
                        {
                            fxGo.Position = new Vector3(0f, SessionData.ConfigData.HeadPoint + buffFxInfo.offset, 0f);
                        }
                        fxGo.Scale = new Vector3(buffFxInfo.scale, buffFxInfo.scale, buffFxInfo.scale);

                        // 场景特效始终显示
                        fxGo.RType = RenderType.AlwaysRender;
                        Singleton<FOWSignal>.Instance.AddVisibleFxSignal.Dispatch(SessionData.Camp, fxGo);
                    }
                }
            }           
        }

        protected override void SetSkillData(int skillId, InstanceData data)
        {
            base.SetSkillData(skillId, data);
            // Skill effects start from BodyPosition instead of whatever the base set.
            data.FxPosition = BodyPosition;
        }

        public override void UpdateSession(int frameIndex)
        {
            base.UpdateSession(frameIndex);

            // Aiming runs only while alive and past birth; once the target is out of attack range,
            // any running skill is stopped.
            if (SessionData.IsDeath == false)
            {
                if (SessionData.SessionState != SessionStateType.Birth)
                {    
                    float distance;
                    if(SessionData.IsInAttackDistance(SessionData.AttackTargetData, out distance))
                    { 

                        Vector3 targetDir = FloatTool.RoundVector3(SessionData.AttackTarget.BodyPosition - BodyPosition);

                        Vector3 forward = m_bodyRotation * Vector3.forward;
                        // The angle is measured from the rotation before this update's turn, so
                        // the lock lags one update. Example: a 20 degree gap is measured as 20 and
                        // closes to about 12, then 7.2, then 4.3; the update that measures 4.3
                        // sets IsLockedTarget.
                        float angle = FloatTool.Round(Vector3.Angle(forward, targetDir));
                        if (angle < 5f)
                        {
                            SessionData.IsLockedTarget = true;
                        }

                         // Each update covers 40 percent of the remaining turn, so the aim
                         // approaches the target without overshooting.
                         m_bodyRotation = FloatTool.RoundRotation(Quaternion.Slerp(m_bodyRotation, Quaternion.LookRotation(targetDir), 0.4f));
                         if (m_body != null)
                         {
                             m_body.rotation = m_bodyRotation;
                         }
                    }   
                    else
                    {
                        StopSkill();
                    }                    
                }
            }
        }

        public override void OnSkillEnter(InstanceData idata)
        {
            base.OnSkillEnter(idata);
            // Cleared when a skill starts, so the next lock needs the aim to come back within 5
            // degrees.
            SessionData.IsLockedTarget = false;
        }

        public override void OnSkillExit(InstanceData idata)
        {
            base.OnSkillExit(idata);

            // When the skill ends, only FxTrigger entries that are still running are exited; other
            // trigger types and finished triggers are left alone.
            for(int i=0; i< idata.Skill.FxRuningTriggers.Count; ++i)
            {
                ITrigger trigger = idata.Skill.FxRuningTriggers[i];
                if (trigger is FxTrigger)
                {
                    if (trigger.IsExecuteFinished == false)
                    {
                        trigger.Exit();
                    }
                }
            }
        }

        public override void OnSkillCdEnd(InstanceData idata)
        {
            base.OnSkillCdEnd(idata);
        }

        public override void OnIdleEnter(MonsterSession other)
        {
            base.OnIdleEnter(other);
        }

        public override void OnWalkEnter(MonsterSession other)
        {
            base.OnWalkEnter(other);

            // A walking monster drops its skill, and its node faces the movement direction;
            // m_bodyRotation is not reset, so later aiming resumes from the last aim rotation.
            StopSkill();

            if (m_body != null)
            {
                m_body.forward = SessionData.Forward;
            }
        }

        public override void OnDeathEnter(MonsterSession other)
        {
            // The skill is stopped and the node is set back to the session's rotation before the
            // base death handling runs.
            StopSkill();
            if (m_body != null)
            {
                m_body.rotation = SessionData.Rotation;
            }
            base.OnDeathEnter(other);
        }
    }
}
