/*
 * Drives a monster whose Idle state hosts a charge cycle: each time StateUp raises targetState,
 * the next activation clip plays and an antenna effect lights, and the third step switches the
 * state machine to ShaChongReadyState. OnIdleRuning steps a small chargeState machine (activation
 * enter, wait out the clip's end frames, idle enter, idle wait) while curState counts finished
 * steps. Skill exit parks both counters at Wait and removes the effects; the skill cooldown end
 * resets them and returns to Idle. The session also adds itself to the battle's MonsterAbsorbList
 * at start, creating the shared OverallSoulAbsorbSession if none exists, and removes that entry on
 * release.
 */
using ConfigData;
using System;
using UnityEngine;
using BelriLix;
using SimpleECS;
using TinySDK;

namespace CellWar
{
    public class ShaChongSession : MonsterSession
    {
        /// <summary>
        /// Sub-phase of the Idle state advanced by OnIdleRuning: an Enter value runs its setup once
        /// and moves to the matching Run value, which polls until it hands off to the other pair;
        /// None makes OnIdleRuning do nothing.
        /// </summary>
        private enum ChargeState
        {
            None,
            IdleEnter,
            IdleRun,

            ActiveEnter,
            ActiveRun,
        }

        /// <summary>
        /// Charge progress; the code compares and increments these by their int values 0 to 6, so
        /// declaration order matters, and Ready (4) caps activations started from idle.
        /// </summary>
        private enum CycleState
        {
            Zero,
            Fir,
            Sec,
            Thr,
            Ready,
            Atk,
            Wait
        }

        /// <summary>
        /// Action ids registered with the animation component in InitAnimator and passed to
        /// PlayClip to choose the clip for each charge step.
        /// </summary>
        private int m_idle1 = 70;
        private int m_idle2 = 71;
        private int m_idle3 = 72;
        private int m_idle4 = 73;
        private int m_idle5 = 74;

        private int m_activation1 =75;
        private int m_activation2 =76;
        private int m_activation3 =77;
        private int m_activation4 =78;

        private int m_death1 = 79;
        private int m_death2 = 80;
        private int m_death3 = 81;
        private int m_death4 = 82;

        /// <summary>
        /// curState counts finished activation steps and targetState is how far the charge may go;
        /// an activation starts only while curState is below targetState and below Ready.
        /// </summary>
        private CycleState targetState;
        private CycleState curState;

        /// <summary>
        /// InitState sets ActiveEnter, so the first idle tick plays the opening activation from
        /// Zero without waiting for StateUp.
        /// </summary>
        private ChargeState chargeState;

        private bool isActiving = false;

        private int m_skillId;
        Transform sandwormTran;

        /// <summary>
        /// Each antenna has an anchor found by child name in OnLoadEntityCompleted and the render
        /// id of its effect, which AntennaLightUp returns and AntennaLightDown skips while it is 0.
        /// </summary>
        Transform antennaLeftPoint;
        string leftPointName = "Dummy004";
        int antennaFeftFX;

        Transform antennaRightPoint;
        string rightPointName ="Dummy003";
        int antennaRightFX;

        Transform antennaMiddlePoint;
        string middlePointName = "Dummy002";
        int antennaMiddleFX;
        string attackPointName = "Bone005";
        Transform attackFxPoint=null;

