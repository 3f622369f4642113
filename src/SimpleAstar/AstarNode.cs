using UnityEngine;

namespace SimpleAstar
{
    /// <summary>
    /// Grid node for A* search, ordered in a heap by F cost.
    /// </summary>
    public class AstarNode : HeapItem<AstarNode>
    {
        /// <summary>
        /// 节点Id
        /// </summary>
        public int Id;
        /// <summary>
        /// 是否可行走
        /// </summary>
        public bool Walkable;
        /// <summary>
        /// 世界坐标
        /// </summary>
        public Vector3 Position;
        /// <summary>
        /// 索引坐标
        /// </summary>
        public int x;
        /// <summary>
        /// x and z are grid indices; Position holds the world point.
        /// </summary>
        public int z;
        /// <summary>
        /// 对应障碍物Id
        /// </summary>
        public int ObstacleId;
        /// <summary>
        /// 阻挡等级
        /// </summary>
        public BodyLevelType OLevel;

        /// <summary>
        /// G:到到达起始位置的成本或距离时间
        /// H:到到达目标位置的成本或距离时间
        /// F:两者相加
        /// </summary>
        public int GCost;
        public int HCost;
        /// <summary>
        /// F should be G + H; this class does not compute it.
        /// </summary>
        public int FCost;

        /// <summary>
        /// 开启计数器
        /// </summary>
        public int OpenCounter;

        /// <summary>
        /// 关闭计数器
        /// </summary>
        public int CloseCounter;

        /// <summary>
        /// 父节点
        /// </summary>
        public AstarNode Parent;

        /// <summary>
        /// 邻节点数组
        /// </summary>
        public AstarNode[] NeightbourNodes = new AstarNode[8];

        /// <summary>
        /// Unwalkable nodes start at Light blocking, walkable ones at Empty.
        /// </summary>
        public AstarNode(bool walkable, Vector3 wordPos, int nodeX, int nodeZ)
        {
            Walkable = walkable;
            Position = wordPos;
            x = nodeX;
            z = nodeZ;
            if (walkable == true)
            {
                OLevel = BodyLevelType.Empty;
            }
            else
            {
                OLevel = BodyLevelType.Light;
            }
            ObstacleId = 0;

        }

        /// <summary>
        /// 比较两个节点答案，主要用于堆排序
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public override int CompareTo(AstarNode other)
        {
            // Lower F sorts higher, so the heap's top is the cheapest node; equal costs return -1
            // both ways.
            if (FCost < other.FCost)
                return 1;
            else
                return -1;
        }

    }
}
