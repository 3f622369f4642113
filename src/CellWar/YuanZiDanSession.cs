/*
 * Runs a monster that is upgraded twice with player energy and then fired once. After birth, a
 * build spends the current stage's energy and counts a timer down by scaled frame time; at zero it
 * switches to the FirstUp or SecondUp state. m_buildProcess goes from 1 to 2 to 3 as those states
 * are entered, and it selects each stage's cost, duration and next state. The upgrade and fire
 * buttons and the H and J keys dispatch AtomicBuildSignal or AtomicShootSignal instead of acting
 * directly, while map clicks refresh the upgrade offer. Firing plays the first configured skill at
 * a fixed map point chosen by host or guest side, and skill exit removes all the monster's hp.
 */
using ConfigData;
using BelriLix;
using UnityEngine;
using UnityEngine.UI;
using MonoEngine;
using SimpleSys;
using SimpleECS;

namespace CellWar
{
    public class YuanZiDanSession : MonsterSession
    {
        /// <summary>
        /// Animation ids for the build stages; each is registered in InitAnimator and passed to
        /// PlayClip, so both places must use the same number.
        /// </summary>
        private int m_firstUp = 51;
        private int m_firstIdle = 52;
        private int m_secondUp = 53;
        private int m_secondIdle = 54;
        private int m_skill1Idle = 55;

        /// <summary>
        /// True until OnIdleEnter ends birth; BuildCounter does nothing while it is set.
        /// </summary>
        private bool m_startBirth = true;
        /// <summary>
        /// Set by ShowBuild and cleared by EndBuild and OnIdleEnter; while it is set, StartBuild
        /// and map-click updates are ignored and BuildCounter counts down.
        /// </summary>
        private bool m_startBuild = false;
        /// <summary>
        /// Never cleared, so StartSkill acts only once per session.
        /// </summary>
        private bool m_startSkill = false;

        /// <summary>
        /// m_showUI gates the upgrade offer and the H key; m_cacheShowUI keeps its value across
        /// InitUI, which hides the UI, until InitCompleted restores it.
        /// </summary>
        private bool m_showUI;
        private bool m_cacheShowUI;

        private Transform m_uiPoint;
        private Transform m_fxFollowPoint;
        private GameObject m_buildTimer;
        private TextMesh m_buildTimerText;
        /// <summary>
        /// Seconds left in the current build; m_lastCounter holds the whole number last written to
        /// the timer, so the text changes only when the integer part changes.
        /// </summary>
        private float m_buildCounter = 0;
        private int m_lastCounter = 0;

        /// <summary>
        /// 1 before the first upgrade, 2 after it and 3 after the second; OnFirstUpEnter and
        /// OnSecondUpEnter increment it.
        /// </summary>
        private int m_buildProcess = 1;
        /// <summary>
        /// Render id of the build effect, kept so HideBuildFx can remove it and send it in the
        /// FOWSignal removal.
        /// </summary>
        private int m_fxBuild;

        private UIComponent m_uc;
        /// <summary>
        /// Set from the first configured skill id in LoadGameObjectAsync.
        /// </summary>
        private int m_skillId = 0;

        private bool costEnough;

        public YuanZiDanSession():base(){ }


        private void Update()
        {
            // Keyboard shortcuts work for the own camp only. H sends the same build request as the
            // upgrade button while the UI is shown and a stage remains, that is, while
            // m_buildProcess is at most 2. J sends the fire request only while the fire button is
            // visible.
            bool ownCamp = SessionData.Camp == Singleton<GameData>.Instance.SelfSession.Camp;
            if(Input.GetKeyDown(KeyCode.H) && ownCamp && m_showUI && m_buildProcess <= 2)
            {
                MvcSignalData data = new MvcSignalData();
                data.Lid = SessionData.PlayerSession.Id;
                data.Id = SessionData.Id;
                Singleton<MonsterSignal>.Instance.AtomicBuildSignal.Dispatch(data);
            }

            
            if(Input.GetKeyDown(KeyCode.J) && ownCamp && m_uc != null && m_uc.useBtn.gameObject.activeSelf)
            {
                Singleton<MonsterSignal>.Instance.AtomicShootSignal.Dispatch(SessionData.Id);
            }
        }