        /// <summary>
        /// Clip lengths in frames, compared with the frames elapsed since
        /// SessionData.AnimationFrameIndex.
        /// </summary>
        float activeEndTime;
        float deathTime;
        protected override void InitState()
        {
            // Resets the charge counters to their starting values, then registers the states, then
            // sets up the battle-wide absorb bookkeeping.
            curState = CycleState.Zero;
            targetState = CycleState.Fir;
            chargeState = ChargeState.ActiveEnter;
            isActiving = false;
            // 状态机
            if (m_fsm == null)
            {
                m_fsm = new FsmStateManager<MonsterSession>(this);
            }
            // Every state this session switches to, including ShaChongReadyState used by
            // ActivationEnter and DestroyState used by OnDeathRuning, is added before Start.
            Fsm.Add<BirthState>();
            Fsm.Add<Idletate>();
            Fsm.Add<AttackState>();
            Fsm.Add<BeHitState>();
            Fsm.Add<DeathState>();
            Fsm.Add<DestroyState>();
            Fsm.Add<ShaChongReadyState>();
            Fsm.Start();
            // The first such monster in a battle creates the shared OverallSoulAbsorbSession from
            // the config of CenterAssetId, with a new monster id, at (0, MapY, 0); later ones
            // reuse it.
            if (Singleton<BattleData>.Instance.OverallSoulAbsorbMonster == null)
            {
                MonsterSessionData ss = new MonsterSessionData(Singleton<ConfigDataManager<ConfigData.MonsterConfigData>>.Instance.GetConfigData(Singleton<BattleData>.Instance.CenterAssetId));
                ss.Id = Singleton<BattleData>.Instance.GetMonsterNewId();
                OverallSoulAbsorbSession om = EntitySessionFactory.CreateSession<OverallSoulAbsorbSession>(ss, "OverallSoulAbsorb_" + ss.Id.ToString(), "MonsterRoot", new Vector3(0, Singleton<BattleData>.Instance.MapY, 0), Vector3.zero);
                Singleton<BattleData>.Instance.OverallSoulAbsorbMonster = om;
            }
            // Each session adds one absorb entry with zeroed count and time; OnSkillCdEnd zeroes
            // it again and Release removes it, both matching by Equals on this session.
            MonsterAbsorbData ma = new MonsterAbsorbData();
            ma.monster = this;
            ma.curCount = 0;
            ma.curTime = 0;
            Singleton<BattleData>.Instance.MonsterAbsorbList.Add(ma);
        }

        protected override void InitAI()
        {
            base.InitAI();
            // AI
            var ai = AddElement<AIComponent>();
            // InputData is filled before OutputData because OutputData is set from InputData.
            ai.MonsterData = SessionData;
            ai.Monster = this;
            ai.InputData.SetData(this, SessionData, Singleton<BattleData>.Instance, Singleton<MapData>.Instance);
            ai.OutputData.SetData(ai.InputData);
            ai.CurBehavior = new ShaChongAI();

        }

        protected override void OnLoadEntityBegin()
        {
            base.OnLoadEntityBegin();
        }

        protected override void OnLoadEntityCompleted()
        {
            base.OnLoadEntityCompleted();
            // Takes the first configured skill id, so the config needs at least one SkillId entry.
            m_skillId = SessionData.ConfigData.SkillId[0];
            // Transform.Find with a path returns null if the hierarchy differs; the skill hooks
            // check sandwormTran for null before rotating it.
            sandwormTran = m_monsterGo.transform.Find("Dummy001/xuanzhuanguadian");
            // A missing antenna anchor leaves its field null, and AntennaLightUp then returns 0
            // instead of creating an effect.
            antennaLeftPoint = TransformTool.FindTran(m_monsterGo.transform, leftPointName);//左天线
            antennaRightPoint = TransformTool.FindTran(m_monsterGo.transform, rightPointName);//右天线
            antennaMiddlePoint = TransformTool.FindTran(m_monsterGo.transform, middlePointName);//中间夹具的红点
            attackFxPoint = TransformTool.FindTran(m_monsterGo.transform, attackPointName);
        }

