/*
 * Runs one battle monster from loading to removal. OnLoadEntityBegin counts population, registers
 * the monster with BattleData, builds the state machine and the skill, buff, AI and physics parts,
 * enters BirthState and marks the monster's A* nodes as occupied; LoadGameObjectAsync, LoadUIAsync
 * and OnLoadEntityCompleted add the pooled model, materials, health bar and fog-of-war
 * registration. The state machine calls the On*Enter/Runing/Exit methods each frame through
 * UpdateSession. Damage goes from ProcessHurt, which may split it with a linked FaShu member,
 * through BunkerBearing to RemoveHp, which runs buff triggers and switches to BeHitState and
 * DeathState. Physics callbacks keep SessionData.Position and the A* occupancy in step, and the
 * bunker methods swap the AI behavior in and out.
 */
using System;
using UnityEngine;
using SimplePhysics;
using ConfigData;
using UnityEngine.UI;
using BelriLix;
using System.Collections.Generic;
using SimpleECS;
using SimpleSys;
using SimpleAstar;
using TinySDK;

namespace CellWar
{
    /// <summary>
    /// Keeps its state in the MonsterSessionData held by the base class and its behavior in the
    /// state callbacks below, so subclasses change behavior by overriding those virtual hooks.
    /// </summary>
    public class MonsterSession : EntitySession
    {
        /// <summary>
        /// Extra frames added to a configured animation end frame before Birth or Death moves on;
        /// with a birth end frame of 30, the change happens 33 frames after AnimationFrameIndex.
        /// </summary>
        protected int m_animatorTransFrame = 3;
        /// <summary>
        /// Model instance taken from PoolManager under this transform; returned to the pool in
        /// DestorySelf and pushed far off-screen while inside a bunker.
        /// </summary>
        protected GameObject m_monsterGo;
        /// <summary>
        /// Created the first time InitState runs; Release clears it and Fsm reads it.
        /// </summary>
        protected FsmStateManager<MonsterSession> m_fsm;
        /// <summary>
        /// Render-object id of the formation buff effect shown at birth; 0 means no effect is
        /// showing, and OnDeathEnter resets it to 0 after removing the effect.
        /// </summary>
        protected int _formationBuffFxID;
        /// <summary>
        /// Formation buff id from the player's formation manager; it is applied and shown only when
        /// greater than 0.
        /// </summary>
        protected int _formationBuffID;

        public MonsterSession()
        {
        }

        /// <summary>
        /// Position raised by the config's CenterPos; SetSkillData uses it as the point a skill
        /// aims at on this monster.
        /// </summary>
        public override Vector3 BodyPosition
        {
            get { return SessionData.Position + SessionData.ConfigData.CenterPos; }
        }

        /// <summary>
        /// Explicit cast of the base session data, so it throws InvalidCastException if the base
        /// holds any other data type.
        /// </summary>
        public MonsterSessionData SessionData
        {
            get { return (MonsterSessionData)m_sessionData; }
        }

        public FsmStateManager<MonsterSession> Fsm
        {
            get { return m_fsm; }
        }

