/*
 * Serves as the base tower session. It starts in idle when loading begins, runs OnlyAttacklAI and
 * adds no animation component. Its UI stays visible in fog, and hit feedback is skipped during
 * birth. On death it plays a pooled explosion, frees its map slot, sends TowerPosReSetSignal and
 * moves the FSM to DestroyState.
 */
using UnityEngine;
using BelriLix;
using SimpleECS;

namespace CellWar
{
    /// <summary>
    /// 基础塔
    /// </summary>
    public class JiDiTaSession : MonsterSession
    {
        /// <summary>
        /// 等级地图位置Id
        /// </summary>
        public int MapPositionId;

        public JiDiTaSession()
        {

        }

        protected override void OnLoadEntityBegin()
        {
            base.OnLoadEntityBegin();
            Fsm.ChangeState<Idletate>(this);
        }

        protected override void InitAI()
        {
            base.InitAI();
            AIComponent aiComponent = AddElement<AIComponent>();
            aiComponent.MonsterData = SessionData;
            aiComponent.Monster = this;
            aiComponent.InputData.SetData(this, SessionData, Singleton<BattleData>.Instance, Singleton<MapData>.Instance);
            aiComponent.OutputData.SetData(aiComponent.InputData);
            aiComponent.CurBehavior = new OnlyAttacklAI();
        }

        protected override void InitAnimator()
        {
        }

        protected override void InitUI()
        {
            base.InitUI();
            UIComponent uiCom = GetElement<UIComponent>();
            uiCom.ShowInFog = true;
        }

        public override void OnSkillEnter(InstanceData idata)
        {
            // Does not call the base; it only records the skill on the SkillComponent, if there is
            // one.
            SkillComponent skillComponent = GetElement<SkillComponent>();

            if (skillComponent != null)
            {
                skillComponent.CurrentSkill = idata.Skill;
            }
        }


        /// <summary>
        /// 受击状态
        /// </summary>
        /// <param name="other"></param>
        public override void OnBeHitEnter(MonsterSession other)
        {
            // No hit UI or hit look while the tower is still in its Birth state.
            if (SessionData.SessionState != SessionStateType.Birth)
            {
                SetBehitUI();
                SetBehitExterior();
            }
        }

        public override void OnDeathEnter(MonsterSession other)
        {
            base.OnDeathEnter(other);

            if (Singleton<RenderSystem>.Instance.IsCanRender() && m_monsterGo != null)
            {
                // The explosion pool is created on first use, with 6 as its size argument, and
                // later deaths reuse it.
                if (!PoolManager.Has("FX_Explode"))
                {
                    PoolManager.CreatePool("prefab/monster", "FX_Explode", 6);
                }
                GameObject effect = PoolManager.TakeOut("FX_Explode", m_monsterGo.transform.position, m_monsterGo.transform.rotation);
                // The pooled effect is handed back after 1 second.
                FxSystem.AddAutoDestroyComponentByPool(effect, 1f);
            }

            //把在地图的地位置清掉
            Singleton<MapData>.Instance.DelMapPoint(MapPositionId);
            Singleton<MapSignal>.Instance.TowerPosReSetSignal.Dispatch(SessionData.Position, SessionData.ConfigData.TypeId);
            // The FSM moves to the destroy state only after the map slot and signal are handled.
            Fsm.ChangeState<DestroyState>(this);
        }
    }
}
