/*
 * Sets up a monster with NormalAI and five animation states: Birth 0, Idle 1, Walk 2, Skill1 3 and
 * Death 5. Each end frame is read from config under the same state path. The AI's output data is
 * built from its input data, and animation callbacks go to the shared AnimatorSystem.
 */
using UnityEngine;
using BelriLix;
using SimpleECS;

namespace CellWar
{
    public class KeBiSession : MonsterSession
    {
        public KeBiSession()
        {

        }

        protected override void InitAI()
        {
            base.InitAI();
            AIComponent aiComponent = AddElement<AIComponent>();
            aiComponent.MonsterData = SessionData;
            aiComponent.Monster = this;
            aiComponent.InputData.SetData(this, SessionData, Singleton<BattleData>.Instance, Singleton<MapData>.Instance);
            // Input must be set before the output is built from it.
            aiComponent.OutputData.SetData(aiComponent.InputData);
            aiComponent.CurBehavior = new NormalAI();
        }

        protected override void InitAnimator()
        {
            base.InitAnimator();
            AnimationComponent animCom = AddElement<AnimationComponent>();
            // The "ActionId" string is passed as the animator parameter name for this component.
            animCom.Init(this, m_monsterGo.transform, SessionData.Id, "ActionId");
            animCom.AddState("Base Layer.Birth", 0, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Birth"]);
            animCom.AddState("Base Layer.Idle", 1, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Idle"]);
            animCom.AddState("Base Layer.Walk", 2, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Walk"]);
            animCom.AddState("Base Layer.Death", 5, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Death"]);
            animCom.AddState("Base Layer.Skill1", 3, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Skill1"]);

            AnimatorSystem animSys = Singleton<EntityManager>.Instance.GetSystem<AnimatorSystem>();
            // Enter, exit and update events are handled by the shared system, not by this session.
            animCom.OnEnter = animSys.OnAnimationEnter;
            animCom.OnExit = animSys.OnAnimationExit;
            animCom.OnUpdate = animSys.OnAnimationUpdate;
        }
    }
}
