/*
 * A shielded monster session. While a shield buff is active, incoming damage goes to the shield's
 * own hit points, cut by range-specific reduction triggers, and a guard effect plays instead of
 * the monster being hurt. When the shield buff ends, OnBuffExit moves the state machine into
 * DestroyShieldState. Its enter and running handlers play the Skill2 clip, swap the shield
 * renderer for the body renderer, and return to idle once the clip's frame count plus the
 * transition frames have passed. The body and shield renderers cached in InitMaterial are shared
 * by these handlers to decide which parts get fight materials.
 */
namespace CellWar
{
    using BelriLix;
    using ConfigData;
    using SimpleECS;
    using System;
    using UnityEngine;
    using UnityEngine.SceneManagement;

    public class BangQiuJingGuanSession : MonsterSession
    {
        /// <summary>
        /// Frame length of the Skill2 clip, cached in OnLoadEntityBegin; it sets how long the
        /// shield-break state lasts.
        /// </summary>
        private int m_destroyShieldAnimationFrameCount;
        /// <summary>
        /// Renderer of the "&lt;FightPrefab&gt;_1" child. It is taken out of FightRender when the
        /// shield breaks.
        /// </summary>
        private Renderer m_shieldRender;
        /// <summary>
        /// Renderer of the "&lt;FightPrefab&gt;_0" child. It is kept out of FightRender while the
        /// shield holds and added back when the shield breaks or a ChangeSpeed buff starts.
        /// </summary>
        private Renderer m_bodyRender;

        protected override void DestorySelf()
        {
            base.DestorySelf();
        }

        /// <summary>
        /// Returns true when a shield buff took the hit, which tells RemoveHp to skip normal
        /// damage. The attacker's skill range type picks either the long-range or the short-range
        /// reduction trigger; a null attacker or a missing trigger leaves the damage unchanged.
        /// </summary>
        private bool RemoveShieldHp(int hp, MonsterSessionData lastKiller)
        {
            BuffInstance shieldBuff = this.GetShieldBuff();
            if (shieldBuff != null)
            {
                int num = hp;
                if (lastKiller != null)
                {
                    if (lastKiller.ConfigData.SkillRangeTypeEnum == MonsterSkillRangeType.LongRange)
                    {
                        BuffLRDemageReduceTrigger trigger = shieldBuff.GetTrigger<BuffLRDemageReduceTrigger>();
                        if (trigger != null)
                        {
                            // The cast truncates toward zero. For example, hp 15 with
                            // ReducePercent 0.5 gives (int)7.5 = 7 shield damage.
                            num = (int) (hp * (1f - trigger.ReducePercent));
                        }
                    }
                    else if (lastKiller.ConfigData.SkillRangeTypeEnum == MonsterSkillRangeType.ShortRange)
                    {
                        BuffSRDemageReduceTrigger trigger2 = shieldBuff.GetTrigger<BuffSRDemageReduceTrigger>();
                        if (trigger2 != null)
                        {
                            num = (int) (hp * (1f - trigger2.ReducePercent));
                        }
                    }
                }
                // Assumes the shield buff always carries a BuffShieldTrigger; it is read without a
                // null check.
                BuffShieldTrigger trigger3 = shieldBuff.GetTrigger<BuffShieldTrigger>();
                trigger3.RemoveHp(num);
                // Hit UI receives the remaining shield fraction, e.g. CurHp 30 of InitHp 120 gives
                // 0.25.
                this.SetBehitUI(((float) trigger3.CurHp) / ((float) trigger3.InitHp));
                this.SetBehitExterior();
                ExteriorComponent element = this.GetElement<ExteriorComponent>();
                // Drops the body renderer from the hit flash while other renderers remain and no
                // ChangeSpeed buff is active; a ChangeSpeed buff needs the body kept in.
                if (((element != null) && (element.FightRender.Count > 1)) && !base.HasBuffAttribute(BuffAttributeType.ChangeSpeed))
                {
                    element.FightRender.Remove(this.m_bodyRender);
                }
                // The guard effect is spawned only when rendering is enabled. Damage is applied
                // either way.
                if (BelriLix.Singleton<RenderSystem>.Instance.IsCanRender())
                {
                    string key;
                    if (base.SessionData.IsFriend(BelriLix.Singleton<GameData>.Instance.SelfSession.Camp))
                    {
                        key = "FX_Race04_M03_gedang1";
                    }
                    else
                    {
                        key = "FX_Race04_M03_gedang1";
                    }
                    // Creates a pool of 10 for this effect the first time it is needed; later hits
                    // reuse it.
                    if (!BelriLix.PoolManager.Has(key))
                    {
                        BelriLix.PoolManager.CreatePool("prefab/monster", key, 10);
                    }
                    GameObject guardFx = BelriLix.PoolManager.TakeOut(key, base.SessionData.Position, base.SessionData.Rotation);
                    guardFx.transform.SetParent(base.transform);
                    AutoDestroyObject component = guardFx.GetComponent<AutoDestroyObject>();
                    // Pooled objects keep the component they were given, so the 2-second lifetime
                    // is set only when the component is first added.
                    if (component == null)
                    {
                        component = guardFx.AddComponent<AutoDestroyObject>();
                        component.LifeTime = 2f;
                    }
                }
                // Each shield hit clears the warning target.
                base.SessionData.WarningTargetData = null;
                return true;
            }
            return false;
        }

