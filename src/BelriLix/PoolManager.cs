/*
 * Static registry that keys object pools by asset name and remembers which pool each object taken
 * out through TakeOut came from, so callers only pass the object back. TakeOut asks the named
 * PoolObject for an instance and records its instance ID against the pool name. TakeIn looks that
 * name up, returns the object to that pool and forgets the ID. Init must run before CreatePool,
 * since pools build their nodes under the root it creates. ClearNullObject, called repeatedly,
 * periodically drops IDs of destroyed objects or of pools that no longer exist, and a separate
 * name-to-bundle table lets assets be loaded again by name alone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BelriLix
{
    /// <summary>
    /// 对象池通用管理
    /// </summary>
    public class PoolManager
    {
        /// <summary>
        /// 已创建的对象池
        /// </summary>
        private static Dictionary<string, PoolObject> m_poolObjects = new Dictionary<string, PoolObject>();

        /// <summary>
        /// 已被取走的对象的实际ID和对应对象池名称
        /// </summary>
        private static Dictionary<int, string> m_usedObjects = new Dictionary<int, string>();

        /// <summary>
        /// 实例化池的根对象
        /// </summary>
        private static GameObject m_poolRoot;

        /// <summary>
        /// 不明确用户是否会傻逼的将池对象销毁的待clear对象,所以每次在取池对象时都要判断一下是否为空
        /// 为空后接着判断当前对象是否还在usedList,如果没有,那就不管了,如果还在,就将其移出usedList,以免外界因为还持有这个对象而无法释放
        /// </summary>
        private static List<int> m_nullObjects = new List<int>();

        /// <summary>
        /// 资源对象池，key为assetInstance，value为bundle名
        /// </summary>
        private static Dictionary<string, string> m_assetPaths = new Dictionary<string, string>();

        /// <summary>
        /// 是否自动增加池大小
        /// </summary>
        private static bool m_autoIncrease = true;

        /// <summary>
        /// 异步加载时首次等待时间
        /// </summary>
        private static float m_delayTime = 0;

        /// <summary>
        /// 异步加载时每个对象间的等待时间
        /// </summary>
        private static float m_intervalTime = 0;

        /// <summary>
        /// 清空池对象间隔帧数
        /// </summary>
        private static int m_clearNullObjectInterval = 3000;
        private static int m_frameCounter = 0;

        /// <summary>
        /// 是否含有数据
        /// </summary>
        public static bool Has(string name)
        {
            return m_poolObjects.ContainsKey(name);
        }

        public static bool HasUsed(GameObject go)
        {
            // True only while the object is out through TakeOut and not yet taken back in.
            return m_usedObjects.ContainsKey(go.GetInstanceID());
        }

        /// <summary>
        /// Goes from the object's instance ID to its pool name and then to the pool. An object that
        /// is not currently out, or whose pool was removed, yields false; GetComponent and
        /// AddComponent below follow the same route and yield null in those cases.
        /// </summary>
        public static bool HasComponent<T>(GameObject go) where T : MonoBehaviour
        {
            if (HasUsed(go))
            {
                int id = go.GetInstanceID();
                string name = m_usedObjects[id];

                if (Has(name))
                {
                    PoolObject poolObject = m_poolObjects[name];

                    return poolObject.HasComponent<T>(go);
                }
            }

            return false;
        }

        public static T GetComponent<T>(GameObject go) where T : MonoBehaviour
        {
            if (HasUsed(go))
            {
                int id = go.GetInstanceID();
                string name = m_usedObjects[id];

                if (Has(name))
                {
                    PoolObject poolObject = m_poolObjects[name];

                    return poolObject.GetComponent<T>(go);
                }
            }

            return null;
        }

        /// <summary>
        /// Adding through the pool lets it cache the component under the object's ID, so later
        /// calls on the same instance return that component instead of adding another.
        /// </summary>
        public static T AddComponent<T>(GameObject go) where T : MonoBehaviour
        {
            if (HasUsed(go))
            {
                int id = go.GetInstanceID();
                string name = m_usedObjects[id];

                if (Has(name))
                {
                    PoolObject poolObject = m_poolObjects[name];

                    return poolObject.AddComponent<T>(go);
                }
            }

            return null;
        }

        /// <summary>
        /// 初始化池输入延迟时间
        /// </summary>
        public static void Init(float delayTime = 0, float intervalTime = 0, bool autoIncrease = true)
        {
            var root = new GameObject("PoolRoot");

            root.transform.position = Vector3.zero;
            root.transform.localRotation = Quaternion.identity;
            // DontDestroyOnLoad keeps the root, and every pooled instance parented under it, alive
            // across scene loads.
            Object.DontDestroyOnLoad(root);
            m_poolRoot = root;
            m_delayTime = delayTime;
            m_intervalTime = intervalTime;
            m_autoIncrease = autoIncrease;
        }


        /// <summary>
        /// 创建池
        /// </summary>
        public static void CreatePool(string bundleName,string name, int poolSize)
        {
            // A name that already has a pool is ignored, even if bundleName or poolSize differ.
            if (!Has(name))
            {
                PoolObject poolObject = new PoolObject();

                // Delay and interval are passed as 0 because Preload instantiates everything
                // synchronously and never waits.
                poolObject.Init(bundleName, name, m_autoIncrease, poolSize, 0, 0, m_poolRoot.transform);
                poolObject.Preload();
                m_poolObjects.Add(name, poolObject);
            }
        }

        /// <summary>
        /// 异步创建池
        /// </summary>
        public IEnumerator CreatePoolAsync(string bundleName,string name, int poolSize,System.Action<string> asyncCallBack = null)
        {
            // Must be driven as a coroutine. The pool is registered only after PreloadAsync
            // completes, so Has and TakeOut do not see it while it is loading.
            if (!Has(name))
            {
                PoolObject poolObject = new PoolObject();

                poolObject.Init(bundleName, name, m_autoIncrease, poolSize, m_delayTime, m_intervalTime, m_poolRoot.transform);
                yield return poolObject.PreloadAsync(asyncCallBack);
                m_poolObjects.Add(name, poolObject);
            }
            else asyncCallBack?.Invoke(name);
        }

        /// <summary>
        /// 移除池，会将池里所有缓存对象销毁
        /// </summary>
        public static void Remove(string name)
        {
            // Objects still out are destroyed too. Their IDs stay in m_usedObjects until a
            // ClearNullObject sweep finds the pool gone and drops them.
            if (Has(name))
            {
                PoolObject po = m_poolObjects[name];

                po.Clear();
                m_poolObjects.Remove(name);
            }
        }

        /// <summary>
        /// 将对象放入对应对象池
        /// </summary>
        public static void TakeIn(GameObject userGo)
        {
            if (userGo == null)
            {
                return;
            }

            int id = userGo.GetInstanceID();

            // Objects not handed out by TakeOut, or already taken in, are ignored. If their pool
            // was removed, the ID stays recorded until the next sweep.
            if (m_usedObjects.ContainsKey(id))
            {
                string name = m_usedObjects[id];

                if (Has(name))
                {
                    PoolObject po = m_poolObjects[name];

                    po.TakeIn(userGo);
                    m_usedObjects.Remove(id);
                }
            }
        }

        /// <summary>
        /// 从对应对象池获取对象
        /// </summary>
        public static GameObject TakeOut(string name)
        {
            if (Has(name))
            {
                PoolObject po = m_poolObjects[name];
                GameObject go = po.TakeOut();

                if (go != null)
                {
                    // Recording the pool name here lets TakeIn and the component helpers find the
                    // pool from the object alone.
                    m_usedObjects.Add(go.GetInstanceID(), name);

                    return go;
                }
                else
                {
                    return null;
                }
            }

            return null;
        }

        public static GameObject TakeOut(string name, Transform parent)
        {
            GameObject go = TakeOut(name);

            if (go != null)
            {
                // After reparenting, position and rotation are reset so the object sits exactly at
                // the parent's origin.
                go.transform.SetParent(parent, false);
                go.transform.localPosition = Vector3.zero;
                go.transform.localRotation = Quaternion.identity;
            }

            return go;
        }

        public static GameObject TakeOut(string name, Vector3 pos, Quaternion rotation)
        {
            GameObject go = TakeOut(name);

            if (go != null)
            {
                // Sets the world pose only; the object keeps whatever parent it had when it left
                // the pool.
                go.transform.position = pos;
                go.transform.rotation = rotation;
            }

            return go;
        }

        public static GameObject TakeOut(string name, Transform parent, Vector3 pos, Quaternion rotation)
        {
            GameObject go = TakeOut(name);

            if (go != null)
            {
                // Here pos and rotation are local to parent, unlike the overload above, which
                // takes world values.
                go.transform.SetParent(parent, false);
                go.transform.localPosition = pos;
                go.transform.localRotation = rotation;
            }

            return go;
        }

        /// <summary>
        /// 清理空对象
        /// </summary>
        public static void ClearNullObject()
        {
            // Each call counts one tick. With an interval of 3000, the sweep runs on the 3001st
            // call and the counter restarts at 0.
            m_frameCounter++;

            if (m_frameCounter > m_clearNullObjectInterval)
            {
                m_frameCounter = 0;

                // IDs are gathered first and removed after the loop, because removing entries from
                // m_usedObjects while enumerating it would throw.
                foreach (var each in m_usedObjects)
                {
                    PoolObject po;

                    m_poolObjects.TryGetValue(each.Value, out po);

                    if (po != null)
                    {
                        // Each pool is asked at most once per sweep, however many of its objects
                        // appear here; the flags are reset for all pools at the end.
                        if (!po.NullObjectCleared)
                        {
                            var nullObjectList = po.ClearNullObject();

                            // The pool returns its own reused list, so the IDs are copied here
                            // before another pool's call overwrites them.
                            m_nullObjects.AddRange(nullObjectList);
                        }
                    }
                    else
                    {
                        // The object's pool was removed, so this record can never be taken back in
                        // and is dropped.
                        m_nullObjects.Add(each.Key);
                    }
                }

                for (int i = 0; i < m_nullObjects.Count; i++)
                {
                    m_usedObjects.Remove(m_nullObjects[i]);
                }

                m_nullObjects.Clear();

                foreach (var each in m_poolObjects)
                {
                    each.Value.NullObjectCleared = false;
                }
            }
        }

        /// <summary>
        /// 释放池
        /// </summary>
        public static void ReleasePool()
        {
            // Destroys every pooled instance, free and taken out, and empties all registries. The
            // root from Init is kept, so pools can be created again without calling Init.
            foreach (PoolObject each in m_poolObjects.Values)
            {
                each.Clear();
            }

            m_poolObjects.Clear();
            m_usedObjects.Clear();
            m_assetPaths.Clear();
        }

        /// <summary>
        /// 资源对象池，判断是否有该资源对象池
        /// </summary>
        public static bool HasAsset(string name)
        {
            return m_assetPaths.ContainsKey(name);
        }

        /// <summary>
        /// 资源对象池，没有则创建
        /// </summary>
        /// <param name="bundleName">包名</param>
        /// <param name="name">资源名</param>
        public static T CreatAssetPool<T>(string bundleName, string name) where T : UnityEngine.Object
        {
            // The asset is loaded on every call, but only the first bundle registered for a name
            // is kept. After ("a", "x") then ("b", "x"), the second call returns x from b, yet
            // GetAsset("x") later loads from a.
            var asset = Singleton<BundleManager>.Instance.LoadAsset<T>(bundleName, name);

            if (!HasAsset(name))
            {
                m_assetPaths.Add(name, bundleName);
            }

            return asset;
        }

        /// <summary>
        /// 释放资源包,全部释放
        /// </summary>
        /// <param name="bundleName"></param>
        public static void ReleaseAsset(string bundleName)
        {
            // Releases through BundleManager only. m_assetPaths keeps its entries, so GetAsset on
            // that name still passes it to BundleManager.LoadAsset.
            Singleton<BundleManager>.Instance.ReleaseAsset(bundleName);
        }

        /// <summary>
        /// 资源对象池，获取对象
        /// </summary>
        public static T GetAsset<T>(string name) where T : UnityEngine.Object
        {
            // The table stores only the bundle name, so every call goes back to BundleManager for
            // the asset.
            if (HasAsset(name))
            {
                return Singleton<BundleManager>.Instance.LoadAsset<T>(m_assetPaths[name], name);
            }

            return null;
        }

        /// <summary>
        /// 没有资源则创建资源池并获取对象
        /// </summary>
        public static T GetAssetOrCreatePool<T>(string bundleName, string name) where T : UnityEngine.Object
        {
            if (!HasAsset(name))
            {
                return CreatAssetPool<T>(bundleName, name);
            }
            else
            {
                return GetAsset<T>(name);
            }
        }



    }
}