        /// <summary>
        /// Worked out again on each access: returns this side's magic monster if it counts this
        /// camp as friendly, otherwise the enemy one, otherwise null. My side is checked first.
        /// </summary>
        public FaShuSession FaShu
        {
            get
            {
                if (Singleton<BattleData>.Instance.MyMagicMonster.SessionData.IsFriend(SessionData.Camp))
                {
                    return Singleton<BattleData>.Instance.MyMagicMonster;
                }
                else if (Singleton<BattleData>.Instance.EnemyMagicMonster.SessionData.IsFriend(SessionData.Camp))
                {
                    return Singleton<BattleData>.Instance.EnemyMagicMonster;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Order matters: InitState must add the states before the BirthState change below, and
        /// InitBuff's PlayBuff calls need the BuffComponent that InitBuff adds first.
        /// </summary>
        protected override void OnLoadEntityBegin()
        {
            base.OnLoadEntityBegin();
            // Counts the monster against its type limit and camp population before it is
            // registered; RemovePopulation in OnDeathEnter reverses this.
            AddPopulation();
            Singleton<BattleData>.Instance.AddMonster(this);
            InitState();
            InitSkill();
            InitBuff();
            InitAI();
            InitPhysics();
            // Enters BirthState only after every state is registered and the machine started.
            Fsm.ChangeState<BirthState>(this, null);
            // Marks the grid nodes under the body as held by this Id at BodyLevel;
            // OnPhysicaPositionChanging moves this mark and RemoveFindPath clears it.
            Singleton<AstarPathManager>.Instance.ChangeNodeObstacleLevel(SessionData.NavigationType, SessionData.Id, 
                SessionData.Position, SessionData.BodyLevel, SessionData.BodyShape);
        }

        protected override void LoadUIAsync()
        {
            base.LoadUIAsync();

            InitUI();
        }

        protected override void LoadGameObjectAsync()
        {
            base.LoadGameObjectAsync();
            // The pool for this prefab is created on first use, with 10 as its size argument, so
            // later monsters of the same prefab reuse it.
            if (!PoolManager.Has(SessionData.ConfigData.FightPrefab))
            {
                PoolManager.CreatePool("prefab/monster", SessionData.ConfigData.FightPrefab, 10);
            }
            // Parents the pooled model under this session's transform.
            m_monsterGo = PoolManager.TakeOut(SessionData.ConfigData.FightPrefab, transform);

            // InitMaterial reads renderers from m_monsterGo, so it must run after TakeOut.
            InitMaterial();
        }

        protected override void OnLoadEntityCompleted()
        {
            base.OnLoadEntityCompleted();
            // InitAnimator runs before InitCompleted so the animation component can exist when
            // InitCompleted queues a clip.
            InitAnimator();
            InitCompleted();

            // Hands the model and its render object to fog-of-war so visibility can be managed;
            // OnDeathEnter sends the matching remove signal.
            RenderObject ro = Singleton<RenderSystem>.Instance.GetRenderObject(SessionData.RenderId);
            Singleton<FOWSignal>.Instance.AddVisibleMonsterRoSignal.Dispatch(
                SessionData.Id, m_monsterGo, ro);
        }

        public override void UpdateSession(int frameIndex)
        {
            base.UpdateSession(frameIndex);
            // Runs the current state's update once per session update, after the base class
            // update.
            Fsm.Runing();
        }

        /// <summary>
        /// Sets the AI's IntervalCounter to 4; OnSkillCdEnd calls this once a skill's cooldown
        /// ends. It does nothing when there is no AIComponent.
        /// </summary>
        public void ResetAIUpdate()
        {
            AIComponent ai = this.GetElement<AIComponent>();
            if (ai != null)
            {
                ai.IntervalCounter = 4;
            }
        }

        /// <summary>
        /// Drops the warning target, queued path waypoints and WayPoint so walking starts fresh;
        /// called when entering idle and attack states.
        /// </summary>
        public void ClearAIWalkData()
        {
            SessionData.WarningTargetData = null;
            SessionData.PathTargets.Clear();
            SessionData.WayPoint = Vector3.zero;
        }

        /// <summary>
        /// Builds the health bar from the "battle" bundle's StateUI prefab under
        /// MonsterStateUIRoot, hidden at first. The prefab must have Frame, Value and ShieldValue
        /// children, or Find returns null and GetComponent throws.
        /// </summary>
        protected virtual void InitUI()
        {
            UIComponent uiCom = this.AddElement<UIComponent>();
            GameObject uiPrefab = Singleton<BundleManager>.Instance.LoadAsset<GameObject>
                ("prefab/" + "battle", "StateUI");
            uiCom.monsterStateUI = GameObject.Instantiate(uiPrefab);
            uiCom.monsterStateUI.transform.SetParent(UISystem.MonsterStateUIRoot, false);
            uiCom.monsterStateUI.SetActive(false);

            uiCom.StateUIPoint = SessionData.Position;
            uiCom.HpFrame = uiCom.monsterStateUI.transform.Find("Frame").GetComponent<Image>();
            uiCom.HpImage = uiCom.monsterStateUI.transform.Find("Value").GetComponent<Image>();
            uiCom.ShieldHpImage = uiCom.monsterStateUI.transform.Find("ShieldValue").GetComponent<Image>();
            // Own-camp monsters use mySideColor and all others enemySideColor; the fill image
            // takes this color.
            uiCom.color = SessionData.Camp == Singleton<GameData>.Instance.SelfSession.Camp ? uiCom.mySideColor : uiCom.enemySideColor;
            uiCom.monster = this;
            uiCom.HpImage.color = uiCom.color;
            // All three bars are widened to BloodWidth and keep their height; SetModelScale
            // repeats this after a scale change.
            uiCom.HpFrame.rectTransform.sizeDelta =
                new Vector2(SessionData.BloodWidth, uiCom.HpFrame.rectTransform.sizeDelta.y);
            uiCom.HpImage.rectTransform.sizeDelta =
                new Vector2(SessionData.BloodWidth, uiCom.HpImage.rectTransform.sizeDelta.y);
            uiCom.ShieldHpImage.rectTransform.sizeDelta =
                new Vector2(SessionData.BloodWidth, uiCom.HpImage.rectTransform.sizeDelta.y);
            // The bar can show in fog for the player's own camp and for the Center camp; all other
            // camps get false.
            uiCom.ShowInFog = SessionData.Camp == Singleton<GameData>.Instance.SelfSession.Camp
                || SessionData.Camp == CampType.Center ? true : false;

            UISystem uiSystem = Singleton<EntityManager>.Instance.GetSystem<UISystem>();
            // Copies the UISystem's ShowResidueHp delegate, which the SetBehitUI variants later
            // call with this component.
            uiCom.ShowResidueHp = uiSystem.ShowResidueHp;
        }

        /// <summary>
        /// Empty hook for subclasses that set up an animation component; it runs after the model
        /// loads and before InitCompleted plays a clip.
        /// </summary>
        protected virtual void InitAnimator()
        {

        }

        /// <summary>
        /// Gathers the model's renderers from FlagHandleObject, then for each renderer loads a blue
        /// material keyed "Mtl_&lt;name&gt;" and a red one keyed "Mtl_&lt;name&gt;_B". For a
        /// renderer named Body the keys are Mtl_Body and Mtl_Body_B. Lists are stored by renderer
        /// instance id. With no renderers, only the empty ExteriorComponent is added and the shared
        /// materials, transform and session stay unset.
        /// </summary>
        protected virtual void InitMaterial()
        {
            ExteriorComponent exteriorCom = this.AddElement<ExteriorComponent>();
            FlagHandleObject flagHandleObj = m_monsterGo.GetComponent<FlagHandleObject>();
            if (flagHandleObj != null && null != flagHandleObj.Renders)
            {
                exteriorCom.CurrentRender.AddRange(flagHandleObj.Renders);
                if (null != flagHandleObj.FightRenders)
                {
                    exteriorCom.FightRender.AddRange(flagHandleObj.FightRenders);
                }
            }
            if (exteriorCom.CurrentRender.Count > 0)
            {
                for (int i = 0; i < exteriorCom.CurrentRender.Count; i++)
                {
                    var render = exteriorCom.CurrentRender[i];
                    var renderId = render.GetInstanceID();
                    var blueMtlKey = "Mtl_" + render.name;
                    var blueMat = PoolManager.GetAssetOrCreatePool<Material>("prefab/monster", blueMtlKey);
                    if (blueMat != null)
                    {
                        List<Material> materials;
                        // A renderer id met again extends its list without adding a duplicate
                        // material; missing materials (null) are skipped.
                        var get = exteriorCom.BlueMaterial.TryGetValue(renderId, out materials);
                        if (get)
                        {
                            if (!materials.Contains(blueMat))
                            {
                                materials.Add(blueMat);
                            }
                        }
                        else
                        {
                            materials = new List<Material>();
                            materials.Add(blueMat);
                            exteriorCom.BlueMaterial.Add(renderId, materials);
                        }
                    }

                    var redMtlKey = "Mtl_" + render.name + "_B";
                    var redMat = PoolManager.GetAssetOrCreatePool<Material>("prefab/monster", redMtlKey);
                    if (redMat != null)
                    {
                        List<Material> materials;
                        var get = exteriorCom.RedMaterial.TryGetValue(renderId, out materials);
                        if (get)
                        {
                            if (!materials.Contains(redMat))
                            {
                                materials.Add(redMat);
                            }
                        }
                        else
                        {
                            materials = new List<Material>();
                            materials.Add(redMat);
                            exteriorCom.RedMaterial.Add(renderId, materials);
                        }
                    }
                }
                // Effect materials shared by all renderers: the hit flash, the ChangeSpeed overlay
                // and the link hit overlay used by ProcessHurt.
                exteriorCom.BeHitMaterial = PoolManager.GetAssetOrCreatePool<Material>("prefab/monster", "Mtl_MonsterBeHit_0");
                exteriorCom.ChangeSpeedMaterial = PoolManager.GetAssetOrCreatePool<Material>("prefab/monster", "kuangBao_buff");
                exteriorCom.BeHitLingHunLianJieMaterial = PoolManager.GetAssetOrCreatePool<Material>("prefab/monster", "lianxian_fashu1");

                exteriorCom.ExteriorTransform = m_monsterGo.transform;
                exteriorCom.Session = this;
                // Applies the material set for this camp now that both colour maps are filled.
                ExteriorSystem.SetCampMaterial(SessionData.Camp, exteriorCom);

                // OnBuffEnter only adds the ChangeSpeed material when an ExteriorComponent exists,
                // so a ChangeSpeed buff already active at this point gets its material here.
                if (HasBuffAttribute(BuffAttributeType.ChangeSpeed))
                {
                    ExteriorSystem.AddFightRenderMaterial(exteriorCom, exteriorCom.ChangeSpeedMaterial);
                }
            }
        }

        /// <summary>
        /// Queues the clip that matches the state at load time, the same clips OnWalkEnter and
        /// OnStandbyEnter/OnIdleEnter play; other states queue nothing here.
        /// </summary>
        protected virtual void InitCompleted()
        {
            if (SessionData.SessionState == SessionStateType.Walk)
            {
                PlayClip(2);
            }
            else if (SessionData.SessionState == SessionStateType.Idle)
            {
                PlayClip(1);
            }
        }

        /// <summary>
        /// Reuses an existing machine, registers seven states, then starts it; OnLoadEntityBegin
        /// enters BirthState right after this.
        /// </summary>
        protected virtual void InitState()
        {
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
            Fsm.Start();
        }

        protected virtual void InitSkill()
        {
            this.AddElement<SkillComponent>();
        }

        /// <summary>
        /// Queues every configured buff with an id above 0 and skips the rest, then adds the
        /// formation buff from the race session, if there is one.
        /// </summary>
        protected override void InitBuff()
        {
            this.AddElement<BuffComponent>();

            for (int i = 0; i < SessionData.ConfigData.BuffList.Count; i++)
            {
                int buffId = SessionData.ConfigData.BuffList[i];
                if (buffId > 0)
                {
                    PlayBuff(buffId, null);
                }
            }

            RaceSession rs = SessionData.RSession;
            if (rs != null)
            {
                // Stored in a field so ShowFormationBuffFx can find the effect to show when birth
                // ends.
                _formationBuffID = SessionData.PlayerSession.formationManager.GetRaceSessionFormationBuff(rs);
                if (_formationBuffID > 0)
                {
                    PlayBuff(_formationBuffID, null);
                }
            }
        }

        protected virtual void InitAI()
        {

        }

        /// <summary>
        /// Starts the body at the XZ position and forward projected to 2D (z becomes y), as a
        /// circle that collides by group with the configured PhyQuantity.
        /// </summary>
        protected virtual void InitPhysics()
        {
            SetPhysics();
            m_phyBody.Init(new Vector2(SessionData.Position.x, SessionData.Position.z),
                new Vector2(SessionData.Forward.x, SessionData.Forward.z),
                    CollisionSpaceType.GroupOnly,
                    CollisionShapeType.Circle,
                    SessionData.PhyQuantity);
        }

        /// <summary>
        /// Looks up BodyShape from BodySize in BattleData.BodyRadius, gets or adds the PhysicBody,
        /// and wires the contact, move, rotate and overlap callbacks defined below.
        /// </summary>
        protected void SetPhysics()
        {
            SessionData.BodyShape = Singleton<BattleData>.Instance.BodyRadius
                [SessionData.ConfigData.BodySize];
            m_phyBody = gameObject.GetComponent<PhysicBody>();
            if (!HasPhyBody)
            {
                m_phyBody = gameObject.AddComponent<PhysicBody>();
                // HasPhyBody gates every later physics call and the ShapeRadius setter, so it is
                // set before the radius is assigned below.
                HasPhyBody = true;
            }
            m_phyBody.OnContacting = OnContacting;
            m_phyBody.OnContactExit = OnContactExit;
            m_phyBody.OnPositionChange = OnPhysicaPositionChanging;
            m_phyBody.OnRotationChange = OnPhysicaRotationChanging;
            m_phyBody.OnPositionOverlap = OnPhysicaPositionOverlap;
            // Goes through the ShapeRadius setter, which writes the body radius only because
            // HasPhyBody is now true.
            ShapeRadius = SessionData.ConfigData.BodySize;
        }

        /// <summary>
        /// Keeps one limit record per monster type for each player. The first monster of a type
        /// creates the record with curCount 0 and totalCount from LimitNum, and each later one adds
        /// 1. It then signals the change and adds this type's Population to the camp.
        /// </summary>
        protected virtual void AddPopulation()
        {
            PlayerSessionData playerSessionData = SessionData.PlayerSession;
            MonsterLimitCountData monsterLimitCountData;
            if (playerSessionData.CurLimitNum.TryGetValue(SessionData.ConfigData.TypeId, out monsterLimitCountData))
            {
                monsterLimitCountData.curCount++;
            }
            else
            {
                monsterLimitCountData = new MonsterLimitCountData{curCount = 0, totalCount = SessionData.ConfigData.LimitNum};
                playerSessionData.CurLimitNum[SessionData.ConfigData.TypeId] = monsterLimitCountData;
            }
            Singleton<BattleSignal>.Instance.MonsterLimitCountSignal.Dispatch(playerSessionData.Id, SessionData.ConfigData.TypeId);
            Singleton<BattleData>.Instance.AddPopulation(SessionData.ConfigData.Population, SessionData.Camp);
        }

        /// <summary>
        /// Relies on the record AddPopulation created for this TypeId; the dictionary lookup throws
        /// if it is missing. Called once from OnDeathEnter.
        /// </summary>
        protected virtual void RemovePopulation()
        {
            PlayerSessionData playerSessionData = SessionData.PlayerSession;
            playerSessionData.CurLimitNum[SessionData.ConfigData.TypeId].curCount--;
            Singleton<BattleSignal>.Instance.MonsterLimitCountSignal.Dispatch(playerSessionData.Id, SessionData.ConfigData.TypeId);
            Singleton<BattleData>.Instance.RemovePopulation(SessionData.ConfigData.Population, SessionData.Camp);
        }

        /// <summary>
        /// True when the enum value is above 2 and is not ZhongLiZiYuan; OnDeathEnter uses this to
        /// decide whether the killer earns DeathMoney.
        /// </summary>
        public bool IsMonster(MonsterConfigData configData)
        {
            int attributeType = (int)configData.AttributeTypeEnum;
            return attributeType > 2
                && !(configData.AttributeTypeEnum == MonsterAttributeType.ZhongLiZiYuan);
        }

        /// <summary>
        /// Raises the hit flag on the exterior component, if there is one, for the hit material.
        /// </summary>
        protected void SetBehitExterior()
        {
            ExteriorComponent extComp = this.GetElement<ExteriorComponent>();
            if (extComp != null)
            {
                extComp.IsBeHit = true;
            }
        }

        /// <summary>
        /// Makes the health bar flash and redraws it through the ShowResidueHp delegate.
        /// </summary>
        protected void SetBehitUI()
        {
            UIComponent uiComp = this.GetElement<UIComponent>();
            if (uiComp != null)
            {
                uiComp.Shine = true;
                uiComp.ShowResidueHp(uiComp);
            }
        }

        /// <summary>
        /// Same as SetBehitUI but also sets the shield bar's fill before redrawing.
        /// </summary>
        protected void SetBehitUI(float fillAmount)
        {
            UIComponent uiComp = this.GetElement<UIComponent>();
            if (uiComp != null)
            {
                uiComp.Shine = true;
                uiComp.ShieldFillAmout = fillAmount;
                uiComp.ShowResidueHp(uiComp);
            }
        }

        /// <summary>
        /// Redraws the health bar without the flash; used after healing and after hits that skip
        /// the hit state.
        /// </summary>
        protected void SetWithOutBehitUI()
        {
            UIComponent uiComp = this.GetElement<UIComponent>();
            if (uiComp != null)
            {
                uiComp.ShowResidueHp(uiComp);
            }
        }

        /// <summary>
        /// Runs this monster's BeforeDamage buff triggers in turn, each getting the previous one's
        /// result; 100 halved by one trigger and raised by 10 by the next returns 60. A dead
        /// monster returns 0.
        /// </summary>
        public int BeforeDamage(SkillInstance skill, MonsterSessionData target, int damage)
        {
		    if (SessionData.IsDeath)
	        {
		        return 0;
	        }
            BuffComponent buffCom = this.GetElement<BuffComponent>();
            buffCom.ExcuteTrigger(delegate(BuffTrigger trigger)
            {
                damage = trigger.BeforeDamage(skill, target, damage);
            });
            return damage;
        }

        /// <summary>
        /// Lets this monster's buff triggers react to the final damage dealt; does nothing once
        /// dead.
        /// </summary>
        public void AfterDamage(SkillInstance skill, MonsterSessionData target, int damage)
        {
		    if (SessionData.IsDeath)
	        {
		        return;
	        }

            BuffComponent buffCom = this.GetElement<BuffComponent>();
            buffCom.ExcuteTrigger(delegate(BuffTrigger trigger)
            {
                trigger.AfterDamage(skill, target, damage);
            });
        }

        /// <summary>
        /// Splits damage when this monster is in a FaShu link list: the linked member with the most
        /// HP takes OtherRemoveHpPercent of the damage and this monster takes the rest. With 200
        /// damage and 0.3, the master takes 60 and this monster 140. The master can be this monster
        /// itself.
        /// </summary>
        public void ProcessHurt(MonsterSessionData attacker, SkillInstance skill, int damage)
        {
            FaShuSession ss = FaShu;
            int realDemage = damage;
            MonsterSession masterSession = null;

            if (ss != null)
            {
                LinkList linkList = ss.GetLinkListByNodeId(SessionData.Id);
                if (linkList != null)
                {
                    int temp = 0;
                    // temp starts at 0, so only members with HP above 0 can be chosen; on equal HP
                    // the one met first in MonsterDic stays.
                    foreach (MonsterSession monSession in Singleton<BattleData>.Instance.MonsterDic.Values)
                    {
                        if (linkList.Has(monSession.SessionData.Id)
                            && monSession.SessionData.Hp > temp)
                        {
                            temp = monSession.SessionData.Hp;
                            masterSession = monSession;
                        }
                    }
                    if (masterSession != null)
                    {
                        LinkNodeData linkNode = linkList.GetNodeData(masterSession.SessionData.Id);
                        if (linkNode != null)
                        {
                            // The share is truncated toward zero, so the remainder taken by this
                            // monster gets any fraction.
                            int hp = (int)(damage * linkNode.OtherRemoveHpPercent);
                            realDemage = damage - hp;

                            masterSession.BunkerBearing(attacker, skill, hp);

                            ExteriorComponent extComp = masterSession.GetElement<ExteriorComponent>();
                            if (extComp != null)
                            {
                                extComp.IsLingHunLianJieBeHit = true;
                            }
                        }
                    }
                }
            }

            // When this monster was itself the master and its share already left it at 0 HP, a
            // second hit would run BeforeDie and enter DeathState again, so it stops here.
            if (masterSession != null && masterSession.SessionData.Id == SessionData.Id
                && SessionData.Hp <= 0)
            {
                return;
            }

            BunkerBearing(attacker, skill, realDemage);
        }

        /// <summary>
        /// Damage to a monster inside a bunker goes to the bunker session's RemoveHp instead of its
        /// own HP.
        /// </summary>
        private void BunkerBearing(MonsterSessionData attacker, SkillInstance skill, int damage)
        {
            if (!SessionData.IsInBunker)
            {
                RemoveHp(damage, true, attacker);
            }
            else
            {
                ((DengLiZiPingZhangSession)SessionData.PingZhangData.Session).RemoveHp(damage, true, attacker);
            }
        }

        /// <summary>
        /// BeforeHurt triggers can change the damage in turn, HP is lowered and kept at 0 or more,
        /// and AfterHurt triggers get the changed amount. Then the hit state or a bar refresh
        /// follows, and death when HP reaches 0.
        /// </summary>
        public virtual void RemoveHp(int damage, bool showHitState, MonsterSessionData attacker)
        {
            BuffComponent buffCom = this.GetElement<BuffComponent>();
            if (buffCom != null)
            {
                buffCom.ExcuteTrigger(delegate (BuffTrigger trigger) {
                    damage = trigger.BeforeHurt(attacker, damage);
                });
            }

            SessionData.Hp -= damage;
            // Keeps HP at 0 or more, which is what lets the Hp == 0 test below detect a lethal
            // hit.
            SessionData.Hp = (SessionData.Hp < 0 ? 0 : SessionData.Hp);

            if (buffCom != null)
            {
                buffCom.ExcuteTrigger(delegate (BuffTrigger trigger) {
                    trigger.AfterHurt(attacker, damage);
                });
            }

            // With showHitState, BeHitState is entered first, so a lethal hit passes through the
            // hit state before the death change below.
            if (showHitState)
            {
                Fsm.ChangeState<BeHitState>(this, attacker == null ? null : attacker.Session);
            }
            else
            {
                // Outside the hit state the bar is still refreshed, except during Birth.
                if (SessionData.SessionState != SessionStateType.Birth)
                {
                    SetWithOutBehitUI();
                }
            }

            if (SessionData.Hp == 0)
            {
                if (buffCom != null)
                {
                    // BeforeDie triggers run while the buff component still exists; OnDeathEnter
                    // removes it.
                    buffCom.ExcuteTrigger(delegate(BuffTrigger trigger) {
                        trigger.BeforeDie();
                    });
                }

                Fsm.ChangeState<DeathState>(this, attacker == null ? null : attacker.Session);
            }
        }

        /// <summary>
        /// Kills at once without hurt triggers or the hit state, but still runs BeforeDie before
        /// DeathState.
        /// </summary>
        public void RemoveAllHp(MonsterSessionData attacker)
        {
            SessionData.Hp = 0;

            BuffComponent buffCom = this.GetElement<BuffComponent>();
            if (buffCom != null)
            {
                buffCom.ExcuteTrigger(delegate (BuffTrigger trigger) {
                    trigger.BeforeDie();
                });
            }

            Fsm.ChangeState<DeathState>(this, attacker == null ? null : attacker.Session);
        }

        /// <summary>
        /// Heals up to FullHp: HP 80 with FullHp 100 and value 50 ends at 100. The bar is refreshed
        /// unless the monster is still in Birth.
        /// </summary>
        public void AddHp(int value)
        {
            int addValue = SessionData.Hp + value;
            addValue = addValue > SessionData.FullHp ? SessionData.FullHp : addValue;
            SessionData.Hp = addValue;
            if (SessionData.SessionState != SessionStateType.Birth)
            {
                SetWithOutBehitUI();
            }
        }

        /// <summary>
        /// Sets a new maximum from config HP, HpLimitPercent and HpLimitSpecificValue, keeping the
        /// same HP ratio. HP 50/100 with config 200, percent 1.2 and 10 extra gives FullHp 250 and
        /// HP 125.
        /// </summary>
        public void SetHpLimit()
        {
            float hpPercent = (float)SessionData.Hp / SessionData.FullHp;
            SessionData.FullHp = (int)(SessionData.ConfigData.Hp * SessionData.HpLimitPercent + SessionData.HpLimitSpecificValue);
            SessionData.Hp = (int)(SessionData.FullHp * hpPercent);
        }

        /// <summary>
        /// Removes the body if one exists and always clears the flag and reference, so later
        /// physics calls become no-ops.
        /// </summary>
        public void RemovePhysic()
        {
            if (HasPhyBody)
            {
                m_phyBody.Remove();
            }
            HasPhyBody = false;
            m_phyBody = null;
        }

        /// <summary>
        /// Writes id 0 and Empty over the body's current footprint, undoing the occupancy mark.
        /// </summary>
        public void RemoveFindPath()
        {
            Singleton<AstarPathManager>.Instance.ChangeNodeObstacleLevel(SessionData.NavigationType, 0, 
                SessionData.Position, BodyLevelType.Empty, SessionData.BodyShape);
        }

        /// <summary>
        /// Destroys only the bar GameObject; the UIComponent itself stays attached.
        /// </summary>
        public void RemoveUI()
        {
            UIComponent uiComp = this.GetElement<UIComponent>();
            if (uiComp != null && uiComp.monsterStateUI != null)
            {
                GameObject.Destroy(uiComp.monsterStateUI);
            }
        }

        public void RemoveBuff()
        {
            this.RemoveElement<BuffComponent>();
        }

        public void RemoveSkill()
        {
            this.RemoveElement<SkillComponent>();
        }

        /// <summary>
        /// Resets the formation buff ids and clears the state machine; OnDeathExit calls this
        /// before DestorySelf.
        /// </summary>
        protected override void Release()
        {
            base.Release();
            _formationBuffFxID = 0;
            _formationBuffID = 0;
            Fsm.Clear();
        }

        /// <summary>
        /// Flags the data as null, returns the model to its pool and destroys the session
        /// GameObject.
        /// </summary>
        protected virtual void DestorySelf()
        {
            SessionData.IsNull = true;
            if(m_monsterGo != null)
                PoolManager.TakeIn(m_monsterGo);
            GameObject.Destroy(gameObject);
        }

        /// <summary>
        /// Queues the clip only if the animation component knows it; clip 5, which OnDeathEnter
        /// plays, also sets speed back to 1.
        /// </summary>
        public void PlayClip(int clipId, float clipSpeed = 1)
        {
            AnimationComponent aniComp = this.GetElement<AnimationComponent>();
            if (aniComp != null && aniComp.HasState(clipId))
            {
                if (clipId == 5)
                {
                    aniComp.Speed = 1;
                }
                aniComp.WaitForPlayStates.Enqueue(clipId);
            }
        }

        /// <summary>
        /// Fills skill instance data from this monster. TargetPosition is set only for a living
        /// attack target, so a dead or missing target leaves it at its default.
        /// </summary>
        protected virtual void SetSkillData(int skillId, InstanceData data)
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
            data.TargetSessionData = SessionData.AttackTargetData;
            data.BuffComponent = this.GetElement<BuffComponent>();
            if (SessionData.AttackTargetData != null && !SessionData.AttackTargetData.IsDeath)
            {
                data.TargetPosition = SessionData.AttackTarget.BodyPosition;
            }
            data.DemagePosition = SessionData.Position;
            data.SkillAttackPercent = SkillManager.Instance.GetConfigData(skillId).AttackPercent;
        }

        /// <summary>
        /// Queues a skill only when none is running, so a request made during another skill is
        /// dropped. Queuing also stops physics movement.
        /// </summary>
        public virtual void PlaySkill(int skillId)
        {
            SkillComponent skillCom = this.GetElement<SkillComponent>();
            if (skillCom != null && skillCom.RuningSkills.Count == 0)
            {
                skillCom.SessionData = SessionData;
                InstanceData data = new InstanceData();
                SetSkillData(skillId, data);
                data.SkillComponent = skillCom;
                skillCom.WaitForRunSkills.Enqueue(data);
                StopPhysicMove();
            }
        }

        /// <summary>
        /// Empties the running and waiting queues and stops the current skill, which lets a
        /// following PlaySkill go through.
        /// </summary>
        public void StopSkill()
        {
            SkillComponent skillCom = this.GetElement<SkillComponent>();
            if (skillCom != null)
            {
                skillCom.RuningSkills.Clear();
                skillCom.WaitForRunSkills.Clear();

                if (skillCom.CurrentSkill != null)
                {
                    skillCom.CurrentSkill.Stop();
                }
            }
        }

        /// <summary>
        /// Records the skill now running and turns toward a living target.
        /// </summary>
        public virtual void OnSkillEnter(InstanceData idata)
        {
            SkillComponent skillCom = this.GetElement<SkillComponent>();
            if (skillCom != null)
            {
                skillCom.CurrentSkill = idata.Skill;
            }

            if (idata.TargetSessionData != null && !idata.TargetSessionData.IsDeath)
            {
                RotateByTarget(idata.TargetSessionData.Position);
            }
        }

        /// <summary>
        /// After a skill with an id below BattleData.SkillIdArea the monster goes back to Idletate;
        /// other skills leave the state alone. Dead monsters are skipped.
        /// </summary>
        public virtual void OnSkillExit(InstanceData idata)
        {
            if (SessionData.IsDeath)
            {
                return;
            }
            if (idata.SkillId < Singleton<BattleData>.Instance.SkillIdArea)
            {
                idata.SelfSession.Fsm.ChangeState<Idletate>(idata.SelfSession, null);
            }
        }

        /// <summary>
        /// Keeps facing a living target for the whole skill.
        /// </summary>
        public virtual void OnSkillUpdate(InstanceData idata)
        {
            if (idata.TargetSessionData != null && !idata.TargetSessionData.IsDeath)
            {
                RotateByTarget(idata.TargetSessionData.Position);
            }
        }

        /// <summary>
        /// Clears the current skill. When the finished skill is 700141, the one BeginEnterBunker
        /// plays, it tells the bunker that the entry skill has ended. It then resets the AI
        /// interval.
        /// </summary>
        public virtual void OnSkillCdEnd(InstanceData idata)
        {
            SkillComponent skillCom = this.GetElement<SkillComponent>();
            if (skillCom != null)
            {
                skillCom.CurrentSkill = null;
            }

            if (idata.SkillId == 700141)
            {
                MonsterSession monsterSession = (MonsterSession)idata.SelfEntitySession;
                if (monsterSession.SessionData.IsInBunker)
    	        {
                    ((DengLiZiPingZhangSession)monsterSession.SessionData.PingZhangData.Session)
                        .AfterEnterPingZhangSkill(monsterSession);
                }
            }

            ResetAIUpdate();
        }

        /// <summary>
        /// Reuses the given instance data or makes a new one, points self and target at this
        /// monster and queues it for the buff component. Without a BuffComponent the request is
        /// dropped.
        /// </summary>
        public override void PlayBuff(int buffId, InstanceData insData)
        {
            BuffComponent buffCom = this.GetElement<BuffComponent>();
            if (buffCom != null)
            {
                InstanceData temp;
                if (insData != null)
                {
                    temp = insData;
                }
                else
                {
                    temp = new InstanceData();
                }

                temp.BuffId = buffId;
                temp.SelfSessionData = SessionData;
                temp.SelfEntitySessionData = SessionData;
                temp.SelfTransform = transform;
                temp.FxPosition = SessionData.Position;
                temp.FxRotation = SessionData.Rotation;
                temp.FxParent = BodyTransForm;
                temp.TargetRadius = ShapeRadius;
                temp.TargetSessionData = SessionData;
                temp.DemagePosition = SessionData.Position;
                temp.BuffComponent = buffCom;
                buffCom.WaitForRunBuffs.Enqueue(temp);
            }
        }

        /// <summary>
        /// Same as the other overload but targets targetMonster and leaves DemagePosition unset.
        /// </summary>
        public override void PlayBuff(int buffId, InstanceData insData, MonsterSessionData targetMonster)
        {
            BuffComponent buffCom = this.GetElement<BuffComponent>();
            if (buffCom != null)
            {
                InstanceData temp;
                if (insData != null)
                {
                    temp = insData;
                }
                else
                {
                    temp = new InstanceData();
                }

                temp.BuffId = buffId;
                temp.SelfSessionData = SessionData;
                temp.SelfEntitySessionData = SessionData;
                temp.SelfTransform = transform;
                temp.FxPosition = SessionData.Position;
                temp.FxRotation = SessionData.Rotation;
                temp.FxParent = BodyTransForm;
                temp.TargetRadius = ShapeRadius;
                temp.TargetSessionData = targetMonster;
                temp.BuffComponent = buffCom;
                buffCom.WaitForRunBuffs.Enqueue(temp);
            }
        }

        /// <summary>
        /// Returns the first of buffs 800002, 800003 and 800004 present on this monster, checked in
        /// that order, or null.
        /// </summary>
        public BuffInstance GetShieldBuff()
        {
            BuffInstance buff = GetBuff(800002);
            if(buff == null)
            {
                buff = GetBuff(800003);
            }
            if(buff == null)
            {
                buff = GetBuff(800004);
            }
            return buff;
        }

        /// <summary>
        /// Adds the ChangeSpeed overlay when such a buff starts; OnBuffExit removes the same
        /// material.
        /// </summary>
        public override void OnBuffEnter(InstanceData data)
        {
            if (data.Buff.AttributeType == BuffAttributeType.ChangeSpeed)
            {
                ExteriorComponent extComp = this.GetElement<ExteriorComponent>();
                if (extComp != null)
                {
                    ExteriorSystem.AddFightRenderMaterial(extComp, extComp.ChangeSpeedMaterial);
                }
            }
        }

        public override void OnBuffExit(InstanceData data)
        {
            if (data.Buff.AttributeType == BuffAttributeType.ChangeSpeed)
            {
                ExteriorComponent extComp = this.GetElement<ExteriorComponent>();
                if (extComp != null)
                {
                    ExteriorSystem.RemoveFightRenderMaterial(extComp, extComp.ChangeSpeedMaterial);
                }
            }
        }

        /// <summary>
        /// Reacts only to straight-line effect triggers from skill 700141. When the caster is in a
        /// bunker, it tells the bunker the entry effect has begun.
        /// </summary>
        public virtual void OnFightTriggerEnter(ITrigger trigger)
        {
            FxStraightLineTrigger fsLTrigger = trigger as FxStraightLineTrigger;
            InstanceData data = fsLTrigger == null ? null : fsLTrigger.Data as InstanceData;
            if (data != null && data.SkillId == 700141)
            {
                MonsterSession monsterSession = (MonsterSession)data.SelfEntitySession;
                if (monsterSession.SessionData.IsInBunker)
    	        {
                    ((DengLiZiPingZhangSession)monsterSession.SessionData.PingZhangData.Session)
                        .BeginEnterPingZhangEffect(monsterSession);
                }
            }
        }

        /// <summary>
        /// Matching end-of-effect notice for the same 700141 trigger, sent to the caster's bunker.
        /// </summary>
        public virtual void OnFightTriggerExit(ITrigger trigger)
        {
            FxStraightLineTrigger fsLTrigger = trigger as FxStraightLineTrigger;
            InstanceData data = fsLTrigger == null ? null : fsLTrigger.Data as InstanceData;
            if (data != null && data.SkillId == 700141)
            {
                MonsterSession monsterSession = (MonsterSession)data.SelfEntitySession;
                if (monsterSession.SessionData.IsInBunker)
    	        {
                    ((DengLiZiPingZhangSession)monsterSession.SessionData.PingZhangData.Session)
                        .AfterEnterPingZhangEffect(monsterSession);
                }
            }
        }

        /// <summary>
        /// Empty hook for subclasses, called when a fight trigger restarts.
        /// </summary>
        public virtual void OnFightTriggerReStart(ITrigger trigger)
        {

        }

        public virtual void OnFightTriggerAccumulative(ITrigger trigger)
        {

        }

        /// <summary>
        /// Scales the model by ModelPercent and snaps BodySize times ModelPercent to the closest
        /// BodyRadius key. With BodySize 0.5 and 1.2, 0.6 is wanted; keys 0.38, 0.5 and 0.8 are
        /// 0.22, 0.1 and 0.2 away, so 0.5 wins. An exact match stops the search. Radius, BodyShape
        /// and bar widths then follow.
        /// </summary>
        public void SetModelScale()
        {
            SessionData.LocalScale = Vector3.one * SessionData.ModelPercent;
            float configModelSize = SessionData.ConfigData.BodySize * SessionData.ModelPercent;
            // Large starting gap so the first key is always taken as the best so far.
            float min = 10000f;
            float actualyModelSize = ShapeRadius;
            foreach (KeyValuePair<float, BodyShapeType> pair in Singleton<BattleData>.Instance.BodyRadius)
            {
                if (configModelSize == pair.Key)
                {
                    actualyModelSize = pair.Key;
                    break;
                }
                else
                {
                    float sub = Mathf.Abs(pair.Key - configModelSize);
                    if (sub < min)
                    {
                        min = sub;
                        actualyModelSize = pair.Key;
                    }
                }
            }
            ShapeRadius = actualyModelSize;
            SessionData.BodyShape = Singleton<BattleData>.Instance.BodyRadius[ShapeRadius];

            UIComponent uiCom = this.GetElement<UIComponent>();
            if (uiCom != null)
            {
                uiCom.HpFrame.rectTransform.sizeDelta =
                new Vector2(SessionData.BloodWidth, uiCom.HpFrame.rectTransform.sizeDelta.y);
                uiCom.HpImage.rectTransform.sizeDelta =
                    new Vector2(SessionData.BloodWidth, uiCom.HpImage.rectTransform.sizeDelta.y);
                uiCom.ShieldHpImage.rectTransform.sizeDelta =
                    new Vector2(SessionData.BloodWidth, uiCom.HpImage.rectTransform.sizeDelta.y);
            }
        }

        /// <summary>
        /// Reads and writes the physics body radius; with no body it reads 0 and ignores writes.
        /// </summary>
        public float ShapeRadius
        {
            get
            {
                if (HasPhyBody)
                {
                    return m_phyBody.Radius;
                }
                return 0;
            }
            set
            {
                if (HasPhyBody)
                {
                    m_phyBody.Radius = value;
                }
            }
        }

        /// <summary>
        /// Physics movement helpers that do nothing without a body.
        /// </summary>
        public void StopPhysicMove()
        {
            if (HasPhyBody)
            {
                m_phyBody.StopMove();
            }
        }

        public void DisablePhysic()
        {
            if (HasPhyBody)
            {
                m_phyBody.DisablePhysic();
            }
        }

        public void EnablePhysic()
        {
            if (HasPhyBody)
            {
                m_phyBody.EnablePhysic();
            }
        }

        /// <summary>
        /// Nudges a body by dist along one axis chosen by randomNum, with the sign chosen by
        /// factor, and by a random amount in [-dist, dist] along the other axis. With dist 0.01,
        /// randomNum 0, factor 0 and randomDist 0.004, x moves -0.01 and y moves +0.004.
        /// </summary>
        private void SetPhysicBodyPosition(PhysicBody body, float dist)
        {
            float randomNum = RandomTool.Range(0, 2);
            float factor = RandomTool.Range(0, 2);
            float randomDist = dist;
            randomDist = RandomTool.Range(-randomDist, randomDist);
            if (factor == 0)
            {
                dist = -dist;
            }

            if (randomNum == 0)
            {
                body.SetPosition
                (
                    body.Position.x + dist,
                    body.Position.y + randomDist
                );
            }
            else
            {
                body.SetPosition
                (
                    body.Position.x + randomDist,
                    body.Position.y + dist
                );
            }
        }

        /// <summary>
        /// Both bodies are flagged as moved first. An Immovable or heavier body stays put and the
        /// other is nudged 0.01; with equal Quantity the final branch nudges both.
        /// </summary>
        protected void OnPhysicaPositionOverlap(PhysicBody body1, PhysicBody body2)
        {
            body1.PositionChanged = true;
            body2.PositionChanged = true;
            float dist = 0.01f;
            if (body1.Quantity == PhysicQuantityType.Immovable || body1.Quantity > body2.Quantity)
            {
                SetPhysicBodyPosition(body2, dist);
            }
            else if (body2.Quantity == PhysicQuantityType.Immovable || body2.Quantity > body1.Quantity)
            {
                SetPhysicBodyPosition(body1, dist);
            }
            else if (!body1.PositionChanged && body2.PositionChanged)
            {
                SetPhysicBodyPosition(body2, dist);
            }
            else if (body1.PositionChanged && !body2.PositionChanged)
            {
                SetPhysicBodyPosition(body1, dist);
            }
            else
            {
                SetPhysicBodyPosition(body1, dist);
                SetPhysicBodyPosition(body2, dist);
            }
        }

        /// <summary>
        /// Physics moved the body. Dead monsters ignore it. While walking, the method tracks low
        /// movement and trims passed waypoints, then moves the stored position and its A* occupancy
        /// to the new point.
        /// </summary>
        protected void OnPhysicaPositionChanging(Vector2 newPos)
        {
            if (SessionData.IsDeath)
            {
                return;
            }

            if (SessionData.SessionState == SessionStateType.Walk)
            {
                // Adds the XZ Manhattan distance of this step, rounded to 4 decimals, to the
                // running movement total.
                SessionData.MoveFrequency += Mathf.Abs(SessionData.Position.x - newPos.x) +
                    Mathf.Abs(SessionData.Position.z - newPos.y);
                SessionData.MoveFrequency = FloatTool.Round(SessionData.MoveFrequency, 4);
                if (SessionData.LastFindPathFrameIndex == 0)
                {
                    SessionData.LastFindPathFrameIndex = Singleton<BattleData>.Instance.FrameCount;
                }
                // Checks when the frames since LastFindPathFrameIndex exceed FindPathIntervalFrame
                // - 1; this method only sets that index while it is 0. Total movement of 0.01 or
                // less in that span marks low move frequency and drops the warning target.
                if (Singleton<BattleData>.Instance.FrameCount - SessionData.LastFindPathFrameIndex > SessionData.FindPathIntervalFrame - 1)
                {
                    if (SessionData.MoveFrequency <= 0.01f)
                    {
                        SessionData.IsMoveLowFrequency = true;
                        SessionData.WarningTargetData = null;
                    }
                    SessionData.MoveFrequency = 0;
                }

                // When the surroundings are walkable, a move target exists, the target lies more
                // than 90 degrees from forward and no contact blocks, leading waypoints are
                // removed up to the first one within 90 degrees of the target direction. If none
                // qualifies, nothing is removed.
                if (Singleton<AstarPathManager>.Instance.IsAroundWalkable(SessionData.NavigationType, SessionData.Position,
                    SessionData.BodyLevel, SessionData.BodyShape, SessionData.Id, 0, true) && SessionData.MoveTarget != Vector3.zero)
                {
                    Vector3 dir1 = SessionData.MoveTarget - SessionData.Position;
                    float dirDist = FloatTool.Round(Vector3.Angle(SessionData.Forward, dir1), 4);
                    if (dirDist > 90 && !SessionData.IsHasObstacle)
                    {
                        int arriveTargetIndex = 0;
                        if (SessionData.PathTargets.Count > 0)
                        {
                            for (int i = 0; i < SessionData.PathTargets.Count; i++)
                            {
                                Vector3 dir2 = SessionData.PathTargets[i] - SessionData.Position;
                                dirDist = FloatTool.Round(Vector3.Angle(dir2, dir1), 4);
                                if (dirDist < 90)
                                {
                                    arriveTargetIndex = i;
                                    break;
                                }
                            }

                            for (int i = 0; i < arriveTargetIndex; i++)
                            {
                                SessionData.PathTargets.RemoveAt(0);
                            }
                        }
                    }
                }
            }

            // Clears the old footprint before marking the new one, so nodes shared by both end up
            // marked as occupied instead of Empty.
            Vector3 newp = new Vector3(newPos.x, SessionData.Position.y, newPos.y);
            Singleton<AstarPathManager>.Instance.ChangeNodeObstacleLevel(SessionData.NavigationType, 0,
                SessionData.Position, BodyLevelType.Empty, SessionData.BodyShape);
            SessionData.Position = newp;
            Singleton<AstarPathManager>.Instance.ChangeNodeObstacleLevel(SessionData.NavigationType, SessionData.Id,
                SessionData.Position, SessionData.BodyLevel, SessionData.BodyShape);
        }

        protected void OnPhysicaRotationChanging(Quaternion newRot)
        {
            SessionData.Rotation = newRot;
        }

        /// <summary>
        /// Ignores contacts when dead or given null, and when this body is Immovable and outranks
        /// the other. While walking, a contact that MathTool.IsLeft places relative to Position and
        /// Right counts as an obstacle, and an AABox contact also flags low move frequency.
        /// </summary>
        protected void OnContacting(PhysicBody other)
        {
            if (SessionData.SessionState == SessionStateType.Death || other == null)
            {
                return;
            }

            if (m_phyBody.Quantity == PhysicQuantityType.Immovable && (m_phyBody.Quantity > other.Quantity))
            {
                return;
            }

            if (SessionData.SessionState == SessionStateType.Walk)
            {
                if (MathTool.IsLeft(SessionData.Position, SessionData.Right, new Vector3(other.Position.x, SessionData.Position.y, other.Position.y)))
                {
                    SessionData.IsHasObstacle = true;
                    if (other.Shape == CollisionShapeType.AABox)
                    {
                        SessionData.IsMoveLowFrequency = true;
                    }
                }
            }
        }

        /// <summary>
        /// Any contact ending clears the obstacle flag, even if another contact is still active.
        /// </summary>
        protected void OnContactExit(PhysicBody other)
        {
            SessionData.IsHasObstacle = false;
        }

        /// <summary>
        /// Stamps the frame the birth animation starts, for OnBirthRuning's timing, and records the
        /// map area at the spawn position.
        /// </summary>
        public virtual void OnBirthEnter(MonsterSession other)
        {
            SessionData.SessionState = SessionStateType.Birth;
            SessionData.AnimationFrameIndex = Singleton<BattleData>.Instance.FrameCount;
            SessionData.CurrentMapArea = Singleton<MapData>.Instance.GetAreaType
                (SessionData.TheHostGuestType, SessionData.Position);
        }

        /// <summary>
        /// Moves to Idletate once frames since birth reach the configured "Base Layer.Birth" end
        /// plus m_animatorTransFrame; without that config entry the monster stays in Birth.
        /// </summary>
        public virtual void OnBirthRuning(MonsterSession other)
        {
            if (SessionData.ConfigData.AnimationsEndFrames.ContainsKey("Base Layer.Birth") &&
            (Singleton<BattleData>.Instance.FrameCount - SessionData.AnimationFrameIndex >=
            SessionData.ConfigData.AnimationsEndFrames["Base Layer.Birth"] + m_animatorTransFrame))
            {
                Fsm.ChangeState<Idletate>(this, other);
            }
        }

        /// <summary>
        /// Shows the formation effect and runs AfterBirth buff triggers when birth ends.
        /// </summary>
        public virtual void OnBirthExit(MonsterSession other)
        {
            ShowFormationBuffFx();
            BuffComponent buffCom = this.GetElement<BuffComponent>();
            buffCom.ExcuteTrigger(delegate (BuffTrigger trigger)
            {
	            trigger.AfterBirth();
            });
        }

        /// <summary>
        /// Looks up the effect for this BodySize and falls back to size 0.38. It attaches the
        /// effect to the body at the foot position, or at HeadPoint plus offset when useOrgin is
        /// false, then sets it to always render and hands it to fog-of-war.
        /// </summary>
        protected virtual void ShowFormationBuffFx()
        {
            if (SessionData.RSession != null && _formationBuffID > 0)
            {
                ConfigData.BuffConfigData.BuffFxInfo info =
                      Singleton<ConfigDataManager<BuffConfigData>>.Instance.GetBuffFxInfo(_formationBuffID, SessionData.ConfigData.BodySize);
                    if (info == null)
                    {
                        info = Singleton<ConfigDataManager<BuffConfigData>>.Instance.GetBuffFxInfo(_formationBuffID, 0.38f);
                    }
                    if (info != null)
                    {
                        RenderObject ro = Singleton<RenderSystem>.Instance.AddRender(info.bundleName, info.assetName);
                        _formationBuffFxID = ro.Id;
                        ro.GameParent = BodyTransForm;
                        ro.Position = SessionData.ConfigData.footPosition;
                        if (!info.useOrgin)
                        {
                            ro.Position = new Vector3(0, SessionData.ConfigData.HeadPoint + info.offset, 0);
                        }
                        ro.Scale = new Vector3(info.scale, info.scale, info.scale);
                        ro.RType = RenderType.AlwaysRender;
                        Singleton<FOWSignal>.Instance.AddVisibleFxSignal.Dispatch(SessionData.Camp, ro);
                    }
            }
        }

        /// <summary>
        /// Standby plays the same clip id as idle.
        /// </summary>
        public virtual void OnStandbyEnter(MonsterSession other)
        {
            PlayClip(1);
        }

        public virtual void OnStandbyExit(MonsterSession other)
        {

        }

        public virtual void OnStandByRunning(MonsterSession other)
        {

        }

        /// <summary>
        /// Idle halts physics movement, plays the idle clip and clears path data so walking later
        /// starts from scratch.
        /// </summary>
        public virtual void OnIdleEnter(MonsterSession other)
        {
            StopPhysicMove();
            PlayClip(1);
            ClearAIWalkData();
        }

        public virtual void OnIdleRuning(MonsterSession other)
        {

        }

        public virtual void OnIdleExit(MonsterSession other)
        {
        }

        public virtual void OnWalkEnter(MonsterSession other)
        {
            PlayClip(2);
        }

        /// <summary>
        /// Walks toward the first waypoint, or the move target when none are left. Velocity is the
        /// flattened direction normalised times MoveSpeed times MoveSpeedPercent, rounded to 4
        /// decimals. Direction (3,0,4) with speed 5 and percent 1.2 gives (3.6,0,4.8). A waypoint
        /// is dropped once within ArrivePointDist; the final target never is.
        /// </summary>
        public virtual void OnWalkRuning(MonsterSession other)
        {
            if (SessionData.MoveTarget == Vector3.zero)
            {
                return;
            }

            // A new move target makes the old waypoints stale, so they are cleared once and the
            // flag reset.
            if (SessionData.IsNewMoveTarget)
            {
                SessionData.PathTargets.Clear();
                SessionData.IsNewMoveTarget = false;
            }
            Vector3 direction;
            Vector3 moveTarget;
            if (SessionData.PathTargets.Count > 0)
            {
                moveTarget = SessionData.PathTargets[0];
            }
            else
            {
                moveTarget = SessionData.MoveTarget;
            }
            direction = FloatTool.RoundVector3(moveTarget - SessionData.Position, 4);
            direction.y = 0;

            Vector3 v = FloatTool.RoundVector3(direction.normalized * SessionData.ConfigData.MoveSpeed *
                 SessionData.MoveSpeedPercent, 4);
            MoveByVelocity(v);
            RotateByForward(direction);
            if (MathTool.TransfromEnterDistance2D(SessionData.ArrivePointDist, SessionData.Position,
                ShapeRadius, moveTarget, 0) && SessionData.PathTargets.Count > 0)
            {
                SessionData.PathTargets.RemoveAt(0);
            }
        }

        public virtual void OnWalkExit(MonsterSession other)
        {
        }

        /// <summary>
        /// Attacking clears walk data so later walking starts fresh.
        /// </summary>
        public virtual void OnAttackEnter(MonsterSession other)
        {
            ClearAIWalkData();
        }

        public virtual void OnAttackRuning(MonsterSession other)
        {

        }

        public virtual void OnAttackExit(MonsterSession other)
        {
        }

        /// <summary>
        /// Ignored during Birth. Otherwise it flashes the bar and model, and drops the attack and
        /// warning targets when attacking a living ZhongLiZiYuan target.
        /// </summary>
        public virtual void OnBeHitEnter(MonsterSession other)
        {
            if (SessionData.SessionState != SessionStateType.Birth)
            {
                SetBehitUI();
                SetBehitExterior();
                if (SessionData.AttackTargetData != null 
                    && !SessionData.AttackTargetData.IsDeath 
                    && SessionData.AttackTargetData.ConfigData.AttributeTypeEnum == MonsterAttributeType.ZhongLiZiYuan)
                {
                    SessionData.AttackTargetData = null;
                    SessionData.WarningTargetData = null;
                }
            }
        }

        public virtual void OnBeHitRuning(MonsterSession other)
        {

        }

        public virtual void OnBeHitExit(MonsterSession other)
        {

        }

        /// <summary>
        /// Tears the monster down: formation effect, AfterDie triggers, FaShu link, killer reward,
        /// death signal and population, then the death clip, render, physics, A* footprint, bar,
        /// buffs and skills.
        /// </summary>
        public virtual void OnDeathEnter(MonsterSession other)
        {
            if (_formationBuffFxID > 0)
            {
                Singleton<FOWSignal>.Instance.RemoveVisibleFxIdSignal.Dispatch(_formationBuffFxID);
                Singleton<RenderSystem>.Instance.RemoveRender(_formationBuffFxID);
                _formationBuffFxID = 0;
            } 
            // AfterDie triggers must run here, before RemoveBuff at the end removes the buff
            // component.
            BuffComponent buffCom = this.GetElement<BuffComponent>();
            buffCom.ExcuteTrigger(delegate (BuffTrigger trigger) {
	            trigger.AfterDie();
            });

            if (FaShu != null)
            {
                LinkList linkList = FaShu.GetLinkListByNodeId(SessionData.Id);
                if (linkList != null)
                {
                    FaShu.DelNode(SessionData.Id);
                }
            }

            // Only a killer that passes IsMonster and has a player session gains DeathMoney as
            // energy, and the wealth signal fires.
            if (other != null && IsMonster(other.SessionData.ConfigData) && other.SessionData.PlayerSession != null)
            {
                other.SessionData.PlayerSession.AddEnergy(
                    SessionData.ConfigData.DeathMoney);
                Singleton<BattleSignal>.Instance.KillAddWealthSignal.Dispatch(this, SessionData.ConfigData.DeathMoney);
            }
            Singleton<BattleSignal>.Instance.MonsterDeathSignal.Dispatch(SessionData.Id);

            RemovePopulation();

            // Stamps the death frame so OnDeathRuning can time the death clip.
            SessionData.AnimationFrameIndex = Singleton<BattleData>.Instance.FrameCount;
            PlayClip(5);

            Singleton<FOWSignal>.Instance.RemoveVisibleMonsterRoSignal.Dispatch(SessionData.RenderId);
            Singleton<RenderSystem>.Instance.RemoveRender(SessionData.RenderId);
            RemovePhysic();
            RemoveFindPath();
            RemoveUI();
            RemoveBuff();
            RemoveSkill();
        }

        /// <summary>
        /// Moves to DestroyState once frames since death reach the configured "Base Layer.Death"
        /// end plus m_animatorTransFrame; without that entry the monster stays in Death.
        /// </summary>
        public virtual void OnDeathRuning(MonsterSession other)
        {
            if (SessionData.ConfigData.AnimationsEndFrames.ContainsKey("Base Layer.Death") &&
            (Singleton<BattleData>.Instance.FrameCount - SessionData.AnimationFrameIndex >=
            SessionData.ConfigData.AnimationsEndFrames["Base Layer.Death"] + m_animatorTransFrame))
            {
                Fsm.ChangeState<DestroyState>(this, other);
            }
        }

        /// <summary>
        /// Records the monster in MonsterDeathList, clears the state machine, returns the model and
        /// destroys the GameObject, then tells the map which race session lost it.
        /// </summary>
        public virtual void OnDeathExit(MonsterSession other)
        {
            Singleton<BattleData>.Instance.MonsterDeathList.Add(this);
            Release();
            DestorySelf();
            if (SessionData.RSession != null)
            {
                Singleton<MapSignal>.Instance.DeathMonsterSignal.Dispatch(SessionData.RSession.SessionData.Id, SessionData.Id);
            }
        }

        public virtual void OnDestroyEnter(MonsterSession other)
        {
        }

        public virtual void OnDestroyExit(MonsterSession other)
        {
        }

        public virtual void OnDestroyRuning(MonsterSession other)
        {
        }

        /// <summary>
        /// Idles the monster, stops its AI, physics and skills, and moves the model to
        /// float.MaxValue on x to hide it. It then targets the bunker and plays skill 700141, whose
        /// triggers and cooldown end call back into the bunker session.
        /// </summary>
        public void BeginEnterBunker(DengLiZiPingZhangSession session)
        {
            Fsm.ChangeState<Idletate>(this, null);
            SessionData.ResetAIDependance();
            AIComponent ai = this.GetElement<AIComponent>();
            ai.IsStop = true;
            StopPhysicMove();
            DisablePhysic();
            StopSkill();
	        if (m_monsterGo != null)
            {
		        m_monsterGo.transform.localPosition = new Vector3(float.MaxValue, 0, 0);
            }

            SessionData.AttackTargetData = session.SessionData;
            // StopSkill above empties the running queue, so PlaySkill, which ignores requests
            // while a skill runs, will queue this one.
            PlaySkill(700141);
        }

        public void AfterEnterPingZhangEffect(DengLiZiPingZhangSession session)
        {
        }

        /// <summary>
        /// Brings the model back and faces it along +1 on the second rotation axis for Host, -1
        /// otherwise. It then resumes AI with GeneralBunkerAI, keeping the previous behavior in
        /// BackupBehavior for OnExitBunker.
        /// </summary>
        public void AfterEnterPingZhangSkill(DengLiZiPingZhangSession dengLiZiPingZhangSession)
        {
            if (m_monsterGo != null)
            {
		        m_monsterGo.transform.localPosition = new Vector3(0, 0, 0);
            }
            PhyBody.SetRotation(0, SessionData.TheHostGuestType == HostGuestType.Host ? 1 : -1);

            SessionData.ResetAIDependance();
            AIComponent ai = this.GetElement<AIComponent>();
            ai.IsStop = false;
            ai.BackupBehavior = ai.CurBehavior;
            ai.CurBehavior = new GeneralBunkerAI();
        }

        /// <summary>
        /// Re-enables physics and puts back the behavior saved by AfterEnterPingZhangSkill,
        /// clearing the backup.
        /// </summary>
        public void OnExitBunker(DengLiZiPingZhangSession session)
        {
            EnablePhysic();
            SessionData.ResetAIDependance();
            this.GetElement<AIComponent>().CurBehavior = this.GetElement<AIComponent>().BackupBehavior;
            this.GetElement<AIComponent>().BackupBehavior = null;
        }

        /// <summary>
        /// Resets the AI's target data when the bunker moves.
        /// </summary>
        public void OnBunkerMoved(DengLiZiPingZhangSession session)
        {
            SessionData.ResetAIDependance();
        }
    }
}
