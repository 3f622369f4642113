/*
 * Gives a monster the default NormalAI and five animation states, and hangs the effect prefabs
 * listed on its model's FxHangingPoint component. The effects are attached once the model has
 * loaded and are cleaned up in Release. Each effect is renamed to its prefab's name when it is
 * created, and DestroyHangingPointFx later finds it by that name under its hanging point.
 * Destroying by name therefore depends on the load step having run first on the same
 * FxHangingPoint, which m_fxPoint keeps.
 */
using UnityEngine;
using BelriLix;
using SimpleECS;

namespace CellWar
{
    public class HeiMaoJingZhangSession : MonsterSession
    {
        /// <summary>
        /// FxHangingPoint found on the loaded model. It stays null when the model has none, and
        /// then DestroyHangingPointFx does nothing.
        /// </summary>
        protected FxHangingPoint m_fxPoint;

        public HeiMaoJingZhangSession()
        {

        }

        protected override void LoadGameObjectAsync()
        {
            base.LoadGameObjectAsync();
            // Must follow the base load, because it reads m_monsterGo, which the hanging-point
            // lookup needs.
            LoadHangingPointFx(m_monsterGo);
        }

        protected override void InitAI()
        {
            base.InitAI();
            AIComponent aiComponent = AddElement<AIComponent>();
            aiComponent.MonsterData = SessionData;
            aiComponent.Monster = this;
            aiComponent.InputData.SetData(this, SessionData, Singleton<BattleData>.Instance, Singleton<MapData>.Instance);
            // The output data is built from the input data, so the input must be set first.
            aiComponent.OutputData.SetData(aiComponent.InputData);
            aiComponent.CurBehavior = new NormalAI();
        }

        protected override void InitAnimator()
        {
            base.InitAnimator();
            AnimationComponent animCom = AddElement<AnimationComponent>();
            animCom.Init(this, m_monsterGo.transform, SessionData.Id, "ActionId");
            // Each state ties an animator path to an integer id and to its end frame, looked up in
            // config by the same path string.
            animCom.AddState("Base Layer.Birth", 0, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Birth"]);
            animCom.AddState("Base Layer.Idle", 1, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Idle"]);
            animCom.AddState("Base Layer.Walk", 2, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Walk"]);
            animCom.AddState("Base Layer.Death", 5, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Death"]);
            animCom.AddState("Base Layer.Skill1", 3, SessionData.ConfigData.AnimationsEndFrames["Base Layer.Skill1"]);
            AnimatorSystem animSys = Singleton<EntityManager>.Instance.GetSystem<AnimatorSystem>();
            // Animation callbacks are routed to the shared AnimatorSystem rather than handled
            // here.
            animCom.OnEnter = animSys.OnAnimationEnter;
            animCom.OnExit = animSys.OnAnimationExit;
            animCom.OnUpdate = animSys.OnAnimationUpdate;
        }

        protected void LoadHangingPointFx(GameObject go)
        {
            FxHangingPoint fxPoint = go.GetComponent<FxHangingPoint>();
            if (fxPoint != null)
            {
                m_fxPoint = fxPoint;
                if (fxPoint.FxPoints != null)
                {
                    for (int i = 0; i < fxPoint.FxPoints.Count; i++)
                    {
                        FxHangingPointAttribute attr = fxPoint.FxPoints[i];
                        // Passing false keeps the prefab's local transform relative to the hanging
                        // point; the next lines then reset it to sit exactly on the point.
                        GameObject fxTem = GameObject.Instantiate(attr.Fx, attr.FxPoint, false);
                        // Drops the clone suffix so DestroyHangingPointFx can find this child by
                        // the prefab's name.
                        fxTem.name = attr.Fx.name;
                        fxTem.transform.localPosition = Vector3.zero;
                        fxTem.transform.localRotation = Quaternion.identity;
                    }
                }
            }
        }

        protected void DestroyHangingPointFx()
        {
            if (m_fxPoint != null)
            {
                for (int i = 0; i < m_fxPoint.FxPoints.Count; i++)
                {
                    FxHangingPointAttribute attr = m_fxPoint.FxPoints[i];
                    // Transform.Find with a plain name searches only the direct children of the
                    // hanging point.
                    Transform trans = attr.FxPoint.Find(attr.Fx.name);
                    // Only effects removed on destroy are destroyed here; other life types are left alone
                    // and end on their own.
                    if (trans != null && attr.FxLifeType == HangingPointFxLifeType.DestroyRemove)
                    {
                        GameObject.Destroy(trans.gameObject);
                    }
                }
            }
        }

        protected override void Release()
        {
            base.Release();
            // Base release runs first, and then the hanging-point effects are removed.
            DestroyHangingPointFx();
        }
    }
}
