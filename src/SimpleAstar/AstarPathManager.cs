/*
 * Keeps one AstarNodeManager per navigation type and runs path searches on them through a
 * per-frame throttle. InitFindPath adds ground and air node managers to a GameObject, each built
 * over the given rectangle with its own unwalkable layer mask. RegisterNodeManager is what puts a
 * manager into the lookup. FindPath runs the search synchronously and passes the shared waypoint
 * list to the callback, and Update resets the throttle so searches can start again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BelriLix;

namespace SimpleAstar
{
    public class AstarPathManager : Singleton<AstarPathManager>
    {
        /// <summary>
        /// Keyed by the navigation enum cast to int.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, AstarNodeManager> m_nodeManagerDic;

        /// <summary>
        /// One list is reused for every search. The callback gets it by reference and the next
        /// FindPath clears it, so a caller that keeps the points must copy them.
        /// </summary>
        private List<Vector3> m_wayPoints;
        private const int m_processPerFrame = 5;
        /// <summary>
        /// FindPath refuses once this exceeds m_processPerFrame, so six searches run between Update
        /// calls: counts 0 to 5 pass, and the seventh call sees 6.
        /// </summary>
        private int ProcessingCount = 0;

        public AstarPathManager()
        {
            m_nodeManagerDic = new Dictionary<int, AstarNodeManager>();
            m_wayPoints = new List<Vector3>();
        }

        public void InitFindPath(GameObject findPathNode, Vector3 leftBottom, Vector3 rightTop)
        {
            // Size of the navigable area in world units on the XZ plane.
            float width = rightTop.x - leftBottom.x;
            float height = rightTop.z - leftBottom.z;

            float nodeRadius = 0.08f;
            // A mask with only the named layer's bit set, passed to CreateNode for the ground
            // grid.
            LayerMask layer = 1 << LayerMask.NameToLayer("Unwalkable");
            AstarNodeManager nm = findPathNode.AddComponent<AstarNodeManager>();
            nm.CreateNode(MapNavigationType.Ground, nodeRadius, width, height, layer);
            layer = 1 << LayerMask.NameToLayer("Unwalkable_Air");
            nm = findPathNode.AddComponent<AstarNodeManager>();
            nm.CreateNode(MapNavigationType.Air, nodeRadius, width, height, layer);
        }

        public bool FindPath(MapNavigationType mapType, Vector3 startPos, Vector3 endPos, BodyLevelType oLevel, BodyShapeType shape, int obstacleId1, int obstacleId2, bool dynamicAvoid, bool showPath, Action<List<Vector3>, bool> callback)
        {
            // A refused call returns false without invoking the callback. An accepted call returns
            // true even when no path is found, and the found flag goes to the callback.
            if (ProcessingCount > m_processPerFrame)
                return false;
            if (!HasNodeManager(mapType))
            {
                return false;
            }
            ProcessingCount++;
            AstarNodeManager nodeMaanger = GetNodeManager(mapType);
            m_wayPoints.Clear();

            bool result = AstarPathFinding.FindPath(nodeMaanger, startPos, endPos, oLevel, shape, obstacleId1, obstacleId2, dynamicAvoid, showPath, m_wayPoints);
            callback(m_wayPoints, result);
            return true;
        }

        /// <summary>
        /// 判断指定坐标点周围,是否能完全走动
        /// </summary>
        public bool IsAroundWalkable(MapNavigationType mapType, Vector3 targetPos, BodyLevelType oLevel, BodyShapeType shape, int obstacleId1, int obstacleId2, bool dynamicAvoid)
        {
            if (!HasNodeManager(mapType))
            {
                return false;
            }
            AstarNodeManager nm = GetNodeManager(mapType);
            AstarNode targetNode = nm.GetNode(targetPos);

            return nm.IsShapeAroundsWalkable(targetNode, shape, oLevel, obstacleId1, obstacleId2, dynamicAvoid);
        }

        /// <summary>
        /// 修改碰撞障碍的优先级
        /// </summary>
        public void ChangeNodeObstacleLevel(MapNavigationType nType, int obstacleId, Vector3 nodePos, BodyLevelType level, BodyShapeType shape)
        {
            // Does nothing when no manager is registered for the type.
            AstarNodeManager nodeMgr = GetNodeManager(nType);

            if (nodeMgr != null)
                nodeMgr.ChangeNodeObstacleLevel(obstacleId, nodePos, level, shape);
        }

        public void RegisterNodeManager(AstarNodeManager nodeManager)
        {
            if (nodeManager != null)
            {
                int key = (int)nodeManager.MapType;
                // A second manager for a type already registered is ignored, so the first stays in
                // use until RemoveNodeManager.
                if (!m_nodeManagerDic.ContainsKey(key))
                {
                    m_nodeManagerDic.Add(key, nodeManager);
                }
            }
        }

        public void RemoveNodeManager(MapNavigationType navigation)
        {
            int key = (int)navigation;
            if (m_nodeManagerDic.ContainsKey(key))
            {
                m_nodeManagerDic.Remove(key);
            }
        }

        public bool HasNodeManager(MapNavigationType navigation)
        {
            int key = (int)navigation;
            return m_nodeManagerDic.ContainsKey(key);
        }

        public AstarNodeManager GetNodeManager(MapNavigationType navigation)
        {
            if (HasNodeManager(navigation))
            {
                return m_nodeManagerDic[(int)navigation];
            }
            else
            {
                return null;
            }
        }

        public void Update()
        {
            ProcessingCount = 0;
        }
    }
}
