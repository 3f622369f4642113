/*
 * A basic monster session that plugs a NormalAI behavior into an AI component and registers five
 * animator states: birth, idle, walk, skill 1 and death. Unlike the shielded session, it adds no
 * Skill2 state and no animation-event component. Both overrides call the base method first, and
 * the animator callbacks are routed to the shared AnimatorSystem.
 */
namespace CellWar
{
    using BelriLix;
    using ConfigData;
    using SimpleECS;
    using System;
    using UnityEngine;

    public class DaoCaoRenSession : MonsterSession
    {
        public DaoCaoRenSession()
        {
        }

        protected override void InitAI()
        {
            base.InitAI();
            AIComponent element = base.AddElement<AIComponent>();
            element.MonsterData = base.SessionData;
            element.Monster = this;
            // Input data must be set before OutputData.SetData, which copies monsterData from it.
            element.InputData.SetData(this, base.SessionData, Singleton<BattleData>.Instance, Singleton<MapData>.Instance);
            element.OutputData.SetData(element.InputData);
            element.CurBehavior = new NormalAI();
        }

        protected override void InitAnimator()
        {
            base.InitAnimator();
            AnimationComponent animator = base.AddElement<AnimationComponent>();
            // Action ids match those used by the other monster sessions (Birth 0, Idle 1, Walk 2,
            // Skill1 3, Death 5), so PlayClip numbers mean the same states.
            animator.Init(this, base.m_monsterGo.transform, base.SessionData.Id, "ActionId");
            animator.AddState("Base Layer.Birth", 0, base.SessionData.ConfigData.AnimationsEndFrames["Base Layer.Birth"]);
            animator.AddState("Base Layer.Idle", 1, base.SessionData.ConfigData.AnimationsEndFrames["Base Layer.Idle"]);
            animator.AddState("Base Layer.Walk", 2, base.SessionData.ConfigData.AnimationsEndFrames["Base Layer.Walk"]);
            animator.AddState("Base Layer.Death", 5, base.SessionData.ConfigData.AnimationsEndFrames["Base Layer.Death"]);
            animator.AddState("Base Layer.Skill1", 3, base.SessionData.ConfigData.AnimationsEndFrames["Base Layer.Skill1"]);
            AnimatorSystem system = Singleton<EntityManager>.Instance.GetSystem<AnimatorSystem>();
            animator.OnEnter = new Action<AnimationComponent, AnimatorStateInfo>(system.OnAnimationEnter);
            animator.OnExit = new Action<AnimationComponent, AnimatorStateInfo>(system.OnAnimationExit);
            animator.OnUpdate = new Action<AnimationComponent, AnimatorStateInfo>(system.OnAnimationUpdate);
        }
    }
}
