/*
 * Defines two monster sessions. ZhongLiZiYuanSession has no AI or skills. While owned by a player,
 * it pays that player energy or mana on a fixed frame cycle. On death it skips the base death
 * handling and instead switches to the killer's camp: it refills its health, recolours, turns to
 * face the new side, clears other units' targets on it and plays a configured buff.
 * ZhuanDiGongRenSession runs a skill chain. It starts with Skill2, which moves it to
 * SkillToPosition after a frame delay. When Skill2's cooldown ends it plays Skill3, and when
 * Skill3's cooldown ends it falls back to Skill1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BelriLix;
using SimpleSys;
using DG.Tweening;
using SimpleECS;

namespace CellWar
{
    public class ZhongLiZiYuanSession : MonsterSession
    {
        /// <summary>
        /// Counts frames since the last payout; it is compared against the cycle length cached from
        /// GameData.
        /// </summary>
        private int m_GetAssetTime = 0;
        private Transform fxTran = null;
        private int getEnergyTime;
        private int getEnergyCount;
        private ConfigData.CurrencyType getType;
        /// <summary>
        /// Buff id played on every change of owner. Its entry is also what restarts the Skill1 clip
        /// in OnBuffEnter.
        /// </summary>
        private int changeCampBuff;

        /// <summary>
        /// Starts in Idle and copies the resource settings once at load, so the payout cycle,
        /// amount, currency and buff id are fixed for this point.
        /// </summary>
        protected override void OnLoadEntityBegin()
        {
            base.OnLoadEntityBegin();
            this.Fsm.ChangeState<Idletate>(this);
            getEnergyTime = Singleton<GameData>.Instance.ResourcePointGetCurrencyCycle;
            getEnergyCount = Singleton<GameData>.Instance.ResourcePointGetCount;
            getType = Singleton<GameData>.Instance.ResourcePointCurrencyType;
            changeCampBuff = Singleton<GameData>.Instance.ResourcePointInvincibleId;
        }

        /// <summary>
        /// Finds the effect anchor under the model and makes sure both ownership-change effect
        /// pools exist, with two instances each, before OnDeathEnter takes from them. Facing is
        /// then set from the current owner.
        /// </summary>
        protected override void LoadGameObjectAsync()
        {
            base.LoadGameObjectAsync();
            fxTran = m_monsterGo.transform.Find("yuandian /Dummy010");
            if (!BelriLix.PoolManager.Has("nengyuan_lan"))
            {
                BelriLix.PoolManager.CreatePool("prefab/monster", "nengyuan_lan", 2);
            }

            if (!BelriLix.PoolManager.Has("nengyuan_hong"))
            {
                BelriLix.PoolManager.CreatePool("prefab/monster", "nengyuan_hong", 2);
            }

            SetSessionAngle();
        }

        /// <summary>
        /// This override and the three below replace base behaviour with nothing. The point is not
        /// counted as population, gets no skills, and has no AIComponent added here.
        /// </summary>
        protected override void AddPopulation()
        {
        }

        protected override void RemovePopulation()
        {
        }

        protected override void InitSkill()
        {
        }

        protected override void InitAI()
        {
        }
    
        /// <summary>
        /// Only Idle (parameter 1) and Skill1 (parameter 3) are registered, so AnimatorSystem
        /// tracks just these two states for this unit.
        /// </summary>
        protected override void InitAnimator()
        {
            base.InitAnimator();
            var animationComponent = AddElement<AnimationComponent>();
            animationComponent.Init(this, m_monsterGo.transform, this.SessionData.Id, "ActionId");
            animationComponent.AddState("Base Layer.Idle", 1, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Idle"]);
            animationComponent.AddState("Base Layer.Skill1", 3, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Skill1"]);

            var animatorSystem = Singleton<EntityManager>.Instance.GetSystem<AnimatorSystem>();
            animationComponent.OnEnter = animatorSystem.OnAnimationEnter;
            animationComponent.OnExit = animatorSystem.OnAnimationExit;
            animationComponent.OnUpdate = animatorSystem.OnAnimationUpdate;
        }

        /// <summary>
        /// The state UI sits 0.5 above or below the unit on y, depending on which half of the field
        /// it is on, mirrored between host and guest. Example: a point with local x above 0 gets
        /// Position minus (0,0.5,0) for the host, and Position plus (0,0.5,0) for the guest.
        /// </summary>
        protected override void InitUI()
        {
            base.InitUI();
            UIComponent uiCom = GetElement<UIComponent>();
            if(Singleton<GameData>.Instance.SelfSession.TheHostGuestType == HostGuestType.Host)
            {
                uiCom.StateUIPoint = this.transform.localPosition.x > 0 ? this.SessionData.Position - new Vector3(0, 0.5f, 0) : this.SessionData.Position + new Vector3(0, 0.5f, 0);
            }
            else if(Singleton<GameData>.Instance.SelfSession.TheHostGuestType == HostGuestType.Guest)
            {
                uiCom.StateUIPoint = this.transform.localPosition.x > 0 ? this.SessionData.Position + new Vector3(0, 0.5f, 0) : this.SessionData.Position - new Vector3(0, 0.5f, 0);
            }
        }

        /// <summary>
        /// Shifts the exterior 0.5 along local z toward the side the point stands on. It then loads
        /// or pools a gray material named after each renderer and stores it once per renderer
        /// instance id. The camp material is applied last.
        /// </summary>
        protected override void InitMaterial()
        {
            base.InitMaterial();
            ExteriorComponent exteriorCom = GetElement<ExteriorComponent>();

            var localofSet = this.transform.localPosition.x > 0 ? 0.5f : -0.5f;
            exteriorCom.ExteriorTransform.localPosition = new Vector3(0, 0, localofSet);
            if (exteriorCom.CurrentRender.Count > 0)
            {
                foreach (var render in exteriorCom.CurrentRender)
                {
                    var insId = render.GetInstanceID();
                    var materialName = "Mtl_" + render.name + "_G";
                    Material tempCM = BelriLix.PoolManager.GetAssetOrCreatePool<Material>("prefab/monster", materialName);
                    if (tempCM != null)
                    {
                        if (exteriorCom.GrayMaterial.TryGetValue(insId, out List<Material> material))
                        {
                            if(!material.Contains(tempCM))
                                material.Add(tempCM);
                        }
                        else
                        {
                            material = new List<Material>();
                            material.Add(tempCM);
                            exteriorCom.GrayMaterial.Add(insId, material);
                        }
                    }
                }
            }
            ExteriorSystem.SetCampMaterial(this.SessionData.Camp, exteriorCom);
        }

        void SetSessionAngle()
        {
            // Host-owned points face +x and guest-owned points face -x; LookRotation turns that
            // direction into the rotation.
            Vector3 dir = this.SessionData.TheHostGuestType == HostGuestType.Host ? Vector3.right : Vector3.left;
            OnPhysicaRotationChanging(Quaternion.LookRotation(dir));
        }

        /// <summary>
        /// Payout uses a strict comparison, so with a cycle of 100 the point pays on the 101st
        /// update after the last reset. The counter resets even when nothing is paid, which happens
        /// for the Center camp or when no player owns the point.
        /// </summary>
        public override void UpdateSession(int frameIndex)
        {
            base.UpdateSession(frameIndex);
            m_GetAssetTime++;
            if(m_GetAssetTime > getEnergyTime)
            {
                if(this.SessionData.Camp != CampType.Center)
                {
                    if(this.SessionData.PlayerSession != null)
                    {
                        switch (getType)
                        {
                            case ConfigData.CurrencyType.Energy:
                                this.SessionData.PlayerSession.AddEnergy(getEnergyCount);
                                break;
                            case ConfigData.CurrencyType.Mana:
                                this.SessionData.PlayerSession.AddMana(getEnergyCount);
                                break;
                        }
                        Singleton<BattleSignal>.Instance.CenterAssetAddWealthSignal.Dispatch(this, this.getType, this.getEnergyCount);
                    }
                }
                m_GetAssetTime = 0;
            }
        }

        /// <summary>
        /// The killer is paid DeathMoney as energy only when it is a monster with a player session.
        /// </summary>
        public override void OnDeathEnter(MonsterSession other)
        {
            if (other != null && IsMonster(other.SessionData.ConfigData) && other.SessionData.PlayerSession != null)
            {
                other.SessionData.PlayerSession.AddEnergy(this.SessionData.ConfigData.DeathMoney);
                Singleton<BattleSignal>.Instance.KillAddWealthSignal.Dispatch(this, this.SessionData.ConfigData.DeathMoney);
            }

            // Ownership moves to the killer's camp only when there is a killer; otherwise the
            // current owner is kept.
            if (other != null)
            {
                this.SessionData.Camp = other.SessionData.Camp;
                this.SessionData.TheHostGuestType = other.SessionData.TheHostGuestType;
                this.SessionData.PlayerSession = other.SessionData.PlayerSession;
            }

            // Facing follows the owner just assigned above.
            SetSessionAngle();

            ExteriorComponent exteriorCom = GetElement<ExteriorComponent>();
            if(exteriorCom != null)
            {
                exteriorCom.ClearMaterial();
                ExteriorSystem.SetCampMaterial(this.SessionData.Camp, exteriorCom);
                // The offset flips with the owner. A point with local x above 0 gets 0.5 under a
                // host owner and -0.5 under a guest owner, and the reverse on the other side.
                var localofSet = 0f;
                if (this.transform.localPosition.x > 0)
                {
                    localofSet = this.SessionData.TheHostGuestType == HostGuestType.Guest ? -0.5f : 0.5f;
                }
                else
                {
                    localofSet = this.SessionData.TheHostGuestType == HostGuestType.Guest ? 0.5f : -0.5f;
                }
                exteriorCom.ExteriorTransform.localPosition = new Vector3(0, 0, localofSet);
            }
            // Health is refilled instead of the unit going away. OnDeathRuning and OnDeathExit
            // below are empty, so the point stays in play under its new camp.
            SessionData.Hp = SessionData.FullHp;

            UIComponent uiCom = GetElement<UIComponent>();
            if(uiCom != null)
            {
                // Colour is chosen relative to the local player's camp. The bar is reset to full,
                // but the state UI is hidden.
                uiCom.color = this.SessionData.Camp == Singleton<GameData>.Instance.SelfSession.Camp ? uiCom.mySideColor : uiCom.enemySideColor;
                uiCom.FillAmount = 1;
                uiCom.monsterStateUI.SetActive(false);
            }

            if (Singleton<RenderSystem>.Instance.IsCanRender())
            {
                // Uses nengyuan_lan when the new owner matches the local player's camp and
                // nengyuan_hong otherwise. The effect is spawned only when rendering is enabled.
                string fxName = this.SessionData.Camp == Singleton<GameData>.Instance.SelfSession.Camp ? "nengyuan_lan" : "nengyuan_hong";
                var go = BelriLix.PoolManager.TakeOut(fxName, this.fxTran);
                FxSystem.AddAutoDestroyComponentByPool(go, 1);
            }

            // Other units attacking or watching this point have that target data cleared. AISystem
            // then treats them as targetless and ticks their behaviour on its next update.
            foreach (var item in Singleton<BattleData>.Instance.MonsterDic.Values)
            {
                if (item.SessionData.Id != this.SessionData.Id)
                {
                    if (item.SessionData.AttackTarget != null && item.SessionData.AttackTarget.SessionData.Id == this.SessionData.Id)
                    {
                        item.SessionData.AttackTargetData = null;
                    }

                    if (item.SessionData.WarningTarget != null && item.SessionData.WarningTarget.SessionData.Id == this.SessionData.Id)
                    {
                        item.SessionData.WarningTargetData = null;
                    }
                }
            }

            // OnBuffEnter below reacts to this id by returning to Idle and replaying the Skill1
            // clip.
            PlayBuff(this.changeCampBuff, null);

            // The tip carries the new owner's side and whether the point lies at positive x.
            Singleton<BattleSignal>.Instance.CenterAssetTipSignal.Dispatch(SessionData.TheHostGuestType, SessionData.Position.x > 0);
        }

        public override void OnDeathRuning(MonsterSession other)
        {
        }

        public override void OnDeathExit(MonsterSession other)
        {
        }

        public override void OnBuffEnter(InstanceData data)
        {
            base.OnBuffEnter(data);
            if(data.Buff.Id == changeCampBuff)
            {
                Fsm.ChangeState<Idletate>(this);
                PlayClip(3, 1);
            }
        }
    }

    public class ZhuanDiGongRenSession : MonsterSession
    {
        /// <summary>
        /// Battle frame at which Skill2 started; the move waits m_skill2MoveFrameCount frames from
        /// here.
        /// </summary>
        public int m_skill2MoveStartFrameIndex;
        /// <summary>
        /// Delay before the Skill2 move. After the move it becomes int.MaxValue, so the frame
        /// difference can no longer reach it unless this public field is reassigned.
        /// </summary>
        public int m_skill2MoveFrameCount = 20;

        protected override void OnLoadEntityBegin()
        {
            base.OnLoadEntityBegin();
            // Making Skill2 the current skill begins the Skill2, Skill3, Skill1 chain that
            // OnSkillCdEnd drives.
            this.SessionData.CurSkillData = this.SessionData.Skill2Data;
        }

        /// <summary>
        /// Gives this unit an AIComponent whose input reads its own session, battle and map data,
        /// with ZhuanDiGongRenAI as the behaviour that AISystem ticks.
        /// </summary>
        protected override void InitAI()
        {
            base.InitAI();
            var aiComponent = AddElement<AIComponent>();
            aiComponent.MonsterData = this.SessionData;
            aiComponent.Monster = this;
            aiComponent.InputData.SetData(this, this.SessionData, Singleton<BattleData>.Instance, Singleton<MapData>.Instance);
            aiComponent.OutputData.SetData(aiComponent.InputData);
            aiComponent.CurBehavior = new ZhuanDiGongRenAI();
        }

        /// <summary>
        /// Registers each state with its Animator parameter and configured end frame. Parameters 3,
        /// 4 and 6 (Skill1 to Skill3) keep their end frames unscaled in AnimatorSystem.
        /// </summary>
        protected override void InitAnimator()
        {
            base.InitAnimator();
            var animationComponent = AddElement<AnimationComponent>();
            animationComponent.Init(this, m_monsterGo.transform, this.SessionData.Id, "ActionId");
            animationComponent.AddState("Base Layer.Birth", 0, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Birth"]);
            animationComponent.AddState("Base Layer.Idle", 1, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Idle"]);
            animationComponent.AddState("Base Layer.Walk", 2, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Walk"]);
            animationComponent.AddState("Base Layer.Death", 5, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Death"]);
            animationComponent.AddState("Base Layer.Skill1", 3, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Skill1"]);
            animationComponent.AddState("Base Layer.Skill2", 4, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Skill2"]);
            animationComponent.AddState("Base Layer.Skill3", 6, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Skill3"]);
            var animatorSystem = Singleton<EntityManager>.Instance.GetSystem<AnimatorSystem>();
            animationComponent.OnEnter = animatorSystem.OnAnimationEnter;
            animationComponent.OnExit = animatorSystem.OnAnimationExit;
            animationComponent.OnUpdate = animatorSystem.OnAnimationUpdate;
        }

        /// <summary>
        /// Applies only to skills with a positive MoveDistance and a live warning target. The point
        /// lies MoveDistance along the rounded unit direction to that target. Example: self at
        /// (0,0,0), target at (3,0,4) and MoveDistance 2 give direction (0.6,0,0.8) and point
        /// (1.2,0,1.6), before FloatTool rounding.
        /// </summary>
        void SetFxTargetPos(InstanceData data)
        {
            var skillData = SkillManager.Instance.GetConfigData(data.SkillId);
            if (skillData.MoveDistance > 0 && this.SessionData.WarningTargetData != null && !this.SessionData.WarningTargetData.IsDeath)
            {
                var dir = FloatTool.RoundVector3((this.SessionData.WarningTargetData.Position - this.SessionData.Position).normalized);
                var targetPos = this.SessionData.Position + FloatTool.RoundVector3(dir * FloatTool.Round(skillData.MoveDistance));

                data.FxToTargetPosition = targetPos;
                data.SkillToPosition = data.FxToTargetPosition;
            }
        }

        protected override void SetSkillData(int skillId, InstanceData data)
        {
            base.SetSkillData(skillId, data);
            SetFxTargetPos(data);
        }


        public override void OnSkillEnter(InstanceData idata)
        {
            base.OnSkillEnter(idata);
            if (idata.SkillId == this.SessionData.Skill2Data.SkillId)
            {
                m_skill2MoveStartFrameIndex = Singleton<BattleData>.Instance.FrameCount;
            }
        }

        /// <summary>
        /// The delay check runs on every skill update. Once the frames since the Skill2 start reach
        /// the delay, the unit moves to SkillToPosition and the delay is pushed to int.MaxValue.
        /// </summary>
        public override void OnSkillUpdate(InstanceData idata)
        {
            base.OnSkillUpdate(idata);
            if (Singleton<BattleData>.Instance.FrameCount - m_skill2MoveStartFrameIndex >= m_skill2MoveFrameCount)
            {
                idata.SelfSession.MoveByTarget(idata.SkillToPosition);
                m_skill2MoveFrameCount = int.MaxValue;
            }
        }

        /// <summary>
        /// Base exit handling runs for every skill except Skill2.
        /// </summary>
        public override void OnSkillExit(InstanceData idata)
        {
            if (idata.SkillId != this.SessionData.Skill2Data.SkillId)
            {
                base.OnSkillExit(idata);
            }
        }

        /// <summary>
        /// Skill2's cooldown end clears the path targets and immediately plays Skill3. Skill3's
        /// cooldown end makes Skill1 the current skill, which is what RuningAI plays from then on.
        /// </summary>
        public override void OnSkillCdEnd(InstanceData idata)
        {
            base.OnSkillCdEnd(idata);
            if (idata.SkillId == this.SessionData.Skill2Data.SkillId)
            {
                idata.SelfSession.SessionData.PathTargets.Clear();

                this.SessionData.CurSkillData = this.SessionData.Skill3Data;
                this.PlaySkill(this.SessionData.CurSkillData.SkillId);
            }
            else if (idata.SkillId == this.SessionData.Skill3Data.SkillId)
            {
                this.SessionData.CurSkillData = this.SessionData.Skill1Data;
            }
        }

        /// <summary>
        /// While Skill2 is current, attacking sets IsDigTheGround and calls FaShu.DelNode with this
        /// unit's id. OnAttackExit clears the flag whichever skill was used.
        /// </summary>
        public override void OnAttackEnter(MonsterSession other)
        {
            base.OnAttackEnter(other);
            if (this.SessionData.CurSkillData == this.SessionData.Skill2Data)
            {
                this.SessionData.IsDigTheGround = true;
                FaShu.DelNode(this.SessionData.Id);
            }
        }

        public override void OnAttackExit(MonsterSession other)
        {
            base.OnAttackExit(other);
            this.SessionData.IsDigTheGround = false;
        }
    }
}