        /// <summary>
        /// A present shield absorbs the whole hit, with no overflow to the monster's own hit
        /// points. Without a shield, damage taken during the shield-break state is applied with the
        /// hit state display turned off.
        /// </summary>
        public override void RemoveHp(int hp, bool showHitState, MonsterSessionData lastKiller)
        {
            if (!this.RemoveShieldHp(hp, lastKiller))
            {
                if (base.SessionData.SessionState == SessionStateType.DestroyShield)
                {
                    base.RemoveHp(hp, false, lastKiller);
                }
                else
                {
                    base.RemoveHp(hp, true, lastKiller);
                }
            }
        }

        /// <summary>
        /// Returns early when the animator already uses a controller with this name, which avoids
        /// reloading the asset on every call.
        /// </summary>
        private void OverridAnimatorClip(string animatorName)
        {
            AnimationComponent element = this.GetElement<AnimationComponent>();
            if (element != null)
            {
                if (element.EntityAnimator.runtimeAnimatorController.name == animatorName)
                {
                    return;
                }
                AnimatorOverrideController overrideController = BelriLix.Singleton<BundleManager>.Instance.LoadAsset<AnimatorOverrideController>("prefab/monster", animatorName);
                element.OverridClip(overrideController);
            }
        }

        /// <summary>
        /// Entered through OnBuffExit when the shield buff ends. Switches the current skill to
        /// Skill2, plays action 4 (the Skill2 state registered in InitAnimator) and records the
        /// start frame that OnDestroyShieldRuning counts from.
        /// </summary>
        public void OnDestroyShieldEnter(MonsterSession other)
        {
            base.SessionData.SessionState = SessionStateType.DestroyShield;
            this.StopSkill();
            base.SessionData.CurSkillData = base.SessionData.Skill2Data;
            this.OverridAnimatorClip(base.SessionData.ConfigData.OverridAnimatorName);
            this.PlayClip(4, 1f);
            base.SessionData.AnimationFrameIndex = Singleton<BattleData>.Instance.FrameCount;
            ExteriorComponent element = this.GetElement<ExteriorComponent>();
            if (element != null)
            {
                // From here on the body, not the shield, receives fight materials.
                element.FightRender.Remove(this.m_shieldRender);
                element.FightRender.Add(this.m_bodyRender);
            }
        }

        public void OnDestroyShieldExit(MonsterSession other)
        {
        }

        /// <summary>
        /// Forces animation speed back to 1 each frame, so the break animation ignores speed
        /// changes. Goes to idle once the elapsed frames reach the clip length plus the transition
        /// frames: start 100, clip 30, transition 5 means idle at frame 135.
        /// </summary>
        public void OnDestroyShieldRuning(MonsterSession other)
        {
            AnimationComponent element = this.GetElement<AnimationComponent>();
            if (element != null)
            {
                element.Speed = 1f;
            }
            if ((Singleton<BattleData>.Instance.FrameCount - base.SessionData.AnimationFrameIndex) >= (this.m_destroyShieldAnimationFrameCount + this.m_animatorTransFrame))
            {
                base.Fsm.ChangeState<Idletate>(this, other);
            }
        }

        /// <summary>
        /// Skills with an id below SkillIdArea return the session to idle when they end. During the
        /// shield break this is skipped, and OnDestroyShieldRuning makes the idle transition
        /// instead.
        /// </summary>
        public override void OnSkillExit(InstanceData idata)
        {
            if ((idata.SkillId < BelriLix.Singleton<BattleData>.Instance.SkillIdArea) && (base.SessionData.SessionState != SessionStateType.DestroyShield))
            {
                idata.SelfSession.Fsm.ChangeState<Idletate>(idata.SelfSession, null);
            }
        }

        public override void OnBuffEnter(InstanceData data)
        {
            base.OnBuffEnter(data);
            // Adds the body renderer first, if it is missing, so the speed-change material covers
            // the body even while the shield is up.
            if (data.Buff.AttributeType == BuffAttributeType.ChangeSpeed)
            {
                ExteriorComponent element = this.GetElement<ExteriorComponent>();
                if (element != null)
                {
                    if (!element.FightRender.Contains(this.m_bodyRender))
                    {
                        element.FightRender.Add(this.m_bodyRender);
                    }
                    ExteriorSystem.AddFightRenderMaterial(element, element.ChangeSpeedMaterial);
                }
            }
        }

        public override void OnBuffExit(InstanceData data)
        {
            base.OnBuffExit(data);
            // A shield buff ending for any reason starts the shield-break state.
            if (data.Buff.AttributeType == BuffAttributeType.Shield)
            {
                base.Fsm.ChangeState<DestroyShieldState>(data.SelfSession, null);
            }
        }
        /// <summary>
        /// DestroyShieldState must be registered here before OnBuffExit can change to it.
        /// </summary>
        protected override void InitState()
        {
            base.InitState();
            base.Fsm.Add<DestroyShieldState>();
        }

