/*
 * Runs a tower that turns a laser toward its attack target every frame and can stand up through an
 * active skill. On load, config LaunchPoint supplies two heights, one for sitting and one for
 * standing, and the effect point starts at the sitting one. OnStandUp marks the tower as standing,
 * which blocks RemoveHp, and starts a 0.7 second countdown in UpdateSession. When that ends,
 * StandUp stops the AI, plays Skill2, raises the effect point, makes the body Heavy and frees its
 * map slot. When Skill2 exits, OnSkillExit enables movement and the AI again and clears the
 * standing flag.
 */
using UnityEngine;
using BelriLix;
using System;
using System.Globalization;
using SimpleECS;
using SimplePhysics;

namespace CellWar
{
    public class HuWeiTaSession : JiDiTaSession
    {
        /// <summary>
        /// 模型旋转
        /// </summary>
        private Quaternion m_bodyRotation;

        /// <summary>
        /// 激光旋转点
        /// </summary>
        private Transform m_laserLightPoint;

        /// <summary>
        /// 是否站立
        /// </summary>
        protected bool m_isStandUp;

        /// <summary>
        /// 发射点
        /// </summary>
        private Vector3 m_laserLightShootPoint;

        /// <summary>
        /// 发射点
        /// </summary>
        private Vector3 m_sitShootPoint;

        /// <summary>
        /// 发射点
        /// </summary>
        private Vector3 m_standupShootPoint;

        /// <summary>
        /// Seconds between OnStandUp and StandUp, reduced by TimeLine.DeltaTime. It is private and
        /// is never reset after reaching zero, so the countdown runs once per session.
        /// </summary>
        private float m_delayStandUp = 0.7f;

        public HuWeiTaSession()
        {

        }

        protected override void OnLoadEntityBegin()
        {
            base.OnLoadEntityBegin();
            //2个发射点
            string[] shootPoint = SessionData.ConfigData.LaunchPoint.Split(',');
            // LaunchPoint needs at least two comma-separated numbers, or indexing throws. For
            // example, "1.2,3.5" gives a sitting point (0,1.2,0) and a standing point (0,3.5,0).
            // InvariantCulture makes '.' the decimal separator whatever the machine locale.
            m_sitShootPoint = new Vector3(0f, float.Parse(shootPoint[0], CultureInfo.InvariantCulture), 0f);
            m_standupShootPoint = new Vector3(0f, float.Parse(shootPoint[1], CultureInfo.InvariantCulture), 0f);
            // The tower starts seated, so skills fire from the lower point until StandUp swaps it.
            m_laserLightShootPoint = m_sitShootPoint;
            m_bodyRotation = SessionData.Rotation;
        }

        protected override void OnLoadEntityCompleted()
        {
            base.OnLoadEntityCompleted();
            // Rotating node for the laser. Find returns null if the path is absent, and each later
            // use checks for that.
            m_laserLightPoint = m_monsterGo.transform.Find("yuandian/Tower_shenti001/xuanzhuanguadian");
        }

        /// <summary>
        /// Does not call the base; it creates the FSM only if none exists yet, registers the states
        /// and then starts it.
        /// </summary>
        protected override void InitState()
        {
            if (m_fsm == null)
            {
                m_fsm = new FsmStateManager<MonsterSession>(this);
            }
            Fsm.Add<Idletate>();//空闲状态
            Fsm.Add<WalkState>();//行走状态
            Fsm.Add<AttackState>();//攻击状态
            Fsm.Add<BeHitState>();//被攻击状态
            Fsm.Add<DeathState>(); //死亡状态
            Fsm.Add<DestroyState>();//被销毁状态
            Fsm.Start();
        }

