/*
 * Runs a monster that reacts to every monster death in the battle by playing buff 800022 with the
 * dead monster's data. It subscribes to MonsterDeathSignal when loading begins and unsubscribes in
 * Release. Its skill is marked continuous, restarts its Skill1 clip on each entry with the delay
 * count zeroed, and ends through the base only once there is no live target.
 */
using UnityEngine;
using BelriLix;
using SimpleECS;

namespace CellWar
{
    public class LueShiZheNvWangSession : MonsterSession
    {
        /// <summary>
        /// Data of the most recent dead monster, overwritten on each death event.
        /// </summary>
        private MonsterSessionData deathMonsterSession = null;

        public LueShiZheNvWangSession()
        {

        }

        protected override void OnLoadEntityBegin()
        {
            base.OnLoadEntityBegin();
            SessionData.IsSkillContinuity = true;
            // Registered here and removed in Release; without the removal the battle-wide signal
            // would keep calling this session.
            Singleton<BattleSignal>.Instance.MonsterDeathSignal.AddListener(SoulAbsorbEvent);
        }

        protected override void InitAI()
        {
            base.InitAI();
            AIComponent aiComponent = AddElement<AIComponent>();
            aiComponent.MonsterData = SessionData;
            aiComponent.Monster = this;
            aiComponent.InputData.SetData(this, SessionData, Singleton<BattleData>.Instance, Singleton<MapData>.Instance);
            aiComponent.OutputData.SetData(aiComponent.InputData);
            aiComponent.CurBehavior = new NormalAI();
        }

        protected override void InitAnimator()
        {
            base.InitAnimator();
            AnimationComponent animCom = AddElement<AnimationComponent>();
            animCom.Init(this, m_monsterGo.transform, SessionData.Id, "ActionId");
            animCom.AddState("Base Layer.Birth", 0, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Birth"]);
            animCom.AddState("Base Layer.Idle", 1, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Idle"]);
            animCom.AddState("Base Layer.Walk", 2, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Walk"]);
            animCom.AddState("Base Layer.Death", 5, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Death"]);
            animCom.AddState("Base Layer.Skill1", 3, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Skill1"]);

            AnimatorSystem animSys = Singleton<EntityManager>.Instance.GetSystem<AnimatorSystem>();
            animCom.OnEnter = animSys.OnAnimationEnter;
            animCom.OnExit = animSys.OnAnimationExit;
            animCom.OnUpdate = animSys.OnAnimationUpdate;
        }

        public override void OnSkillEnter(InstanceData idata)
        {
            //器技能的意思是在技能有效作用距离里总有怪物死亡都触发一次技能
            idata.DelayCDCount = 0;

            //暗夜女王的技能每次死亡都要重播
            AnimationComponent animCom = GetElement<AnimationComponent>();
            if (animCom != null)
            {
                // Asks the animation component to replay Skill1 even if that clip is already
                // playing.
                animCom.ReplayClipHash = Animator.StringToHash("Base Layer.Skill1");
            }
        }


        public override void OnSkillExit(InstanceData idata)
        {
            // While the target is still alive the base exit is skipped, so the skill does not end.
            if (SessionData.AttackTargetData == null ||
                SessionData.AttackTargetData.IsDeath)
            {
                base.OnSkillExit(idata);
            }
        }

        /// <summary>
        /// 灵魂吸收功能
        /// </summary>
        /// <param name="mCouId"></param>
        private void SoulAbsorbEvent(int mCouId)
        {
            // Only ids present in MonsterDic are handled; others are logged and ignored.
            if (!Singleton<BattleData>.Instance.MonsterDic.ContainsKey(mCouId))
            {
                Debug.Log("怪物列表出错 灵魂吸收功能出错");
                return;
            }
            else
            {
                // The same id is then used to read the monster's data from MonsterDataList.
                deathMonsterSession = Singleton<BattleData>.Instance.MonsterDataList[mCouId];
            }

           // Buff 800022 is played with a null second argument and the dead monster's data as the
           // third.
           PlayBuff(800022, null, deathMonsterSession);
        }

        protected override void Release()
        {
            base.Release();
            // Unsubscribes so deaths after release no longer reach this session.
            Singleton<BattleSignal>.Instance.MonsterDeathSignal.RemoveListener(SoulAbsorbEvent);
        }
    }
}
