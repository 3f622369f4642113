/*
 * Runs a base tower that becomes the boss when the KingWarEnter signal fires. Its skill effects
 * appear at a point 4 units above the tower. On the signal a living tower stops its AI and current
 * skill, ignores further HP loss and plays Skill2. When Skill2 starts, KingWarStage creates a
 * GuoWang boss at the same side's main tower, hands over the tower's health fraction, and stands
 * up living second towers. When Skill2 ends the tower is forced into DeathState. During the
 * KingWar stage its death tears the tower down instead of ending the game.
 */
namespace CellWar
{
    using BelriLix;
    using SimpleECS;
    using UnityEngine;
    using UnityEngine.UI;

    public class GuoWangTaSession : JiDiTaSession
    {
        public GuoWangTaSession()
        {
        }
        private Vector3 m_skillPoint;
        private bool m_isTansformBody = false;

        protected override void OnLoadEntityBegin()
        {
            base.OnLoadEntityBegin();
            // Computed once from the spawn position and used as the effect position by
            // SetSkillData.
            m_skillPoint = SessionData.Position + new Vector3(0, 4, 0);
            // Release removes this listener.
            BattleSignal.Instance.KingWarEnterSignal.AddListener(StageChange);
        }

        protected override void InitState()
        {
            if (m_fsm == null)
            {
                m_fsm = new FsmStateManager<MonsterSession>(this);
            }
            Fsm.Add<Idletate>();
            Fsm.Add<AttackState>();
            Fsm.Add<BeHitState>();
            Fsm.Add<DeathState>();
            Fsm.Add<DestroyState>();
            Fsm.Start();
        }

