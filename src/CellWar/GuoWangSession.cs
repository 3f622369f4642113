/*
 * Runs the boss unit, which has a state machine, the GuoWangAI behaviour, skill animations and a
 * name label. On load it enables skill combos and registers as the blue or red boss depending on
 * whether its camp is friendly to the local player. It then lowers its HP according to the health
 * fraction stored in KingInheritDic for its owning player. Skills go through a small cycle:
 * PlaySkill queues one skill at a time, OnSkillEnter remembers the target, and OnSkillCdEnd picks
 * the next skill and releases the guard. Its death ends the game.
 */
namespace CellWar
{
    using BelriLix;
    using SimpleECS;
    using UnityEngine;
    using UnityEngine.UI;

    public class GuoWangSession : MonsterSession
    {
        public GuoWangSession()
        {
        }

        /// <summary>
        /// Set when PlaySkill queues a skill and cleared only in OnSkillCdEnd. Requests in between
        /// are dropped.
        /// </summary>
        private bool m_isPlaySkill = false;
        /// <summary>
        /// Target recorded when a skill starts. OnSkillCdEnd compares it with the current target to
        /// decide whether to continue the skill sequence.
        /// </summary>
        private MonsterSessionData m_lastAttackMonster;
        private InheritData inheritData;

        protected override void OnLoadEntityBegin()
        {
            base.OnLoadEntityBegin();
            SessionData.IsSkillCombo = true;
            // The local player's session decides the colour. A friendly camp is the blue boss, and
            // the other side is red.
            if (GameData.Instance.SelfSession.IsFriend(SessionData.Camp))
            {
                BattleData.Instance.BlueBossMonster = this;
            }
            else
            {
                BattleData.Instance.RedBossMonster = this;
            }

            // The entry is keyed by the owning player's id and is added by
            // GuoWangTaSession.KingWarStage before it creates this session.
            inheritData = BattleData.Instance.KingInheritDic[SessionData.PlayerSession.Id];
            if (inheritData.hpFillAmount > 0)
            {
                // hpFillAmount is the fraction of HP to keep. For example, Hp 1000 with 0.4
                // removes (int)(1000 × 0.6) = 600, leaving 400. A fill of 0 skips the removal, so
                // the boss starts at full HP.
                var hp = (int)(SessionData.ConfigData.Hp * (1 - inheritData.hpFillAmount));
                RemoveHp(hp, false, SessionData);
            }
        }

        protected override void LoadGameObjectAsync()
        {
            base.LoadGameObjectAsync();
            // Red variant by default, switched to blue for a camp friendly to the local player.
            var name = "Tower_Boss_chuchang_red";
            if (GameData.Instance.SelfSession.IsFriend(SessionData.Camp))
            {
                name = "Tower_Boss_chuchang_blue";
            }
            var go = BundleManager.Instance.LoadAsset<GameObject>("prefab/monster", name);
            Vector3 quaternion;
            // A Host boss faces the map's host attack direction and a Guest boss faces the guest
            // one. The vector is used as Euler angles for the entrance effect.
            if (SessionData.TheHostGuestType == HostGuestType.Host)
            {
                quaternion = MapData.Instance.ConfigData.HostAttackDirect;
            }
            else
            {
                quaternion = MapData.Instance.ConfigData.GuestAttackDirect;
            }

            var obj = GameObject.Instantiate(go, SessionData.Position, Quaternion.Euler(quaternion));
            var autoD = obj.AddComponent<AutoDestroyObject>();
            // The entrance effect is a one-off and removes itself after LifeTime 3.
            autoD.AutoDestroy = true;
            autoD.LifeTime = 3;

            name = "Tower_Boss_guadian1_red";
            if (GameData.Instance.SelfSession.IsFriend(SessionData.Camp))
            {
                name = "Tower_Boss_guadian1_blue";
            }

            // The guard effect is parented to the model's pelvis bone with zeroed local offset and
            // rotation, so it follows that bone.
            var pelvis = m_monsterGo.transform.Find("Dummy001/Bip001/Bip001 Pelvis");
            go = BundleManager.Instance.LoadAsset<GameObject>("prefab/monster", name);
            var guardFx = GameObject.Instantiate(go, pelvis);
            guardFx.transform.localPosition = Vector3.zero;
            guardFx.transform.localRotation = Quaternion.identity;
        }

