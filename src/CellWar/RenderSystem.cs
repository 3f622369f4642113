/*
 * Keeps a registry of display objects by id and turns them into pooled GameObjects each frame
 * according to a global render mode. Callers register a RenderObject and update its stored local
 * position, rotation and scale; UpdateRender applies these to the pooled transform when the mode
 * allows drawing. The mode switches to Hide when FrameDataManager holds more than 600 frames and
 * back to Normal when it holds fewer than 50. In Hide mode pooled objects are returned unless the
 * object itself carries AlwaysRender. Objects whose transform was destroyed elsewhere are dropped
 * from the registry.
 */
using BelriLix;
using ConfigData;
using UnityEngine;
using SimpleSys;
using System;
using System.Collections.Generic;

namespace CellWar
{
    /// <summary>
    /// Describes one pooled display object: the pool bundle and name it comes from, the transform
    /// values to apply, and callbacks fired when it is shown, hidden or first loaded.
    /// </summary>
    public class RenderObject
    {
        public int Id;
        public string BundleName = string.Empty;
        public string Name = string.Empty;
        public float StartWidth;
        public float EndWidth;
        /// <summary>
        /// Taken from the system's mode when the object is created through AddRender(bundleName,
        /// name). AlwaysRender here keeps the object drawn even in Hide mode.
        /// </summary>
        public RenderType RType = RenderType.Normal;
        public Vector3 Position = Vector3.zero;
        public Quaternion Rotaion = Quaternion.identity;
        public Vector3 Scale = Vector3.one;
        /// <summary>
        /// True once a pooled transform has been taken. A true value with a null GameTransform
        /// marks the object for removal in UpdateRender.
        /// </summary>
        public bool HasTransform = false;
        public Transform GameTransform;
        public Transform GameParent;
        public bool IsLoadedOtherObject = false;
        public Action<RenderObject> OnLoadOtherObject;
        public Action<RenderObject> OnRenderObjectEnable;
        public Action<RenderObject> OnRenderObjectDisable;
    }



    /// <summary>
    /// 渲染系统接口，用来管理渲染系统
    /// </summary>
    public class RenderSystem : Singleton<RenderSystem>
    {
        /// <summary>
        /// Pre-incremented, so the first id is 1 and ids are never handed out twice. An id of 0 or
        /// less therefore means none has been assigned yet.
        /// </summary>
        private int m_renderId=0;
        private Dictionary<int, RenderObject> m_renders = new Dictionary<int, RenderObject>();
        /// <summary>
        /// Ids are collected during enumeration and removed afterwards, since the dictionary cannot
        /// change while it is being enumerated.
        /// </summary>
        private List<int> m_nullRenders = new List<int>();
        RenderType m_rt = RenderType.Normal;

        public RenderType RType{ get {
                return m_rt;
            } }

        private int GetNewId()
        {
            m_renderId++;
            return m_renderId;
        }

        /// <summary>
        /// 设置渲染模式
        /// </summary>
        /// <param name="rt"></param>
        public void SetRenderType(RenderType rt)
        {
            m_rt = rt;
        }


        /// <summary>
        /// 当前是否能渲染
        /// </summary>
        /// <returns></returns>
        public bool IsCanRender()
        {
            // Returns false for Hide and any other mode. Delay counts as drawable even though
            // UpdateRender leaves objects untouched in that mode.
            return (m_rt== RenderType.AlwaysRender)
               || (m_rt == RenderType.Normal)
               || (m_rt == RenderType.Delay);
        }
        /// <summary>
        /// 添加渲染对象
        /// </summary>
        public RenderObject AddRender(string bundleName, string name)
        {
            RenderObject ro = null;
            int id = GetNewId();
            // Returns null when the fresh id is already taken, which can only happen through an
            // object registered earlier with a caller-chosen id.
            if (!m_renders.ContainsKey(id))
            {
                ro = new RenderObject();
                ro.Id = id;
                ro.RType = m_rt;
                ro.BundleName = bundleName;
                ro.Name = name;
                AddRender(ro);
            }
            return ro;
        }

        /// <summary>
        /// 添加渲染对象
        /// </summary>
        /// <param name="ro"></param>
        public void AddRender(RenderObject ro)
        {
            if (ro.Id <= 0)
            {
                ro.Id = GetNewId();
            }
            if (!m_renders.ContainsKey(ro.Id))
            {
                // A duplicate id is ignored, and the object already registered under it stays in
                // place.
                ro.HasTransform = ro.GameTransform != null;
                m_renders.Add(ro.Id, ro);
            }
        }

        /// <summary>
        /// 删除渲染对象
        /// </summary>
        /// <param name="id"></param>
        public void RemoveRender(int id)
        {
            RenderObject ro;
            bool ret = m_renders.TryGetValue(id, out ro);
            if (ret)
            {
                // The disable callback runs before the transform goes back to the pool. Removing
                // an unknown id does nothing.
                if (ro.OnRenderObjectDisable == null) { } else{ ro.OnRenderObjectDisable(ro); }
                if (ro.GameTransform != null)
                {
                    PoolManager.TakeIn(ro.GameTransform.gameObject);
                    ro.GameTransform = null;
                }
                ro.HasTransform = false;
            }
            m_renders.Remove(id);
        }

