/*
 * Sets up a plain monster session: InitAI attaches an AIComponent driven by NormalAI, and
 * InitAnimator maps five clips to ids and routes their events to the shared AnimatorSystem.
 */
using BelriLix;
using ConfigData;
using SimpleSys;
using SimpleECS;
using UnityEngine;


namespace CellWar
{
    public class XiaoYanGuaiSession : MonsterSession
    {
        public XiaoYanGuaiSession():base(){ }

        protected override void InitAI()
        {
            base.InitAI();

            AIComponent ai = this.AddElement<AIComponent>();
            ai.MonsterData = this.SessionData;
            ai.Monster = this;
            // InputData must be set before OutputData, because OutputData.SetData reads from it.
            ai.InputData.SetData(this, SessionData,Singleton<BattleData>.Instance,Singleton<MapData>.Instance);
            ai.OutputData.SetData(ai.InputData);
            ai.CurBehavior = new NormalAI();
        }

        protected override void InitAnimator()
        {
            base.InitAnimator();
            AnimationComponent anim = this.AddElement<AnimationComponent>();
            anim.Init(this, m_monsterGo.transform,SessionData.Id, "ActionId");

            // Clip ids are Birth 0, Idle 1, Walk 2, Skill1 3 and Death 5; each end frame is read
            // from the config by layer path, so all five keys must exist.
            anim.AddState("Base Layer.Birth", 0, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Birth"]);
            anim.AddState("Base Layer.Idle", 1, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Idle"]);
            anim.AddState("Base Layer.Walk",2, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Walk"]);
            anim.AddState("Base Layer.Death",5, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Death"]);
            anim.AddState("Base Layer.Skill1", 3, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Skill1"]);

            AnimatorSystem animSystem = Singleton<EntityManager>.Instance.GetSystem<AnimatorSystem>();
            anim.OnEnter = animSystem.OnAnimationEnter;
            anim.OnExit = animSystem.OnAnimationExit;
            anim.OnUpdate = animSystem.OnAnimationUpdate;
        }
    }
}
