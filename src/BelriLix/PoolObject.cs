/*
 * Holds the instances of one bundle prefab: a queue of inactive free objects and a map of
 * taken-out objects keyed by instance ID. Init must run first; it creates a node named after the
 * asset under the shared root. Preload or PreloadAsync then fills the queue to the configured
 * size. TakeOut moves an instance from the queue into the used map, building a new one when none
 * is usable, and TakeIn moves it back, reparented and deactivated. Components added through
 * AddComponent are cached per instance and kept across TakeIn, so a reused object returns the same
 * component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BelriLix
{
    /// <summary>
    /// 每种对象池
    /// </summary>
    public class PoolObject
    {
        /// <summary>
        /// 空闲的对象
        /// </summary>
        Queue<GameObject> m_freeObjects = new Queue<GameObject>();

        /// <summary>
        /// 绑定在对象上的Mono对象
        /// </summary>
        Dictionary<int, MonoBehaviour> m_bindMonos = new Dictionary<int, MonoBehaviour>();

        /// <summary>
        /// 容器为已被取走的对象
        /// </summary>
        Dictionary<int, GameObject> m_usedObjects = new Dictionary<int, GameObject>();

        /// <summary>
        /// 异步加载的GameObject
        /// </summary>
        GameObject m_asyncObject = null;

        private string m_bundleName;
        string m_name;
        bool m_autoIncrease;
        float m_delayTime;
        float m_intervalTime;
        int m_size;
        Transform m_poolRoot;
        /// <summary>
        /// Per-pool node under m_poolRoot that holds the free instances; m_poolRoot is the shared
        /// root passed in by the manager.
        /// </summary>
        Transform m_parent;

        /// <summary>
        /// 对象池中对象总数
        /// </summary>
        public int Count { get { return m_freeObjects.Count + m_usedObjects.Count; } }

        /// <summary>
        /// Set by ClearNullObject and reset by PoolManager after each sweep, so one sweep queries
        /// this pool only once.
        /// </summary>
        public bool NullObjectCleared { get; set; }

        public void Init(string bundleName,string name, bool autoIncrease, int size, float delayTime, float intervalTime, Transform parent)
        {
            m_bundleName = bundleName;
            m_name = name;
            m_autoIncrease = autoIncrease;
            m_size = size;
            m_delayTime = delayTime;
            m_intervalTime = intervalTime;
            m_poolRoot = parent;
            m_parent = new GameObject(name).transform;
            m_parent.SetParent(m_poolRoot, false);
            m_parent.localPosition = Vector3.zero;
            m_parent.localRotation = Quaternion.identity;
        }

        private void SetParent(GameObject go, Transform parent)
        {
            go.transform.SetParent(parent, false);
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
        }

        private void SetActive(GameObject go, bool active)
        {
            if (go.activeSelf != active)
            {
                go.SetActive(active);
            }
        }

        /// <summary>
        /// 预加载对象池，池为空时按容量实例化
        /// </summary>
        public void Preload()
        {
            //初始化取池里的数据
            if (Count <= 0)
            {
                // Count includes free and taken-out objects, so a pool that already holds any
                // instance is not filled again. With size 5, an empty pool gets exactly 5 inactive
                // copies.
                GameObject go = Singleton<BundleManager>.Instance.LoadAsset<GameObject>(m_bundleName, m_name);

                for (int i = 0; i < m_size; i++)
                {
                    GameObject poolObject = UnityEngine.Object.Instantiate(go);
                    
                    SetActive(poolObject, false);
                    SetParent(poolObject, m_parent);
                    m_freeObjects.Enqueue(poolObject);
                }
            }
        }

        public IEnumerator PreloadAsync(Action<string> callback)
        {
            if (Count <= 0)
            {
                // Waits m_delayTime, then loads; AssetCallback stores the loaded prefab in
                // m_asyncObject. With delay 0.5, interval 0.1 and size 3, instantiation finishes
                // no sooner than 0.8 seconds plus load time.
                yield return new WaitForSeconds(m_delayTime);
                yield return Singleton<BundleManager>.Instance.LoadAssetAsync<GameObject>(m_bundleName, m_name, AssetCallback);

                // If loading produced no prefab, the pool stays empty, but the callback below
                // still fires.
                if (m_asyncObject != null)
                {
                    for (int i = 0; i < m_size; i++)
                    {
                        yield return new WaitForSeconds(m_intervalTime);
                        GameObject poolObject = UnityEngine.Object.Instantiate(m_asyncObject);

                        SetActive(poolObject, false);
                        SetParent(poolObject, m_parent);
                        m_freeObjects.Enqueue(poolObject);
                    }
                }
            }

            // Reached whether or not anything was instantiated, including when the pool was
            // already filled.
            callback?.Invoke(m_name);
        }

        private void AssetCallback(GameObject go)
        {
            m_asyncObject = go;
        }

        public bool HasComponent<T>(GameObject go) where T : MonoBehaviour
        {
            // Checks only whether some behaviour is bound under the object's instance ID; T plays
            // no part.
            return m_bindMonos.ContainsKey(go.GetInstanceID());
        }

        public T GetComponent<T>(GameObject go) where T : MonoBehaviour
        {
            int goKeyID = go.GetInstanceID();

            if (HasComponent<T>(go))
            {
                return (T)m_bindMonos[go.GetInstanceID()];
            }

            return null;
        }

        public T AddComponent<T>(GameObject go) where T : MonoBehaviour
        {
            int goKeyID = go.GetInstanceID();

            if (!HasComponent<T>(go))
            {
                // Binding happens once per instance. Later calls return the first bound behaviour,
                // which TakeIn does not remove.
                var bind = go.AddComponent<T>();
                m_bindMonos.Add(goKeyID, bind);
            }

            return (T)m_bindMonos[goKeyID];
        }

        /// <summary>
        /// 将对象放回对象池
        /// </summary>
        public void TakeIn(GameObject poolObject)
        {
            int goKeyID = poolObject.GetInstanceID();

            // Objects this pool did not hand out, or that were already taken in, are ignored, so a
            // double TakeIn does not enqueue the object twice.
            if (m_usedObjects.ContainsKey(goKeyID))
            {
                m_usedObjects.Remove(goKeyID);
                m_freeObjects.Enqueue(poolObject);
                SetParent(poolObject, m_parent);
                SetActive(poolObject, false);
            }
        }
        /// <summary>
        /// 从对象池取出对象
        /// </summary>
        public GameObject TakeOut()
        {
            //在空闲池里没有对象的话，并且是自动增长容量的，就加载
            if (m_autoIncrease && m_freeObjects.Count <= 0)
            {
                
                // With autoIncrease on, an empty queue gets one fresh instance. That instance is
                // not parented to m_parent until it is taken in.
                GameObject go = Singleton<BundleManager>.Instance.LoadAsset<GameObject>(m_bundleName, m_name);
                GameObject poolObject = UnityEngine.Object.Instantiate(go);

                m_freeObjects.Enqueue(poolObject);
            }
            
            GameObject result = null;

            // Skips queued entries whose GameObject has been destroyed, which Unity's equality
            // reports as null.
            while (m_freeObjects.Count > 0)
            {
                result = m_freeObjects.Dequeue();

                if (result != null)
                {
                    break;
                }
            }

            // Reached when the queue held nothing usable, for example autoIncrease off with all
            // objects out. A new instance is still created, so the pool grows regardless.
            if (result == null)
            {
                GameObject go = Singleton<BundleManager>.Instance.LoadAsset<GameObject>(m_bundleName, m_name);
                result = UnityEngine.Object.Instantiate(go);
            }

            // The world pose is reset to the origin; PoolManager's TakeOut overloads then apply
            // any requested parent or pose.
            result.transform.position = Vector3.zero;
            result.transform.rotation = Quaternion.identity;
            SetActive(result, true);
            m_usedObjects.Add(result.GetInstanceID(), result);

            return result;
        }

        /// <summary>
        /// Reused between calls. ClearNullObject returns this same list, so its contents change on
        /// the next call.
        /// </summary>
        List<int> m_nullObjectList = new List<int>();

        /// <summary>
        /// 清理空对象，如果有的话
        /// </summary>
        public List<int> ClearNullObject()
        {
            m_nullObjectList.Clear();

            foreach (var each in m_usedObjects)
            {
                // Destroyed objects compare equal to null under Unity's equality, so this finds
                // instances destroyed while taken out.
                if (each.Value == null)
                {
                    m_nullObjectList.Add(each.Key);
                }
            }

            if (m_nullObjectList.Count > 0)
            {
                for (int i = 0; i < m_nullObjectList.Count; i++)
                {
                    m_usedObjects.Remove(m_nullObjectList[i]);
                }
            }

            NullObjectCleared = true;

            return m_nullObjectList;
        }

        /// <summary>
        /// 清空所有容器
        /// </summary>
        public void Clear()
        {
            m_asyncObject = null;

            while (m_freeObjects.Count > 0)
            {
                GameObject po = m_freeObjects.Dequeue();

                GameObject.Destroy(po);
            }

            // Taken-out instances are destroyed as well, so callers still holding them see them
            // become null.
            foreach (GameObject go in m_usedObjects.Values)
            {
                GameObject.Destroy(go);
            }

            m_usedObjects.Clear();
            m_bindMonos.Clear();
        }
    }
}