        protected override void InitAI()
        {
            // Replaces the base InitAI instead of calling it, so only one AIComponent is added,
            // running HuWeiTaAI. The tower starts unable to move until Skill2 exits.
            SessionData.IsNotMove = true;
            AIComponent aiComponent = AddElement<AIComponent>();
            aiComponent.MonsterData = SessionData;
            aiComponent.Monster = this;
            aiComponent.InputData.SetData(this, SessionData, Singleton<BattleData>.Instance, Singleton<MapData>.Instance);
            aiComponent.OutputData.SetData(aiComponent.InputData);
            aiComponent.CurBehavior = new HuWeiTaAI();
        }

        protected override void InitAnimator()
        {
            base.InitAnimator();
            AnimationComponent animCom = AddElement<AnimationComponent>();
            animCom.Init(this, m_monsterGo.transform, SessionData.Id, "ActionId");
            animCom.AddState("Base Layer.Idle", 1, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Idle"]);
            animCom.AddState("Base Layer.Walk", 2, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Walk"]);
            animCom.AddState("Base Layer.Death", 5, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Death"]);
            animCom.AddState("Base Layer.Skill1", 3, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Skill1"]);
            //主动技能
            animCom.AddState("Base Layer.Skill2", 4, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Skill2"]);

            AnimatorSystem animSys = Singleton<EntityManager>.Instance.GetSystem<AnimatorSystem>();
            animCom.OnEnter = animSys.OnAnimationEnter;
            animCom.OnExit = animSys.OnAnimationExit;
            animCom.OnUpdate = animSys.OnAnimationUpdate;
        }

        protected override void SetSkillData(int skillId, InstanceData data)
        {
            base.SetSkillData(skillId, data);
            // Effects spawn at the tower position plus the current effect point, so they come from
            // the higher point after StandUp.
            data.FxPosition = SessionData.Position + m_laserLightShootPoint;
        }

      
        public override void UpdateSession(int frameIndex)
        {
            base.UpdateSession(frameIndex);

            float distance = 0f;
            if (SessionData.IsInAttackDistance(SessionData.AttackTargetData, out distance))
            {
                Vector3 logicFxpos = SessionData.Position + m_laserLightShootPoint;
                // Aim vector from the effect point to the target body, with both sides rounded via
                // FloatTool at precision 4.
                Vector3 to = FloatTool.RoundVector3(SessionData.AttackTarget.BodyPosition - FloatTool.RoundVector3(logicFxpos, 4), 4);
                // Zeroing y on both vectors measures the angle in the horizontal plane only, so
                // height difference never blocks the lock.
                to.y = 0f;
                Vector3 m_bodyForward = m_bodyRotation * Vector3.forward;
                m_bodyForward.y = 0f;
                float angle = FloatTool.Round(Vector3.Angle(m_bodyForward, to), 4);
                // The lock check uses the rotation from before this frame's turn. OnSkillEnter
                // clears the flag again.
                if (angle < 5f)
                {
                    SessionData.IsLockedTarget = true;
                }
                // Each frame turns 40% of the way toward the target. For example, a 90° gap leaves
                // 54° after one update and about 32.4° after two.
                m_bodyRotation = FloatTool.RoundRotation(Quaternion.Slerp(m_bodyRotation, Quaternion.LookRotation(to, Vector3.up), 0.4f), 4);

                if (m_laserLightPoint != null)
                {
                    m_laserLightPoint.rotation = m_bodyRotation;
                }
            }

            // Counts down only after OnStandUp has set the flag, and stops once the delay reaches
            // zero.
            if (m_isStandUp && m_delayStandUp > 0f)
            {
                m_delayStandUp -= TimeLine.DeltaTime;
                if (m_delayStandUp <= 0f)
                {
                    // Clamped to zero so the condition above fails from now on and StandUp is not
                    // called again.
                    m_delayStandUp = 0f;
                    StandUp();
                }
            }
        }

        public override void RemoveHp(int hp, bool showHitState, MonsterSessionData lastKiller)
        {
            //站起来就没血量了
            if (!m_isStandUp)
            {
                // While standing, incoming damage is ignored entirely.
                base.RemoveHp(hp, showHitState, lastKiller);
            }
        }

        /// <summary>
        /// 被主动技能召唤的
        /// </summary>
        public void OnStandUp()
        {
            // Marks standing and sends the tower's transform position and type id on
            // TowerPosReSetSignal; StandUp itself waits for the countdown.
            m_isStandUp = true;
            //减去近地塔
            Singleton<MapSignal>.Instance.TowerPosReSetSignal.Dispatch(this.transform.position, SessionData.ConfigData.TypeId);
        }
        /// <summary>
        /// 释放主动技能站起来
        /// </summary>
        private void StandUp()
        {
            AIComponent aiComponent = GetElement<AIComponent>();
            // The AI is halted and any running skill is stopped before Skill2 starts, so the AI
            // cannot start another skill during it; OnSkillExit restarts the AI.
            aiComponent.IsStop = true;
            StopSkill();
            PlaySkill(SessionData.Skill2Data.SkillId);
            // Cosmetic effect only. It is blue if the local player's session counts this camp as a
            // friend, otherwise red, and it destroys itself after 2 seconds.
            if (Singleton<RenderSystem>.Instance.IsCanRender())
            {
                //中央塔在站起的后播放一个特效
                string fxName = "Tower_M_jihuo_red";
                if (Singleton<GameData>.Instance.SelfSession.IsFriend(SessionData.Camp))
                {
                    fxName = "Tower_M_jihuo_blue";
                }

                GameObject prefab = Singleton<BundleManager>.Instance.LoadAsset<GameObject>("prefab/monster", fxName);
                GameObject instance = GameObject.Instantiate(prefab, SessionData.Position, Quaternion.identity);

                AutoDestroyObject dess = instance.AddComponent<AutoDestroyObject>();
                dess.AutoDestroy = true;
                dess.LifeTime = 2f;
            }

            //把特效点换到顶点
            m_laserLightShootPoint = m_standupShootPoint;

            SetQuantity(PhysicQuantityType.Heavy);
            //把在地图的地位置清掉
            Singleton<MapData>.Instance.DelMapPoint(MapPositionId);
        }


        private void SetQuantity(PhysicQuantityType qunatiy)
        {
            this.PhyBody.Quantity = qunatiy;
        }

        public override void OnSkillEnter(InstanceData idata)
        {
            base.OnSkillEnter(idata);
            // Each new skill clears the lock, so aiming must reach the 5° window again.
            SessionData.IsLockedTarget = false;
        }

        /// <summary>
        /// Empty override, so the base skill-update logic does not run for this tower.
        /// </summary>
        public override void OnSkillUpdate(InstanceData idata)
        {
        }

        public override void OnSkillExit(InstanceData idata)
        {
            // Seated towers go back to idle after any skill; a standing tower stays in its current
            // state.
            if (!m_isStandUp)
            {
                idata.SelfSession.Fsm.ChangeState<Idletate>(idata.SelfSession);
            }
            // Ending Skill2 undoes StandUp's stop: the tower may move and the AI resumes, and
            // clearing the standing flag lets damage apply again.
            if (idata.SkillId == SessionData.Skill2Data.SkillId)
            {
                SessionData.IsNotMove = false;
                AIComponent aiComponent = GetElement<AIComponent>();
                aiComponent.IsStop = false;
                m_isStandUp = false; ;
            }
        }

        /// <summary>
        /// 空闲状态
        /// </summary>
        /// <param name="other"></param>
        public override void OnIdleEnter(MonsterSession other)
        {
            StopPhysicMove();
            // Plays clip 1 while the tower is still fixed in place, and clip 3 once movement has
            // been enabled.
            if(SessionData.IsNotMove)
            {
                PlayClip(1);
            }
            else
            {
                PlayClip(3);
            }
        }

        public override void OnWalkEnter(MonsterSession other)
        {
            base.OnWalkEnter(other);
            //保持一致的朝向
            if(m_laserLightPoint != null)
                m_laserLightPoint.forward = SessionData.Forward;
        }
    }
}