        protected override void InitAnimator()
        {
            base.InitAnimator();

            // 添加动画
            var anim = AddElement<AnimationComponent>();
            anim.Init(this, m_monsterGo.transform, SessionData.Id, "ActionId");
            // Each clip is registered with its action id and the end frame stored in the config
            // under the same Base Layer name; Birth and Skill1 use literal ids.
            anim.AddState("Base Layer.Birth", 0, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Birth"]);//出生
            anim.AddState("Base Layer.Skill1", 3, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Skill1"]);//攻击
            anim.AddState("Base Layer.Idle1", m_idle1, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Idle1"]);
            anim.AddState("Base Layer.Idle2", m_idle2, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Idle2"]);
            anim.AddState("Base Layer.Idle3", m_idle3, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Idle3"]);
            anim.AddState("Base Layer.Idle4", m_idle4, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Idle4"]);
            anim.AddState("Base Layer.Idle5", m_idle5, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Idle5"]);
            anim.AddState("Base Layer.Activation1", m_activation1, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Activation1"]);//启动
            anim.AddState("Base Layer.Activation2", m_activation2, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Activation2"]);//启动
            anim.AddState("Base Layer.Activation3", m_activation3, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Activation3"]);//启动
            anim.AddState("Base Layer.Activation4", m_activation4, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Activation4"]);//启动   
            anim.AddState("Base Layer.Death1", m_death1, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Death1"]);//死亡
            anim.AddState("Base Layer.Death2", m_death2, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Death2"]);//死亡
            anim.AddState("Base Layer.Death3", m_death3, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Death3"]);//死亡
            anim.AddState("Base Layer.Death4", m_death4, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Death4"]);//死亡

            // The component reports clip enter, exit and update through the AnimatorSystem
            // callbacks.
            var animatorSystem = Singleton<SimpleECS.EntityManager>.Instance.GetSystem<AnimatorSystem>();
            anim.OnEnter = animatorSystem.OnAnimationEnter;
            anim.OnExit = animatorSystem.OnAnimationExit;
            anim.OnUpdate = animatorSystem.OnAnimationUpdate;
        }

        protected override void SetSkillData(int skillId, InstanceData data)
        {
            base.SetSkillData(skillId, data);
        }
        public override void OnIdleEnter(MonsterSession other)
        {
            base.OnIdleEnter(other);
        }
        /// <summary>
        /// Runs one chargeState step per tick. Trace from InitState: ActiveEnter plays Activation4
        /// and moves curState from Zero to Fir, ActiveRun waits the clip out and sets IdleEnter,
        /// IdleEnter plays Idle1, and IdleRun then waits for StateUp to lift targetState above Fir.
        /// </summary>
        public override void OnIdleRuning(MonsterSession other)
        {
            base.OnIdleRuning(other);
            switch (chargeState)
            {
                case ChargeState.IdleEnter:
                    IdleEnter();
                    chargeState = ChargeState.IdleRun;
                    break;
                case ChargeState.IdleRun:
                    IdleRuning();
                    break;
                case ChargeState.ActiveEnter:
                    ActivationEnter();
                    chargeState = ChargeState.ActiveRun;
                    break;
                case ChargeState.ActiveRun:
                    ActivationRuning();
                    break;
            }
        }
        /// <summary>
        /// Plays the idle clip for the step just reached; Ready plays nothing here, per the inline
        /// note, and Zero, Atk and Wait also play nothing, yet the frame stamp is refreshed in
        /// every case.
        /// </summary>
        public void IdleEnter()
        {
            switch (curState)
            {
                case CycleState.Fir:
                    PlayClip(m_idle1);
                    break;
                case CycleState.Sec:
                    PlayClip(m_idle2);
                    break;
                case CycleState.Thr:
                    PlayClip(m_idle3);
                    break;
                case CycleState.Ready:
                    //不通知动画，使用的游戏体进行动画播放
                    break;
            }
            SessionData.AnimationFrameIndex = Singleton<BattleData>.Instance.FrameCount;
        }

        public void IdleRuning()
        {
            // Example: curState Sec (2) with targetState Thr (3) starts the Thr activation; once
            // curState reaches Ready (4), or both sit at Wait after the skill, no activation
            // begins here.
            if ((int)curState < (int)targetState && (int)curState < 4)
            {
                chargeState = ChargeState.ActiveEnter;
            }
        }

        /// <summary>
        /// Plays the clip for the current step, records its length and lights that step's antenna;
        /// Zero lights none. From Thr it also switches to ShaChongReadyState, and curState becomes
        /// Ready only after that ChangeState call returns.
        /// </summary>
        public void ActivationEnter()
        {
            switch (curState)
            {
                case CycleState.Zero:
                    PlayClip(m_activation4);
                    activeEndTime = SessionData.ConfigData.AnimationsEndFrames["Base Layer.Activation4"];
                    break;
                case CycleState.Fir:
                    PlayClip(m_activation1);
                    activeEndTime = SessionData.ConfigData.AnimationsEndFrames["Base Layer.Activation1"];
                    antennaFeftFX = AntennaLightUp(antennaLeftPoint);
                    break;
                case CycleState.Sec:
                    PlayClip(m_activation2);
                    activeEndTime = SessionData.ConfigData.AnimationsEndFrames["Base Layer.Activation2"];
                    antennaRightFX = AntennaLightUp(antennaRightPoint);
                    break;
                case CycleState.Thr:
                    PlayClip(m_activation3);
                    activeEndTime = SessionData.ConfigData.AnimationsEndFrames["Base Layer.Activation3"];
                    antennaMiddleFX = AntennaLightUp(antennaMiddlePoint);
                    Fsm.ChangeState<ShaChongReadyState>(this);
                    break;
            }
            SessionData.AnimationFrameIndex = Singleton<BattleData>.Instance.FrameCount;
            // Zero goes to Fir, Fir to Sec and so on, through the enum's declaration order.
            curState = (CycleState)((int)curState + 1);
        }
        /// <summary>
        /// Example: a stamp at frame 100 and an end of 30 frames switch back to IdleEnter from
        /// frame 130 on.
        /// </summary>
        public void ActivationRuning()
        {
            if (Singleton<BattleData>.Instance.FrameCount - SessionData.AnimationFrameIndex >= activeEndTime)
            {
                chargeState = ChargeState.IdleEnter;
            }
        }
        //ATK ready
        public void AtkReady()
        {
            // Called from ShaChongReadyState.OnEnter; the fourth idle clip serves as the ready
            // pose.
            PlayClip(m_idle4);
        }
       
        /// <summary>
        /// Raises the charge limit one step per call with no upper bound; IdleRuning acts on it
        /// only while curState is below Ready.
        /// </summary>
        public void StateUp()
        {
            targetState = (CycleState)((int)targetState + 1);
        }

        /// <summary>
        /// Spawns the antenna effect under the given anchor and dispatches it on the FOWSignal
        /// visible-effect signal for this camp; returns its render id, or 0 for a null anchor.
        /// </summary>
        private int AntennaLightUp(Transform tran)
        {
            if(tran!=null)
            {
                RenderObject render = Singleton<RenderSystem>.Instance.AddRender("prefab/monster","FX_Race01_M07_touding1");
                render.GameParent = tran;
                Singleton<FOWSignal>.Instance.AddVisibleFxSignal.Dispatch(SessionData.Camp, render);
                return render.Id;
            }
            return 0;
        }
        /// <summary>
        /// Removes each stored antenna effect and dispatches its id on the FOWSignal removal
        /// signal; a 0 id marks a slot with no effect and is skipped.
        /// </summary>
        private void AntennaLightDown()
        {
            if (antennaFeftFX != 0)
            {
                Singleton<RenderSystem>.Instance.RemoveRender(antennaFeftFX);
                Singleton<FOWSignal>.Instance.RemoveVisibleFxIdSignal.Dispatch(antennaFeftFX);
            }

            if (antennaRightFX != 0)
            {
                Singleton<RenderSystem>.Instance.RemoveRender(antennaRightFX);
                Singleton<FOWSignal>.Instance.RemoveVisibleFxIdSignal.Dispatch(antennaRightFX);
            }
            if (antennaMiddleFX != 0)
            {
                Singleton<RenderSystem>.Instance.RemoveRender(antennaMiddleFX);
                Singleton<FOWSignal>.Instance.RemoveVisibleFxIdSignal.Dispatch(antennaMiddleFX);
            }
        }
        public override void UpdateSession(int frameIndex)
        {
            base.UpdateSession(frameIndex);
        }

        public override void PlaySkill(int skillId)
        {
            base.PlaySkill(skillId);


           
        }

        /// <summary>
        /// 技能进入
        /// </summary>
        /// <param name="idata"></param>
        public override void OnSkillEnter(InstanceData idata)
        {
            // Records the running skill when a SkillComponent exists, then turns sandwormTran
            // toward a living target.
            var skill = GetElement<SkillComponent>();
            if (skill != null)
            {
                skill.CurrentSkill = idata.Skill;
            }
            if (idata.TargetSessionData != null && !idata.TargetSessionData.IsDeath)
            {
                if (sandwormTran != null)
                    sandwormTran.rotation = Quaternion.LookRotation(idata.TargetPosition - SessionData.Position);
            }
        }
        public override void OnSkillUpdate(InstanceData idata)
        {
            // Keeps sandwormTran facing the target on each skill update while the target is alive.
            if (idata.TargetSessionData != null && !idata.TargetSessionData.IsDeath)
            {
                if (sandwormTran != null)
                    sandwormTran.rotation = Quaternion.LookRotation(idata.TargetPosition - SessionData.Position);
            }
        }

        /// <summary>
        /// 技能退出
        /// </summary>
        /// <param name="idata"></param>
        public override void OnSkillExit(InstanceData idata)
        {
            // Wait (6) is above Ready, so IdleRuning starts no activation until OnSkillCdEnd
            // resets the counters.
            curState = targetState = CycleState.Wait;
            AntennaLightDown();
        }

        /// <summary>
        /// Restarts the charge cycle from the start: counters as in InitState, this monster's
        /// absorb entry zeroed, AI dependencies reset, then back to Idle, whose first tick plays
        /// the Zero activation again.
        /// </summary>
        public override void OnSkillCdEnd(InstanceData idata)
        {
            base.OnSkillCdEnd(idata);
            curState = CycleState.Zero;
            targetState = CycleState.Fir;
            chargeState = ChargeState.ActiveEnter;
            var absorbMonsterData = Singleton<BattleData>.Instance.MonsterAbsorbList.Find(a => a.monster.Equals(this));
            if (absorbMonsterData == null)
            {
                Debug.Log("Error MonsterAbsorbData : " + SessionData.Id);
            }
            absorbMonsterData.curCount = 0;
            absorbMonsterData.curTime = 0;
            SessionData.ResetAIDependance();
            Fsm.ChangeState<Idletate>(this);
        }

        public override void OnDeathEnter(MonsterSession other)
        {
            base.OnDeathEnter(other);
            // Picks the death clip for the charge step reached, with Ready and Atk sharing Death4;
            // for Zero and Wait no clip plays and deathTime keeps its previous value, 0 if never
            // set.
            switch (curState)
            {
                case CycleState.Fir:
                    PlayClip(m_death1);
                    deathTime = SessionData.ConfigData.AnimationsEndFrames["Base Layer.Death1"];
                    break;
                case CycleState.Sec:
                    PlayClip(m_death2);
                    deathTime = SessionData.ConfigData.AnimationsEndFrames["Base Layer.Death2"];
                    break;
                case CycleState.Thr:
                    PlayClip(m_death3);
                    deathTime = SessionData.ConfigData.AnimationsEndFrames["Base Layer.Death3"];
                    break;
                case CycleState.Ready:
                case CycleState.Atk:
                    PlayClip(m_death4);
                    deathTime = SessionData.ConfigData.AnimationsEndFrames["Base Layer.Death4"];
                    break;
            }
        }

        public override void OnDeathRuning(MonsterSession other)
        {
            // Example: deathTime 40 and m_animatorTransFrame 5 move to DestroyState once 45 frames
            // have passed since AnimationFrameIndex.
            if (Singleton<BattleData>.Instance.FrameCount - SessionData.AnimationFrameIndex >= deathTime+ m_animatorTransFrame)
            {
                Fsm.ChangeState<DestroyState>(this, other);
            }
        }

        protected override void Release()
        {
            base.Release();
            AntennaLightDown();
            // Removes the effects, then only the first absorb entry owned by this session;
            // breaking right after RemoveAt stops the loop from reading the shifted list.
            for (int i = 0; i < Singleton<BattleData>.Instance.MonsterAbsorbList.Count; i++)
            {
                int atIndex = i;

                if (Singleton<BattleData>.Instance.MonsterAbsorbList[i].monster.Equals(this))
                {
                    Singleton<BattleData>.Instance.MonsterAbsorbList.RemoveAt(atIndex);
                    break;
                }
            }
        }



    }
}
