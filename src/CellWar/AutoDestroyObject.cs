/*
 * Removes its object once LifeTime seconds have passed since the latest enable. A pooled object
 * first signals that its transform should leave visibility tracking and then returns to the pool;
 * any other object is destroyed.
 */
namespace CellWar
{
    using UnityEngine;
    using BelriLix;

    public class AutoDestroyObject : MonoBehaviour
    {
        public bool AutoDestroy = true;
        public float LifeTime = 1.0f;

        private float m_spawnTime;

        void OnEnable()
        {
            m_spawnTime = Time.time;
        }

        void Update()
        {
            if (AutoDestroy == true)
            {
                if (Time.time > (m_spawnTime + LifeTime))
                {
                    // Restarts the timer so the removal does not repeat on later frames while the
                    // object stays enabled.
                    m_spawnTime = Time.time;
                    if (PoolManager.HasUsed(gameObject))
                    {
                        // 强制移除时，清除 视野飞行物
                        Singleton<FOWSignal>.Instance.RemoveVisibleFxTranSignal.Dispatch(transform);
                        PoolManager.TakeIn( gameObject );
                    }
                    else
                    {
                        GameObject.Destroy(gameObject);
                    }
                }
            }
        }
    }
}