        #region // Life

        /// <summary>
        /// Besides birth, Idletate, attack, hit, death and destroy, the five AtomicBomb stage
        /// states are registered; this monster has no walk or standby state.
        /// </summary>
        protected override void InitState()
        {
            if (m_fsm == null)
            {
                m_fsm = new FsmStateManager<MonsterSession>(this);
            }
            Fsm.Add<BirthState>();
            Fsm.Add<Idletate>();
            Fsm.Add<AttackState>();
            Fsm.Add<BeHitState>();
            Fsm.Add<DeathState>();
            Fsm.Add<DestroyState>();
            Fsm.Add<AtomicBombFirstUpState>();
            Fsm.Add<AtomicBombFirstIdleState>();
            Fsm.Add<AtomicBombSecondUpState>();
            Fsm.Add<AtomicBombSecondIdleState>();
            Fsm.Add<AtomicBombSkill1IdleState>();
            Fsm.Start();
        }

        protected override void InitAnimator()
        {
            base.InitAnimator();
            AnimationComponent anim = this.AddElement<AnimationComponent>();
            anim.Init(this, m_monsterGo.transform, SessionData.Id, "ActionId");

            // All eight end-frame keys used below must exist in the config.
            anim.AddState("Base Layer.Skill1", 3, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Skill1"]);
            anim.AddState("Base Layer.Birth", 0, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Birth"]);
            anim.AddState("Base Layer.Idle", 1, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Idle"]);

            anim.AddState("Base Layer.FirstUp", m_firstUp, SessionData.ConfigData.AnimationsEndFrames["Base Layer.FirstUp"]);
            anim.AddState("Base Layer.FirstIdle", m_firstIdle, SessionData.ConfigData.AnimationsEndFrames["Base Layer.FirstIdle"]);
            anim.AddState("Base Layer.SecondUp", m_secondUp, SessionData.ConfigData.AnimationsEndFrames["Base Layer.SecondUp"]);
            anim.AddState("Base Layer.SecondIdle", m_secondIdle, SessionData.ConfigData.AnimationsEndFrames["Base Layer.SecondIdle"]);
            anim.AddState("Base Layer.Skill1Idle", m_skill1Idle, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Skill1Idle"]);

            AnimatorSystem animSystem = Singleton<EntityManager>.Instance.GetSystem<AnimatorSystem>();
            anim.OnEnter = animSystem.OnAnimationEnter;
            anim.OnExit = animSystem.OnAnimationExit;
            anim.OnUpdate = animSystem.OnAnimationUpdate;
        }

        protected override void InitUI()
        {
            base.InitUI();

            // m_uc is used without a null check, so a UIComponent must already be attached when
            // this runs.
            m_uc = this.GetElement<UIComponent>();
            m_uc.functionTran = Singleton<LoadBundlePrefabTool>.Instance.LoadPrefabGameObject("prefab/battle", "AtomicBombUI", UISystem.MonsterHighPriorityUIRoot).transform;
            // The upgrade button, its image, cost image and cost text sit under the Evolvo node; a
            // click goes through LevelUpEvent.
            m_uc.levelUpBtn = EventTriggerListener.Get(m_uc.functionTran.Find("Evolvo"));
            m_uc.levelUpBtn.onClick = (GameObject a, UnityEngine.EventSystems.PointerEventData b) => { LevelUpEvent(); };
            m_uc.levelUpImage = m_uc.functionTran.Find("Evolvo/EvolvoBtn").gameObject.GetComponent<Image>();
            m_uc.costImage = m_uc.functionTran.Find("Evolvo/Energy").gameObject.GetComponent<Image>();
            m_uc.levelText = m_uc.functionTran.Find("Evolvo/CostText").GetComponent<Text>();

            // The fire button starts hidden; OnSecondIdleEnter is the only place that shows it.
            m_uc.useBtn = EventTriggerListener.Get(m_uc.functionTran.Find("Go"));
            m_uc.useBtn.gameObject.SetActive(false);
            m_uc.useBtn.onClick = (GameObject a, UnityEngine.EventSystems.PointerEventData b) => { FireEvent(); };

            // The flag is cached before UIActiveEvent(false) overwrites it, so InitCompleted can
            // restore the earlier value.
            m_cacheShowUI = m_showUI;
            UIActiveEvent(false);

            // Paired with RemoveListener in Release; without that, the signal would keep calling
            // into a released session.
            Singleton<BattleSignal>.Instance.MapClickSignal.AddListener(SelectSessionShowUI);

            UISystem uiSystem = Singleton<EntityManager>.Instance.GetSystem<UISystem>();
            m_uc.AtomicBombEvent = uiSystem.AtomicBombEvent;

            // The whole panel stays hidden for other camps, so only the owner sees the buttons.
            m_uc.functionTran.gameObject.SetActive(SessionData.Camp == Singleton<GameData>.Instance.SelfSession.Camp);
        }

        protected override void InitCompleted()
        {
            base.InitCompleted();

            // When the session starts already inside a build stage, the matching clip is replayed;
            // SecondIdle and other states get no clip here.
            if (SessionData.SessionState == SessionStateType.AtomicBombFirstUp)
            {
                PlayClip(m_firstUp, 1f);
            }
            else if(SessionData.SessionState == SessionStateType.AtomicBombFirstIdle)
            {
                PlayClip(m_firstIdle, 1f);
            }
            else if (SessionData.SessionState == SessionStateType.AtomicBombSecondUp)
            {
                PlayClip(m_secondUp, 1f);
            }
            UIActiveEvent(m_cacheShowUI);
        }

        protected override void OnLoadEntityBegin()
        {
            base.OnLoadEntityBegin();
            m_showUI = false;
        }

        /// <summary>
        /// Looks up the UI anchor and the effect follow node on the loaded model, takes a timer
        /// from the pool and records the first configured skill; an empty SkillId fails on index 0.
        /// </summary>
        protected override void LoadGameObjectAsync()
        {
            base.LoadGameObjectAsync();
            m_uiPoint = m_monsterGo.transform.Find("Dummy001/Dummy002/Dummy003/guadian");
            m_fxFollowPoint = m_monsterGo.transform.Find("Dummy001/Dummy004");
            LoadTimerObject();
            m_skillId = SessionData.ConfigData.SkillId[0];
        }

        private void LoadTimerObject()
        {
            // The pool is created on first use with four objects, and every session reaches it by
            // the same name.
            if (!PoolManager.Has("AtomicBombTimerUI"))
            {
                PoolManager.CreatePool("prefab/battle", "AtomicBombTimerUI", 4);
            }
            Transform buildPoint = m_monsterGo.transform.Find("Dummy001/Dummy002/Dummy003");
            m_buildTimer = PoolManager.TakeOut("AtomicBombTimerUI", buildPoint);
            m_buildTimerText = m_buildTimer.GetComponentInChildren<TextMesh>();
            // The timer text starts at the first stage's seconds; friendly camps get the text
            // turned 180 degrees about Y, and others keep 0.
            SetText(SessionData.ConfigData.AtomicBomFirstUpSec);
            if (Singleton<GameData>.Instance.SelfSession.IsFriend(SessionData.Camp))
            {
                m_buildTimerText.transform.localEulerAngles = new Vector3(90, 180, 0);
            }
            else
            {
                m_buildTimerText.transform.localEulerAngles = new Vector3(90, 0, 0);
            }
        }
        #endregion


        #region // 作用

        /// <summary>
        /// Marks a build as running, hides the buttons and shows the build effect; BuildCounter
        /// takes over from here.
        /// </summary>
        private void ShowBuild()
        {
            m_startBuild = true;
            UIActiveEvent(false);
            ShowBuildFx();
        }

        /// <summary>
        /// Ignored while a build runs or after both upgrades (m_buildProcess 3). Stages 1 and 2
        /// each check their own energy cost and then remove it; when the player cannot afford it, a
        /// tip is shown on the middle canvas and nothing else changes.
        /// </summary>
        public void StartBuild()
        {
            if (m_startBuild == false)
            {                
                if (m_buildProcess == 1)
                {
                    if (SessionData.PlayerSession.CanBulidAtomicBomb(SessionData.ConfigData.AtomicBomFirstUpEnergy))
                    {
                        SessionData.PlayerSession.RemoveEnergy(SessionData.ConfigData.AtomicBomFirstUpEnergy);
                        ShowBuild();
                    }
                    else
                    {
                        UICommonTool.TipEvent("能量不足", Singleton<ContextManager>.Instance.MiddleUICanvas);
                    }
                }
                else if (m_buildProcess == 2)
                {
                    if (SessionData.PlayerSession.CanBulidAtomicBomb(SessionData.ConfigData.AtomicBomSecondUpEnergy))
                    {
                        SessionData.PlayerSession.RemoveEnergy(SessionData.ConfigData.AtomicBomSecondUpEnergy);
                        ShowBuild();
                    }
                    else
                    {
                        UICommonTool.TipEvent("能量不足", Singleton<ContextManager>.Instance.MiddleUICanvas);
                    }
                }                               
            }
        }

        /// <summary>
        /// Only stops the build and its effect; the state change comes from BuildCounter, and the
        /// next counter value comes from the idle enter callbacks.
        /// </summary>
        private void EndBuild()
        {
            m_startBuild = false;
            HideBuildFx();            
        }

        /// <summary>
        /// Hides the buttons and timer and plays the configured skill; the two effects are spawned
        /// only when RenderSystem reports that it can render, and both are announced to FOWSignal
        /// for this camp.
        /// </summary>
        public void StartSkill()
        {
            if (m_startSkill == false)
            {                
                m_startSkill = true;                
                UIActiveEvent(false);               
                m_buildTimer.SetActive(false);
                PlaySkill(m_skillId);

                if (Singleton<RenderSystem>.Instance.IsCanRender())
                {
                    if (PoolManager.Has("FX_Race04_M05_skill1_11") == false)
                    {
                        PoolManager.CreatePool("prefab/monster", "FX_Race04_M05_skill1_11", 2);
                    }

                    if (PoolManager.Has("FX_Race04_M05_skill1_12") == false)
                    {
                        PoolManager.CreatePool("prefab/monster", "FX_Race04_M05_skill1_12", 2);
                    }
                    // The first effect is placed at the session's position and rotation, while the
                    // second is taken out with m_fxFollowPoint instead of a fixed position.
                    GameObject fxGo = PoolManager.TakeOut("FX_Race04_M05_skill1_11", SessionData.Position, SessionData.Rotation);
                    FxSystem.AddAutoDestroyComponentByPool(fxGo, 4f);
                    Singleton<FOWSignal>.Instance.AddVisibleFxTranSignal.Dispatch(SessionData.Camp, fxGo.transform);

                    GameObject fxGo2 = PoolManager.TakeOut("FX_Race04_M05_skill1_12", m_fxFollowPoint);
                    FxSystem.AddAutoDestroyComponentByPool(fxGo2, 10f);
                    Singleton<FOWSignal>.Instance.AddVisibleFxTranSignal.Dispatch(SessionData.Camp, fxGo2.transform);
                }
            }
        }

        /// <summary>
        /// Pads to two digits: 7 becomes "07" and 12 stays "12"; nothing is written until
        /// m_buildTimerText exists.
        /// </summary>
        private void SetText(int value)
        {
            string t = string.Empty;
            if (value < 10)
            {
                t = "0" + value;
            }
            else
            {
                t = value.ToString();
            }
            if (m_buildTimerText != null)
            {
                m_buildTimerText.text = t;
            }
        }   

        /// <summary>
        /// Runs every update. It keeps the panel at the screen point of m_uiPoint; then, for a
        /// friendly monster with the UI shown, it refreshes the upgrade offer only when the current
        /// stage is affordable. Hiding an unaffordable offer is left to SelectSessionShowUI.
        /// </summary>
        private void ShowBuildUI()
        {
            if (m_uc != null && m_uiPoint != null)
            {
                m_uc.functionTran.localPosition = UICommonTool.WorldToScreenPoint(m_uiPoint.position, Camera.main);
            }

            if (m_showUI == true)
            {
                if (Singleton<GameData>.Instance.SelfSession.IsFriend(SessionData.Camp))
                {
                    if (m_buildProcess == 1)
                    {
                        if (SessionData.PlayerSession.CanBulidAtomicBomb(SessionData.ConfigData.AtomicBomFirstUpEnergy))
                        {
                            LevelUpShowEvent(SessionData.ConfigData.AtomicBomFirstUpEnergy);
                        }
                    }
                    else if (m_buildProcess == 2)
                    {
                        if (SessionData.PlayerSession.CanBulidAtomicBomb(SessionData.ConfigData.AtomicBomSecondUpEnergy))
                        {
                            LevelUpShowEvent(SessionData.ConfigData.AtomicBomSecondUpEnergy);
                        }
                    }
                }
            }            
        }

        /// <summary>
        /// The build effect is announced to FOWSignal from OnObjectEnable, when the render object
        /// is enabled, not when it is created.
        /// </summary>
        private void ShowBuildFx()
        {
            RenderObject fxGo = Singleton< RenderSystem>.Instance.AddRender("prefab/monster", "FX_Race04_M05_shigong1");
            fxGo.GameParent = this.transform;
            m_fxBuild = fxGo.Id;
            fxGo.OnRenderObjectEnable = OnObjectEnable;
        }

        private void HideBuildFx()
        {
            Singleton<RenderSystem>.Instance.RemoveRender(m_fxBuild);
            Singleton<FOWSignal>.Instance.RemoveVisibleFxIdSignal.Dispatch(m_fxBuild);
        }

        private void OnObjectEnable(RenderObject ro)
        {
            Singleton<FOWSignal>.Instance.AddVisibleFxSignal.Dispatch(SessionData.Camp, ro);
        }
        #endregion

        #region // Update

        public override void UpdateSession(int frameIndex)
        {
            base.UpdateSession(frameIndex);

            ShowBuildUI();
            BuildCounter();
        }

        protected override void SetSkillData(int skillId, InstanceData data)
        {
            base.SetSkillData(skillId, data);
            
            // Damage and effect land on one rounded point at map height, with z 7.95 for the host
            // and -7.95 for the guest; any other side keeps the base values.
            if(SessionData.TheHostGuestType == HostGuestType.Host)
            {
                data.DemagePosition = data.FxPosition = FloatTool.RoundVector3(new Vector3(0f, Singleton<BattleData>.Instance.MapY, 7.95f));
            }
            else if(SessionData.TheHostGuestType == HostGuestType.Guest)
            {
                data.DemagePosition = data.FxPosition = FloatTool.RoundVector3(new Vector3(0f, Singleton<BattleData>.Instance.MapY, -7.95f));
            }
        }

        /// <summary>
        /// The caller's showHitState is ignored: damage during FirstUp or SecondUp is applied with
        /// false, and in every other state with true.
        /// </summary>
        public override void RemoveHp(int hp ,bool showHitState,MonsterSessionData lastKiller)
        {
            if(SessionData.SessionState == SessionStateType.AtomicBombFirstUp ||
                SessionData.SessionState == SessionStateType.AtomicBombSecondUp)
            {
                base.RemoveHp(hp, false,lastKiller);
            }
            else
            {
                base.RemoveHp(hp, true,lastKiller);
            }            
        }

        /// <summary>
        /// Checks the current stage's cost before sending the build request with the player id and
        /// this session id; a click the player cannot afford sends nothing.
        /// </summary>
        private void LevelUpEvent()
        {
            int e = 0;
            if (m_buildProcess == 1)
            {
                e = SessionData.ConfigData.AtomicBomFirstUpEnergy;
            }
            else if (m_buildProcess == 2)
            {
                e = SessionData.ConfigData.AtomicBomSecondUpEnergy;
            }
            if (!SessionData.PlayerSession.CanBulidAtomicBomb(e))
            {
                return;
            }
            MvcSignalData data = new MvcSignalData();
            data.Lid = SessionData.PlayerSession.Id;
            data.Id = SessionData.Id;
            Singleton<MonsterSignal>.Instance.AtomicBuildSignal.Dispatch(data);
        }

        private void FireEvent()
        {
            Singleton<MonsterSignal>.Instance.AtomicShootSignal.Dispatch(SessionData.Id);
        }

        /// <summary>
        /// Caches whether the cost is affordable and passes that flag, the cost and the UI anchor
        /// to the AtomicBombEvent delegate set from UISystem in InitUI.
        /// </summary>
        private void LevelUpShowEvent(int cost)
        {
            costEnough = SessionData.PlayerSession.CanBulidAtomicBomb(cost);
            if(m_uc!=null)
            {
                m_uc.AtomicBombEvent(m_uc, costEnough, cost, m_uiPoint);
            }            
        }

        /// <summary>
        /// Handles map clicks and does nothing while a build runs. A show click whose raceId equals
        /// this monster's RSession id offers the current stage's cost; any other click hides the
        /// upgrade button when the current stage is unaffordable. At m_buildProcess 3, neither
        /// branch acts.
        /// </summary>
        public void SelectSessionShowUI(int raceId,bool show)
        {
            if(m_startBuild)
            {
                return;
            }

            if (show && raceId == SessionData.RSession.SessionData.Id)
            {
                if (m_buildProcess == 1)
                {
                    LevelUpShowEvent(SessionData.ConfigData.AtomicBomFirstUpEnergy);
                }
                else if (m_buildProcess == 2)
                {
                    LevelUpShowEvent(SessionData.ConfigData.AtomicBomSecondUpEnergy);
                }
            }
            else
            {
                if ((m_buildProcess == 1 && !SessionData.PlayerSession.CanBulidAtomicBomb(SessionData.ConfigData.AtomicBomFirstUpEnergy)) ||
                    (m_buildProcess == 2 && !SessionData.PlayerSession.CanBulidAtomicBomb(SessionData.ConfigData.AtomicBomSecondUpEnergy)))
                {
                    m_uc.levelUpBtn.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Hiding turns both buttons off; showing only sets m_showUI, which ShowBuildUI and the H
        /// key read.
        /// </summary>
        private void UIActiveEvent(bool show)
        {
            m_showUI = show;
            if(show == false && m_uc != null)
            {
                m_uc.levelUpBtn.gameObject.SetActive(false);
                m_uc.useBtn.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Counts down only after birth and while a build runs. Each update subtracts the rounded
        /// DeltaTime times MonsterCreateSpeedPercent, and at zero or below it ends the build and
        /// enters the up state for the current stage. Example: 10 seconds minus 0.1 leaves 9.9, so
        /// (int) gives 9 and the text becomes "09".
        /// </summary>
        private void BuildCounter()
        {
            if(m_startBirth)
            {
                return;
            }

            if (m_startBuild)
            {
                float t = FloatTool.Round(TimeLine.DeltaTime * SessionData.MonsterCreateSpeedPercent);
                m_buildCounter -= t;

                if (m_buildCounter <= 0)
                {
                    EndBuild();
                    if (m_buildProcess == 1)
                    {
                        Fsm.ChangeState<AtomicBombFirstUpState>(this);
                    }
                    else if (m_buildProcess == 2)
                    {
                        Fsm.ChangeState<AtomicBombSecondUpState>(this);
                    }
                }
                else
                {
                    int t1 = (int)m_buildCounter;

                    if (t1 != m_lastCounter)
                    {
                        SetText(t1);
                        m_lastCounter = t1;
                    }
                }
            }
        }
        #endregion      

        #region // Lifetime

        /// <summary>
        /// Reaching idle ends birth and clears any build flag, shows the UI, and arms the counter
        /// and timer text with the first stage's seconds.
        /// </summary>
        public override void OnIdleEnter(MonsterSession other)
        {
            base.OnIdleEnter(other);
            m_startBirth = false;
            m_startBuild = false;
            UIActiveEvent(true);           

            m_buildCounter = SessionData.ConfigData.AtomicBomFirstUpSec;
            SetText(SessionData.ConfigData.AtomicBomFirstUpSec);
        }

        /// <summary>
        /// Stamps the start frame for OnFirstUpRuning and moves m_buildProcess from 1 to 2, so the
        /// next build charges the second stage's energy and ends in SecondUp.
        /// </summary>
        public void OnFirstUpEnter(MonsterSession other)
        {            
            PlayClip(m_firstUp, 1f);
            SessionData.AnimationFrameIndex = Singleton<BattleData>.Instance.FrameCount;
            m_buildProcess++;
        }

        public void OnFirstUpExit(MonsterSession other)
        { }

        /// <summary>
        /// Leaves for FirstIdle once as many frames have passed as the clip's end frame; stamped at
        /// frame 100 with 30 end frames, it switches at frame 130.
        /// </summary>
        public void OnFirstUpRuning(MonsterSession other)
        {
            if(Singleton<BattleData>.Instance.FrameCount - SessionData.AnimationFrameIndex >= SessionData.ConfigData.AnimationsEndFrames["Base Layer.FirstUp"])
            {
                Fsm.ChangeState<AtomicBombFirstIdleState>(this);
            }            
        }

        /// <summary>
        /// Shows the UI again and arms the counter and text with the second stage's seconds.
        /// </summary>
        public void OnFirstIdleEnter(MonsterSession other)
        {
            PlayClip(m_firstIdle, 1f);
            UIActiveEvent(true);
            m_buildCounter = SessionData.ConfigData.AtomicBomSecondUpSec;
            SetText(SessionData.ConfigData.AtomicBomSecondUpSec);
        }

        public void OnFirstIdleExit(MonsterSession other)
        {
        }

        public void OnFirstIdleRuning(MonsterSession other)
        {

        }

        /// <summary>
        /// Moves m_buildProcess from 2 to 3, after which StartBuild, the H key and the upgrade
        /// offer no longer act.
        /// </summary>
        public void OnSecondUpEnter(MonsterSession other)
        {
            PlayClip(m_secondUp, 1f);
            SessionData.AnimationFrameIndex = Singleton<BattleData>.Instance.FrameCount;
            m_buildProcess++;
        }

        public void OnSecondUpExit(MonsterSession other)
        { }

        /// <summary>
        /// Uses the same frame test as OnFirstUpRuning, against the SecondUp end frames.
        /// </summary>
        public void OnSecondUpRuning(MonsterSession other)
        {
            if (Singleton<BattleData>.Instance.FrameCount - SessionData.AnimationFrameIndex >= SessionData.ConfigData.AnimationsEndFrames["Base Layer.SecondUp"])
            {
                Fsm.ChangeState<AtomicBombSecondIdleState>(this);
            }
        }

        /// <summary>
        /// Final build state: the upgrade button is hidden, the fire button is shown and the panel
        /// is placed at m_uiPoint.
        /// </summary>
        public void OnSecondIdleEnter(MonsterSession other)
        {
            m_uc.levelUpBtn.gameObject.SetActive(false);
            m_uc.useBtn.gameObject.SetActive(true);
            m_uc.functionTran.localPosition = UICommonTool.WorldToScreenPoint(m_uiPoint.position, Camera.main);
        }

        public void OnSecondIdleExit(MonsterSession other)
        {

        }

        public void OnSecondIdleRuning(MonsterSession other)
        {

        }

        public void OnSkill1IdleEnter(MonsterSession other)
        {

        }

        public void OnSkill1IdleExit(MonsterSession other)
        {

        }

        public void OnSkill1IdleRuning(MonsterSession other)
        {

        }

        /// <summary>
        /// The base OnSkillExit is not called; after the shot, the session enters
        /// AtomicBombSkill1IdleState and removes all its own hp.
        /// </summary>
        public override void OnSkillExit(InstanceData idata)
        {
            idata.SelfSession.Fsm.ChangeState<AtomicBombSkill1IdleState>(idata.SelfSession);
            RemoveAllHp(SessionData);
        }

        /// <summary>
        /// After the base death handling, the session goes straight on to DestroyState.
        /// </summary>
        public override void OnDeathEnter(MonsterSession other)
        {
            base.OnDeathEnter(other);
            Fsm.ChangeState<DestroyState>(this);
        }

        /// <summary>
        /// Destroys the UI panel loaded in InitUI and unsubscribes from map clicks.
        /// </summary>
        protected override void Release()
        {
            base.Release();
            if(m_uc != null)
            {
                if(m_uc.functionTran!= null)
                {
                    GameObject.Destroy(m_uc.functionTran.gameObject);
                }                
            }
            Singleton<BattleSignal>.Instance.MapClickSignal.RemoveListener(SelectSessionShowUI);
        }

        #endregion
    }
}
