/*
 * Runs a monster whose state machine holds birth, idle, be-hit and death states. Its animation
 * component registers birth, idle and death clips, using end frames from its config, and hands
 * clip enter, exit and update callbacks to the shared AnimatorSystem. Entering idle queues two
 * attribute buffs, one for energy and one for HP. Leaving death clears the builder held by its
 * race session.
 */
using UnityEngine;
using BelriLix;
using ConfigData;
using SimpleECS;
using DG.Tweening;
namespace CellWar
{
    /// <summary>
    /// 能量塔怪物
    /// </summary>
    public class NengLiangTaSession : MonsterSession
    {
        public NengLiangTaSession() : base()
        {

        }

        #region NengLiangTa初始化

        protected override void InitState()
        {
            // The manager is created only when missing, so a second call adds states to the
            // existing one.
            if (m_fsm == null)
            {
                m_fsm = new FsmStateManager<MonsterSession>(this);
            }
            Fsm.Add<BirthState>();
            Fsm.Add<Idletate>();
            Fsm.Add<BeHitState>();
            Fsm.Add<DeathState>();
            // Started only after all four states are added.
            Fsm.Start();
        }

        protected override void InitAnimator()
        {
            base.InitAnimator();
            AnimationComponent component = AddElement<AnimationComponent>();
            component.Init(this, m_monsterGo.transform, SessionData.Id, "ActionId");
            // Each clip path doubles as the key into the config's end-frame table, so the config
            // needs an entry under each of these three paths.
            component.AddState("Base Layer.Birth", AnimatorParaName.Birth, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Birth"]);
            component.AddState("Base Layer.Idle", AnimatorParaName.Idle, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Idle"]);
            component.AddState("Base Layer.Death", AnimatorParaName.Death, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Death"]);
            AnimatorSystem animatorSystem = Singleton<EntityManager>.Instance.GetSystem<AnimatorSystem>();
            component.OnEnter = animatorSystem.OnAnimationEnter;
            component.OnExit = animatorSystem.OnAnimationExit;
            component.OnUpdate = animatorSystem.OnAnimationUpdate;
        }

        /// <summary>
        /// Left empty: this monster registers no skills.
        /// </summary>
        protected override void InitSkill()
        {
        }

        #endregion

        #region NengLiangTa更新
        public override void UpdateSession(int frameIndex)
        {
            base.UpdateSession(frameIndex);
        }

        #endregion

        #region NengLiangTa生命周期 OnEnter Start

        public override void OnIdleEnter(MonsterSession other)
        {
            base.OnIdleEnter(other);
            PlayBuff(BuffAttributeType.AddOrRemoveEnergy, null);
            PlayBuff(BuffAttributeType.AddOrRemoveHp, null);
        }

        public override void OnDeathEnter(MonsterSession other)
        {
            base.OnDeathEnter(other);
        }

        public override void OnDeathExit(MonsterSession other)
        {
            base.OnDeathExit(other);
            // Runs after the base exit, so the race session's builder is cleared last.
            RaceSystem.SetCurrentBuilderNull(SessionData.RSession);
        }

        #endregion
    }
}