        protected override void InitAnimator()
        {
            base.InitAnimator();
            var animtionCom = AddElement<AnimationComponent>();
            animtionCom.Init(this, m_monsterGo.transform, SessionData.Id, "ActionId");
            animtionCom.AddState("Base Layer.Idle", 1, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Idle"]);
            animtionCom.AddState("Base Layer.Death", 5, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Death"]);
            animtionCom.AddState("Base Layer.Skill2", 4, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Skill2"]);
            var animationSys = EntityManager.Instance.GetSystem<AnimatorSystem>();
            animtionCom.OnEnter = animationSys.OnAnimationEnter;
            animtionCom.OnExit = animationSys.OnAnimationExit;
            animtionCom.OnUpdate = animationSys.OnAnimationUpdate;
        }

        protected override void InitUI()
        {
            base.InitUI();
            var nameGo = PoolManager.TakeOut("PlayerName", UISystem.MonsterStateUIRoot, Vector3.zero, Quaternion.identity);
            var ui = this.GetElement<UIComponent>();
            ui.NameTran = nameGo.transform;
            ui.NameText = nameGo.transform.Find("Text").GetComponent<Text>();
            ui.NameText.text = BattleData.Instance.PlayerDataList[SessionData.PlayerSession.Id].Name;
            // The label is placed 25 units below the projected tower position and starts hidden.
            ui.NameTran.localPosition = UICommonTool.WorldToScreenPoint(SessionData.Position, Camera.main) - new Vector2(0, 25);
            ui.NameTran.gameObject.SetActive(false);
        }

        protected override void SetSkillData(int skillId, InstanceData data)
        {
            base.SetSkillData(skillId, data);
            // Overrides the base effect position after the base has filled in the rest of the
            // skill data.
            data.FxPosition = m_skillPoint;
        }

        /// <summary>
        /// 王者互怼
        /// </summary>
        private void StageChange()
        {
            if (SessionData.IsDeath)
            {
                return;
            }
            // Set before the skill starts, so RemoveHp ignores all damage from here on. Nothing in
            // this class sets it back to false.
            m_isTansformBody = true;
            var ai = this.GetElement<AIComponent>();
            ai.IsStop = true;
            StopSkill();
            // Skill2 is the transformation skill that OnSkillEnter and OnSkillExit react to.
            this.PlaySkill(SessionData.Skill2Data.SkillId);
        }

        public override void RemoveHp(int hp, bool showHitState, MonsterSessionData lastKiller)
        {
            // Damage is dropped entirely while the tower is transforming.
            if (!m_isTansformBody)
            {
                base.RemoveHp(hp, showHitState, lastKiller);
            }
        }

        public override void OnSkillEnter(InstanceData idata)
        {
            base.OnSkillEnter(idata);
            if (idata.SkillId == SessionData.Skill2Data.SkillId)
            {
                // Removes physics, creates the boss through KingWarStage, then clears the tower's
                // name text.
                RemovePhysic();
                KingWarStage();
                var ui = this.GetElement<UIComponent>();
                if (ui != null)
                {
                    ui.NameText.text = string.Empty;
                }
            }
        }

        public override void OnSkillExit(InstanceData idata)
        {
            // An ordinary skill returns to idle. During the transformation the state is left as it
            // is.
            if (!m_isTansformBody)
            {
                idata.SelfSession.Fsm.ChangeState<Idletate>(idata.SelfSession);
            }

            if (idata.SkillId == SessionData.Skill2Data.SkillId)
            {
                // Ending Skill2 always kills the tower, whether or not the idle change above ran.
                Fsm.ChangeState<DeathState>(this);
            }
        }

        public override void OnDeathEnter(MonsterSession other)
        {
            // Outside the KingWar stage, the tower's death runs base death handling and ends the
            // game. In KingWar it removes its render, fog visibility and map point, signals the
            // tower position reset, and moves to DestroyState while the game continues.
            if (BattleData.Instance.battleStage != BattleStage.KingWar)
            {
                base.OnDeathEnter(other);
                BattleData.Instance.GameOver((int)SessionData.TheHostGuestType);

            }
            else
            {
                RenderSystem.Instance.RemoveRender(SessionData.RenderId);
                FOWSignal.Instance.RemoveVisibleMonsterRoSignal.Dispatch(SessionData.RenderId);
                MapData.Instance.DelMapPoint(MapPositionId);
                MapSignal.Instance.TowerPosReSetSignal.Dispatch(transform.position, SessionData.ConfigData.TypeId);
                Fsm.ChangeState<DestroyState>(this);
            }
        }

        public override void OnDeathExit(MonsterSession other)
        {
            // Pathfinding, UI, buffs and skills are torn down before the base death exit runs.
            RemoveFindPath();
            RemoveUI();
            RemoveBuff();
            RemoveSkill();
            base.OnDeathExit(other);
        }

        private void KingWarStage()
        {
            MonsterSessionData kingSessionData = null;
            var pos = Vector3.zero;
            var eulerAngles = Vector3.zero;
            foreach (var item in BattleData.Instance.MonsterDic.Values)
            {
                // Only monsters on this tower's host or guest side are considered.
                if (SessionData.TheHostGuestType != item.SessionData.TheHostGuestType)
                {
                    continue;
                }
                if (item.SessionData.ConfigData.AttributeTypeEnum == ConfigData.MonsterAttributeType.MainTower)
                {
                    // The boss data is built from the KingId config and given a fresh monster id.
                    // It copies the main tower's player, camp, side and position.
                    kingSessionData = new MonsterSessionData(ConfigDataManager<ConfigData.MonsterConfigData>.Instance.GetConfigData(BattleData.Instance.KingId));
                    kingSessionData.Id = BattleData.Instance.GetMonsterNewId();
                    kingSessionData.PlayerSession = item.SessionData.PlayerSession;
                    kingSessionData.Camp = item.SessionData.Camp;
                    kingSessionData.TheHostGuestType = item.SessionData.TheHostGuestType;
                    pos = item.SessionData.Position;
                    eulerAngles = item.transform.localEulerAngles;
                    kingSessionData.Position = pos;
                    // The main tower's local Euler angles are passed to LookRotation as a
                    // direction vector.
                    kingSessionData.Rotation = Quaternion.LookRotation(eulerAngles);
                    kingSessionData.gameRound = BattleData.Instance.CurGameRounds;
                    MapData.Instance.DelMapPoint(MapPositionId);
                }

                if (item.SessionData.ConfigData.AttributeTypeEnum == ConfigData.MonsterAttributeType.SecondTower)
                {
                    // Living second towers are stood up. The cast assumes every SecondTower
                    // session is a HuWeiTaSession.
                    if (item.SessionData.SessionState != SessionStateType.Death)
                    {
                        var dx = (HuWeiTaSession)item;
                        dx.OnStandUp();
                    }
                }
            }

            // A boss is created only if a main tower on this side was found.
            if (kingSessionData != null)
            {
                var data = new InheritData();
                var ui = this.GetElement<UIComponent>();
                if (ui != null)
                {
                    PoolManager.TakeIn(ui.NameTran.gameObject);
                    // The health bar fill becomes the boss's inherited HP fraction. Without a UI
                    // component it stays 0, and GuoWangSession then applies no HP reduction.
                    data.hpFillAmount = ui.FillAmount;
                    ui.monsterStateUI.gameObject.SetActive(false);
                }
                // GuoWangSession.OnLoadEntityBegin looks this entry up by the same player id, so
                // it is added before the session is created.
                BattleData.Instance.KingInheritDic.Add(kingSessionData.PlayerSession.Id, data);
                // The boss session is named from its config type id and monster id and is placed
                // under MonsterRoot at the main tower's position and angles.
                var session = (MonsterSession)EntitySessionFactory.CreateSession(ConfigData.MonsterAttributeType.GuoWang, kingSessionData, "Boss_" + kingSessionData.ConfigData.TypeId.ToString() + "_" + kingSessionData.Id, "MonsterRoot", pos, eulerAngles);
            }
        }

        protected override void Release()
        {
            base.Release();
            // Unsubscribes the handler added in OnLoadEntityBegin, so a released tower no longer
            // reacts to the signal.
            BattleSignal.Instance.KingWarEnterSignal.RemoveListener(StageChange);
        }
    }
}
