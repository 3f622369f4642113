/*
 * Sets up a MonsterSession subtype by attaching two components during the base class's init hooks,
 * each after calling the base version. InitAI binds an AIComponent to this session, its
 * SessionData and the battle and map singletons, then starts it on NormalAI. InitAnimator
 * registers the animator states with their numeric ids and configured end frames, and forwards
 * enter, exit and update events to the AnimatorSystem.
 */
using System;
using UnityEngine;

using SimpleECS;
using BelriLix;
using DG.Tweening;

namespace CellWar
{
    public class DaYanGuaiSession : MonsterSession
    {
        public DaYanGuaiSession() : base()
        {
        }

        protected override void InitAI()
        {
            base.InitAI();
            AIComponent aiComponent = AddElement<AIComponent>();
            aiComponent.MonsterData = SessionData;
            aiComponent.Monster = this;
            aiComponent.InputData.SetData(this, SessionData, Singleton<BattleData>.Instance, Singleton<MapData>.Instance);
            // OutputData is built from InputData, so InputData has to be filled on the line above
            // first.
            aiComponent.OutputData.SetData(aiComponent.InputData);
            aiComponent.CurBehavior = new NormalAI();
        }

        protected override void InitAnimator()
        {
            base.InitAnimator();
            AnimationComponent animatorComponent = AddElement<AnimationComponent>();
            animatorComponent.Init(this, m_monsterGo.transform, SessionData.Id, "ActionId");
            // State ids used here are Birth 0, Idle 1, Walk 2, Skill1 3 and Death 5; no state
            // takes id 4.
            animatorComponent.AddState("Base Layer.Birth", 0, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Birth"]);
            animatorComponent.AddState("Base Layer.Idle", 1, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Idle"]);
            animatorComponent.AddState("Base Layer.Walk", 2, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Walk"]);
            animatorComponent.AddState("Base Layer.Death", 5, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Death"]);
            animatorComponent.AddState("Base Layer.Skill1", 3, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Skill1"]);
            AnimatorSystem system = Singleton<EntityManager>.Instance.GetSystem<AnimatorSystem>();
            animatorComponent.OnEnter = new Action<AnimationComponent, UnityEngine.AnimatorStateInfo>(system.OnAnimationEnter);
            animatorComponent.OnExit = new Action<AnimationComponent, UnityEngine.AnimatorStateInfo>(system.OnAnimationExit);
            animatorComponent.OnUpdate = new Action<AnimationComponent, UnityEngine.AnimatorStateInfo>(system.OnAnimationUpdate);
        }
    }
}
