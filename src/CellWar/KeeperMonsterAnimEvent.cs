/*
 * Spawns pooled footstep effects for a monster. Initialize makes sure the left and right effect
 * pools exist. The two animation hooks take out the left or right effect, passing the monster's
 * transform. Each effect carries an AutoDestroyObject, so it is removed after m_fxLife seconds.
 */
namespace CellWar
{
    using BelriLix;
    using UnityEngine;

    public class KeeperMonsterAnimEvent : AnimationEvent
    {
        private float m_fxLife = 1f;

        public override void Initialize(MonsterSession monsterSession)
        {
            base.Initialize(monsterSession);

            // Each pool is created once per name, with 10 objects from "prefab/monster"; later
            // monsters reuse the existing pools.
            if(!PoolManager.Has("FX_Race04_M03_L_Foot"))
            {
                PoolManager.CreatePool("prefab/monster", "FX_Race04_M03_L_Foot", 10);
            }
            if (!PoolManager.Has("FX_Race04_M03_R_Foot"))
            {
                PoolManager.CreatePool("prefab/monster", "FX_Race04_M03_R_Foot", 10);
            }
        }

        public override void ActionOne()
        {
            ShowFootFx(true);
        }
        public override void ActionTwo()
        {
            ShowFootFx(false);
        }

        void ShowFootFx(bool isLeft)
        {
            // 不在视野内，跳出
            if (!Singleton<FOWLogic>.Instance.IsFxCanShow(monsterSession.transform.position)) return;

            GameObject fxGo = null;
            if (isLeft)
            {
                fxGo = PoolManager.TakeOut("FX_Race04_M03_L_Foot", monsterSession.transform);
            }
            else
            {
                fxGo = PoolManager.TakeOut("FX_Race04_M03_R_Foot", monsterSession.transform);
            }

            // LifeTime is set only when the component is first added, so a reused pooled object
            // keeps the value it already has.
            if (!PoolManager.HasComponent<AutoDestroyObject>(fxGo))
            {
                PoolManager.AddComponent<AutoDestroyObject>(fxGo).LifeTime = m_fxLife;
            }
        }
    }
}