        /// <summary>
        /// 清除所有对象
        /// </summary>
        public void Clear()
        {
            // Only forgets the objects: their pooled transforms are not returned, and the id
            // counter keeps counting.
            m_renders.Clear();
        }

        /// <summary>
        /// 获取渲染对象
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public RenderObject GetRenderObject(int id)
        {
            RenderObject ro;
            bool ret = m_renders.TryGetValue(id, out ro);
            if(ret)
            {
                return ro;
            }
            return null;
        }

        /// <summary>
        /// 获取显示对象
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Transform GetGameTransform(int id)
        {
            RenderObject ro;
            bool ret = m_renders.TryGetValue(id, out ro);
            if (ret)
            {
                return ro.GameTransform;
            }
            return null;
        }

        /// <summary>
        /// 更新位置
        /// </summary>
        /// <param name="id"></param>
        /// <param name="pos"></param>
        public void UpdatePosition(int id, Vector3 pos)
        {
            RenderObject ro;
            bool ret = m_renders.TryGetValue(id, out ro);
            if (ret)
            {
                ro.Position = pos;
            }
        }

        /// <summary>
        /// 更新姿态
        /// </summary>
        /// <param name="id"></param>
        /// <param name="rot"></param>
        public void UpdateRoation(int id, Quaternion rot)
        {
            RenderObject ro;
            bool ret = m_renders.TryGetValue(id, out ro);
            if (ret)
            {
                ro.Rotaion = rot;
            }
        }
        /// <summary>
        /// 更新大小
        /// </summary>
        /// <param name="id"></param>
        /// <param name="sca"></param>
        public void UpdateScale(int id, Vector3 sca)
        {
            RenderObject ro;
            bool ret = m_renders.TryGetValue(id, out ro);
            if (ret)
            {
                ro.Scale = sca;
            }
        }

        private void ShowGameObject(RenderObject ro)
        {
            // The pool is created on demand with 10 objects, and the transform is taken out under
            // GameParent when one is set. The stored position, rotation and scale below are
            // therefore local to that parent.
            if (!ro.HasTransform)
            {
                if (!PoolManager.Has(ro.Name))
                {
                    PoolManager.CreatePool(ro.BundleName, ro.Name, 10);
                }
                if (ro.GameParent != null)
                {
                    ro.GameTransform = PoolManager.TakeOut(ro.Name, ro.GameParent).transform;
                }
                else
                {
                    ro.GameTransform = PoolManager.TakeOut(ro.Name).transform;
                }
                ro.HasTransform = true;
                if (ro.OnRenderObjectEnable== null) { } else { ro.OnRenderObjectEnable(ro); }
            }
            ro.GameTransform.localPosition = ro.Position;
            ro.GameTransform.localRotation = ro.Rotaion;
            ro.GameTransform.localScale = ro.Scale;
            // OnLoadOtherObject runs at most once per object and is held back while the mode is
            // Hide, a case that here only reaches AlwaysRender objects.
            if(!ro.IsLoadedOtherObject&&m_rt!= RenderType.Hide)
            {
                if (ro.OnLoadOtherObject == null) { } else { ro.OnLoadOtherObject(ro); }
                ro.IsLoadedOtherObject = true;
            }
        }

        public void UpdateRender()
        {
            // Between 50 and 600 buffered frames the mode is left as it is, so it only flips at
            // the two ends. Example: a count of 700 switches to Hide, and it stays Hide until the
            // count drops to 49. These thresholds also overwrite a mode set to AlwaysRender or
            // Delay.
            if(Singleton<FrameDataManager>.Instance.FrameDataCount>600)
            {
                SetRenderType(RenderType.Hide);
            }else if(Singleton<FrameDataManager>.Instance.FrameDataCount < 50)
            {
                SetRenderType(RenderType.Normal);
            }
            foreach (var item in m_renders)
            {
                RenderObject ro = item.Value;
                if (ro.HasTransform && ro.GameTransform == null)
                {
                    m_nullRenders.Add(ro.Id);
                    continue;
                }
                if (ro.RType==RenderType.AlwaysRender)
                {
                    ShowGameObject(ro);
                    continue;
                }
                // Delay leaves objects as they are. Hide returns transforms to the pool after the
                // disable callback, so the next Normal frame takes a fresh transform and calls the
                // enable callback again.
                if (m_rt == RenderType.Normal || m_rt == RenderType.AlwaysRender)
                {
                    ShowGameObject(ro);
                }
                else if (m_rt == RenderType.Hide)
                {
                    if (ro.GameTransform != null)
                    {
                        if (ro.OnRenderObjectDisable == null) { } else { ro.OnRenderObjectDisable(ro); }
                        PoolManager.TakeIn(ro.GameTransform.gameObject);
                        ro.GameTransform = null;
                        ro.HasTransform = false;
                    }
                }
                else if (m_rt == RenderType.Delay) { }    
            }
            for (int i = 0; i < m_nullRenders.Count; i++)
            {
                m_renders.Remove(m_nullRenders[i]);
            }
            m_nullRenders.Clear();
        }

    }
}