        /// <summary>
        /// OutputData.SetData has to follow InputData.SetData because it copies monsterData from
        /// the input.
        /// </summary>
        protected override void InitAI()
        {
            base.InitAI();
            AIComponent element = this.AddElement<AIComponent>();
            element.MonsterData = base.SessionData;
            element.Monster = this;
            element.InputData.SetData(this, base.SessionData, BelriLix.Singleton<BattleData>.Instance, BelriLix.Singleton<MapData>.Instance);
            element.OutputData.SetData(element.InputData);
            element.CurBehavior = new PangQiJingGuanAI();
        }

        protected override void InitAnimator()
        {
            base.InitAnimator();
            // The numbers passed to AddState are the action ids used by PlayClip: Birth 0, Idle 1,
            // Walk 2, Skill1 3, Skill2 4, Death 5. Each state's end frame comes from the config
            // and must exist for every name listed.
            AnimationComponent animator = this.AddElement<AnimationComponent>();
            animator.Init(this, base.m_monsterGo.transform, base.SessionData.Id, "ActionId");
            animator.AddState("Base Layer.Birth", 0, base.SessionData.ConfigData.AnimationsEndFrames["Base Layer.Birth"]);
            animator.AddState("Base Layer.Idle", 1, base.SessionData.ConfigData.AnimationsEndFrames["Base Layer.Idle"]);
            animator.AddState("Base Layer.Walk", 2, base.SessionData.ConfigData.AnimationsEndFrames["Base Layer.Walk"]);
            animator.AddState("Base Layer.Death", 5, base.SessionData.ConfigData.AnimationsEndFrames["Base Layer.Death"]);
            animator.AddState("Base Layer.Skill1", 3, base.SessionData.ConfigData.AnimationsEndFrames["Base Layer.Skill1"]);
            animator.AddState("Base Layer.Skill2", 4, base.SessionData.ConfigData.AnimationsEndFrames["Base Layer.Skill2"]);
            AnimatorSystem system = BelriLix.Singleton<EntityManager>.Instance.GetSystem<AnimatorSystem>();
            animator.OnEnter = new Action<AnimationComponent, AnimatorStateInfo>(system.OnAnimationEnter);
            animator.OnExit = new Action<AnimationComponent, AnimatorStateInfo>(system.OnAnimationExit);
            animator.OnUpdate = new Action<AnimationComponent, AnimatorStateInfo>(system.OnAnimationUpdate);
            KeeperMonsterAnimEvent event2 = base.m_monsterGo.AddComponent<KeeperMonsterAnimEvent>();
            event2.Initialize(this);
        }

        protected override void InitMaterial()
        {
            base.InitMaterial();
            // Children named "<FightPrefab>_0" and "<FightPrefab>_1" are taken as the body and
            // shield; whichever is missing leaves its field unset.
            Transform transform = base.m_monsterGo.transform.Find(base.SessionData.ConfigData.FightPrefab + "_0");
            Transform transform2 = base.m_monsterGo.transform.Find(base.SessionData.ConfigData.FightPrefab + "_1");
            if (transform != null)
            {
                this.m_bodyRender = transform.GetComponent<Renderer>();
            }
            if (transform2 != null)
            {
                this.m_shieldRender = transform2.GetComponent<Renderer>();
            }
            ExteriorComponent element = this.GetElement<ExteriorComponent>();
            // The body starts outside FightRender, so only the shield side receives hit materials
            // while the shield holds.
            element.FightRender.Remove(this.m_bodyRender);
            Transform transform3 = base.m_monsterGo.transform.Find("Dummy001");
            if (transform3 != null)
            {
                Renderer[] componentsInChildren = transform3.GetComponentsInChildren<Renderer>();
                // Renderers under "Dummy001" get the body's materials, so they match the body's
                // look.
                foreach (Renderer renderer in componentsInChildren)
                {
                    renderer.materials = this.m_bodyRender.materials;
                }
            }
        }

        protected override void OnLoadEntityBegin()
        {
            base.OnLoadEntityBegin();
            // Reads the Skill2 end frame before loading continues, so the shield-break timing is
            // known before the state can run.
            this.m_destroyShieldAnimationFrameCount = base.SessionData.ConfigData.AnimationsEndFrames["Base Layer.Skill2"];
        }

        /// <summary>
        /// Loads and instantiates the prefab, sets it at zero local position and rotation under
        /// this session, and only then calls InitMaterial, which needs m_monsterGo to find the
        /// child renderers.
        /// </summary>
        protected override void LoadGameObjectAsync()
        {
            GameObject original = BelriLix.Singleton<BundleManager>.Instance.LoadAsset<GameObject>("prefab/monster", base.SessionData.ConfigData.FightPrefab);
            base.m_monsterGo = UnityEngine.Object.Instantiate(original);
            if (base.m_monsterGo != null)
            {
                base.m_monsterGo.transform.SetParent(base.transform, false);
                base.m_monsterGo.transform.localPosition = Vector3.zero;
                base.m_monsterGo.transform.localRotation = Quaternion.identity;
            }
            this.InitMaterial();
        }
    }
}