        protected override void InitState()
        {
            // The state machine is created only if none exists yet. All states are registered
            // before Start.
            if (m_fsm == null)
            {
                m_fsm = new FsmStateManager<MonsterSession>(this);
            }

            Fsm.Add<BirthState>();
            Fsm.Add<Idletate>();
            Fsm.Add<WalkState>();
            Fsm.Add<AttackState>();
            Fsm.Add<BeHitState>();
            Fsm.Add<DeathState>();
            Fsm.Start();
        }

        protected override void InitAI()
        {
            base.InitAI();
            var ai = this.AddElement<AIComponent>();
            ai.MonsterData = this.SessionData;
            ai.Monster = this;
            ai.InputData.SetData(this, SessionData, BattleData.Instance, MapData.Instance);
            ai.OutputData.SetData(ai.InputData);
            // Output data is bound to the same input data, and GuoWangAI drives the decisions.
            ai.CurBehavior = new GuoWangAI();
        }

        protected override void InitAnimator()
        {
            base.InitAnimator();
            var animtionCom = AddElement<AnimationComponent>();
            animtionCom.Init(this, m_monsterGo.transform, SessionData.Id, "ActionId");
            // Animation state ids do not follow the order of the calls: Skill1 is 3, Skill2 is 4,
            // Death is 5 and Skill3 is 6. End frames come from the monster's config per state
            // name.
            animtionCom.AddState("Base Layer.Birth", 0, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Birth"]);
            animtionCom.AddState("Base Layer.Idle", 1, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Idle"]);
            animtionCom.AddState("Base Layer.Walk", 2, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Walk"]);
            animtionCom.AddState("Base Layer.Death", 5, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Death"]);
            animtionCom.AddState("Base Layer.Skill1", 3, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Skill1"]);
            animtionCom.AddState("Base Layer.Skill2", 4, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Skill2"]);
            animtionCom.AddState("Base Layer.Skill3", 6, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Skill3"]);
            var animationSys = EntityManager.Instance.GetSystem<AnimatorSystem>();
            animtionCom.OnEnter = animationSys.OnAnimationEnter;
            animtionCom.OnExit = animationSys.OnAnimationExit;
            animtionCom.OnUpdate = animationSys.OnAnimationUpdate;
        }

        protected override void InitUI()
        {
            base.InitUI();
            var ui = this.GetElement<UIComponent>();
            var uiSys = EntityManager.Instance.GetSystem<UISystem>();

            var go = PoolManager.TakeOut("PlayerName", UISystem.MonsterStateUIRoot, Vector3.zero, Quaternion.identity);
            ui.NameTran = go.transform;
            ui.NameText = go.transform.Find("Text").GetComponent<Text>();
            ui.NameText.text = BattleData.Instance.PlayerDataList[SessionData.PlayerSession.Id].Name;
            // The name label sits 33 units below the boss's spawn point projected to screen space,
            // and it stays visible in fog.
            ui.NameTran.localPosition = UICommonTool.WorldToScreenPoint(SessionData.Position, Camera.main) - new Vector2(0, 33);
            ui.PlayerNameFollowEvent = uiSys.PlayerNameFollowEvent;

            ui.ShowInFog = true;

            // A boss that starts below full HP, for example after the inherited HP reduction,
            // shows its hit UI right away.
            if (SessionData.Hp < SessionData.FullHp)
            {
                this.SetBehitUI();
            }
        }

        public override void OnWalkRuning(MonsterSession other)
        {
            base.OnWalkRuning(other);
            var ui = this.GetElement<UIComponent>();
            if (ui != null)
            {
                // Re-runs the follow callback each walk update so the name label tracks the moving
                // boss.
                ui.PlayerNameFollowEvent(ui);
            }
        }

        public override void PlaySkill(int skillId)
        {
            // Only one skill is queued until its cooldown ends, and only when no skill is running.
            // Without a SkillComponent the guard stays unset.
            if (m_isPlaySkill)
            {
                return;
            }

            var skillCom = this.GetElement<SkillComponent>();
            if (skillCom != null && skillCom.RuningSkills.Count == 0)
            {
                m_isPlaySkill = true;
                skillCom.SessionData = SessionData;
                var data = new InstanceData();
                SetSkillData(skillId, data);
                // Damage lands on a living attack target's position, or on the boss's own position
                // when there is no living target.
                if (SessionData.AttackTargetData != null && !SessionData.AttackTargetData.IsDeath)
                {
                    data.DemagePosition = SessionData.AttackTargetData.Position;
                }
                else
                {
                    data.DemagePosition = SessionData.Position;
                }
                data.SkillComponent = skillCom;
                skillCom.WaitForRunSkills.Enqueue(data);
                // Movement is stopped once the skill is queued.
                StopPhysicMove();
            }
        }

        /// <summary>
        /// Reuses the caller's InstanceData when one is given. The effect is placed at the boss,
        /// attack percent is fixed at 1, and damage goes to a living target's position or else to
        /// the boss's own.
        /// </summary>
        public override void PlayBuff(int buffId, InstanceData insData)
        {
            var buffCom = this.GetElement<BuffComponent>();
            if (buffCom != null)
            {
                InstanceData data;
                if (insData != null)
                {
                    data = insData;
                }
                else
                {
                    data = new InstanceData();
                }

                data.BuffId = buffId;
                data.SelfSessionData = this.SessionData;
                data.SelfEntitySessionData = this.SessionData;
                data.SelfTransform = this.transform;
                data.FxPosition = SessionData.Position;
                data.FxRotation = SessionData.Rotation;
                data.FxParent = this.BodyTransForm;
                data.TargetRadius = ShapeRadius;
                data.TargetSessionData = SessionData.AttackTargetData;
                data.SkillAttackPercent = 1;
                data.BuffComponent = buffCom;
                if (data.TargetSessionData != null && !data.TargetSessionData.IsDeath)
                {
                    data.DemagePosition = data.TargetSessionData.Position;
                }
                else
                {
                    data.DemagePosition = SessionData.Position;
                }
                buffCom.WaitForRunBuffs.Enqueue(data);
            }
        }

        public override void OnSkillEnter(InstanceData idata)
        {
            base.OnSkillEnter(idata);
            // The target is remembered at skill start for the checks in OnSkillExit and
            // OnSkillCdEnd.
            m_lastAttackMonster = SessionData.AttackTargetData;
        }

        public override void OnSkillExit(InstanceData idata)
        {
            // Ids below SkillIdArea are the boss's own skills. Finishing Skill3 always returns to
            // idle.
            if (idata.SkillId < BattleData.Instance.SkillIdArea)
            {
                if (idata.SkillId == SessionData.Skill3Data.SkillId)
                {
                    idata.SelfSession.Fsm.ChangeState<Idletate>(idata.SelfSession);
                }
            }

            // With no remembered target, or one in the Death state, the boss returns to idle.
            // Otherwise it stays in its current state.
            if (m_lastAttackMonster == null)
            {
                idata.SelfSession.Fsm.ChangeState<Idletate>(idata.SelfSession);
            }
            else if (m_lastAttackMonster.SessionState == SessionStateType.Death)
            {
                idata.SelfSession.Fsm.ChangeState<Idletate>(idata.SelfSession);
            }
        }

        public override void OnSkillCdEnd(InstanceData idata)
        {
            base.OnSkillCdEnd(idata);
            // Same living target: Skill1 leads to Skill2, Skill2 to Skill3, and anything else back
            // to Skill1. A new or dead target restarts at Skill2 and becomes the remembered
            // target. Either way the PlaySkill guard is released.
            if (m_lastAttackMonster != null && !m_lastAttackMonster.IsDeath && m_lastAttackMonster == SessionData.AttackTargetData)
            {
                if (idata.SkillId == SessionData.Skill1Data.SkillId)
                {
                    SessionData.CurSkillData = SessionData.Skill2Data;
                }
                else if (idata.SkillId == SessionData.Skill2Data.SkillId)
                {
                    SessionData.CurSkillData = SessionData.Skill3Data;
                }
                else
                {
                    SessionData.CurSkillData = SessionData.Skill1Data;
                }
            }
            else
            {
                SessionData.CurSkillData = SessionData.Skill2Data;
                m_lastAttackMonster = SessionData.AttackTargetData;
            }
            m_isPlaySkill = false;
        }

        public override void OnDeathEnter(MonsterSession other)
        {
            // The base death handling is not called. The game ends, reporting this boss's host or
            // guest side as an int.
            BattleData.Instance.GameOver((int)SessionData.TheHostGuestType);
        }
    }
}
