using BelriLix;
using UnityEngine;

namespace SimpleAstar
{
    /// <summary>
    /// The A* grid of one navigation type over the map box of this object. It registers itself
    /// with AstarPathManager when built and leaves it when destroyed.
    /// </summary>
    public class AstarNodeManager : MonoBehaviour
    {
        /// <summary>
        /// Neighbour offsets, the same order for every node.
        /// </summary>
        private static readonly int[,] m_neighbourOffsets = { { -1, -1 }, { 0, -1 }, { 1, -1 }, { -1, 0 }, { 1, 0 }, { -1, 1 }, { 0, 1 }, { 1, 1 } };

        private float m_nodeDiameter;
        private Vector3 m_leftBottom;

        public MapNavigationType MapType;
        /// <summary>
        /// Indexed [x, z].
        /// </summary>
        public AstarNode[,] Nodes;
        public int NodeCountX;
        public int NodeCountZ;
        /// <summary>
        /// The x index that splits the map into its two halves.
        /// </summary>
        public int HalfX;

        /// <summary>
        /// Footprint offsets, [k,0] = dx and [k,1] = dz, of squares 3x3 to 15x15 centred on 0.
        /// </summary>
        public int[,] ShapeNineNodes;
        public int[,] ShapeTwentyFiveNodes;
        public int[,] ShapeFortyNineNodes;
        public int[,] ShapeEightyOneNodes;
        public int[,] Shape121Nodes;
        public int[,] Shape169Nodes;
        public int[,] Shape225Nodes;

        /// <summary>
        /// Builds a grid of cells 2*nodeRadius wide over width x height centred on this object. A
        /// cell that touches a collider of unwalkableMask is not walkable. Cells at the
        /// edge get an unwalkable stand-in for their missing neighbours.
        /// </summary>
        public void CreateNode(MapNavigationType mapType, float nodeRadius, float width, float height, LayerMask unwalkableMask)
        {
            MapType = mapType;
            m_nodeDiameter = nodeRadius * 2;
            NodeCountX = Mathf.RoundToInt(width / m_nodeDiameter);
            NodeCountZ = Mathf.RoundToInt(height / m_nodeDiameter);
            HalfX = NodeCountX / 2;
            m_leftBottom = FloatTool.RoundVector3(transform.position, 4) - new Vector3(width * 0.5f, 0, height * 0.5f);

            Nodes = new AstarNode[NodeCountX, NodeCountZ];
            for (int x = 0; x < NodeCountX; x++)
            {
                for (int z = 0; z < NodeCountZ; z++)
                {
                    Vector3 pos = FloatTool.RoundVector3(m_leftBottom + new Vector3(x * m_nodeDiameter + nodeRadius, 0, z * m_nodeDiameter + nodeRadius), 4);
                    bool walkable = !Physics.CheckSphere(pos, nodeRadius, unwalkableMask);
                    Nodes[x, z] = new AstarNode(walkable, pos, x, z);
                    Nodes[x, z].Id = z * NodeCountX + x + 1;
                }
            }

            AstarNode outside = new AstarNode(false, Vector3.zero, -1, -1);
            for (int x = 0; x < NodeCountX; x++)
            {
                for (int z = 0; z < NodeCountZ; z++)
                {
                    for (int i = 0; i < 8; i++)
                    {
                        int nx = x + m_neighbourOffsets[i, 0];
                        int nz = z + m_neighbourOffsets[i, 1];
                        bool inside = nx >= 0 && nx < NodeCountX && nz >= 0 && nz < NodeCountZ;
                        Nodes[x, z].NeightbourNodes[i] = inside ? Nodes[nx, nz] : outside;
                    }
                }
            }

            ShapeNineNodes = CreateShape(3);
            ShapeTwentyFiveNodes = CreateShape(5);
            ShapeFortyNineNodes = CreateShape(7);
            ShapeEightyOneNodes = CreateShape(9);
            Shape121Nodes = CreateShape(11);
            Shape169Nodes = CreateShape(13);
            Shape225Nodes = CreateShape(15);

            Singleton<AstarPathManager>.Instance.RegisterNodeManager(this);
        }

        private static int[,] CreateShape(int side)
        {
            int[,] shape = new int[side * side, 2];
            int half = side / 2;
            int k = 0;
            for (int dz = -half; dz <= half; dz++)
            {
                for (int dx = -half; dx <= half; dx++)
                {
                    shape[k, 0] = dx;
                    shape[k, 1] = dz;
                    k++;
                }
            }
            return shape;
        }

        /// <summary>
        /// The footprint table of a body shape; unknown shapes take the 49-cell one, as the search
        /// does.
        /// </summary>
        private int[,] GetShape(BodyShapeType shape)
        {
            switch (shape)
            {
                case BodyShapeType.Nine:
                    return ShapeNineNodes;
                case BodyShapeType.TwentyFive:
                    return ShapeTwentyFiveNodes;
                case BodyShapeType.EightyOne:
                    return ShapeEightyOneNodes;
                case BodyShapeType.Node121:
                    return Shape121Nodes;
                case BodyShapeType.Node169:
                    return Shape169Nodes;
                case BodyShapeType.Node225:
                    return Shape225Nodes;
                default:
                    return ShapeFortyNineNodes;
            }
        }

        /// <summary>
        /// The cell under a world point, or null off the grid.
        /// </summary>
        public AstarNode GetNode(Vector3 worldPos)
        {
            int x = Mathf.FloorToInt((worldPos.x - m_leftBottom.x) / m_nodeDiameter);
            int z = Mathf.FloorToInt((worldPos.z - m_leftBottom.z) / m_nodeDiameter);
            if (x < 0 || x >= NodeCountX || z < 0 || z >= NodeCountZ)
            {
                return null;
            }
            return Nodes[x, z];
        }

        /// <summary>
        /// True when every cell under the shape centred on node is on the grid and walkable and,
        /// with dynamicAvoid, held by no other obstacle at or above level. False for a null node.
        /// </summary>
        public bool IsShapeAroundsWalkable(AstarNode node, BodyShapeType shape, BodyLevelType level, int obstacleId1, int obstacleId2, bool dynamicAvoid)
        {
            if (node == null)
            {
                return false;
            }
            int[,] shapes = GetShape(shape);
            for (int k = 0; k < shapes.GetLength(0); k++)
            {
                int nx = node.x + shapes[k, 0];
                int nz = node.z + shapes[k, 1];
                if (nx < 0 || nx >= NodeCountX || nz < 0 || nz >= NodeCountZ || !Nodes[nx, nz].Walkable)
                {
                    return false;
                }
                AstarNode cell = Nodes[nx, nz];
                if (dynamicAvoid && cell.ObstacleId != obstacleId1 && cell.ObstacleId != obstacleId2 && cell.OLevel >= level)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Stamps obstacleId and level on every cell of the shape centred on pos; off the grid it
        /// does nothing.
        /// </summary>
        public void ChangeNodeObstacleLevel(int obstacleId, Vector3 pos, BodyLevelType level, BodyShapeType shape)
        {
            AstarNode node = GetNode(pos);
            if (node == null)
            {
                return;
            }
            int[,] shapes = GetShape(shape);
            for (int k = 0; k < shapes.GetLength(0); k++)
            {
                int nx = node.x + shapes[k, 0];
                int nz = node.z + shapes[k, 1];
                if (nx >= 0 && nx < NodeCountX && nz >= 0 && nz < NodeCountZ)
                {
                    Nodes[nx, nz].ObstacleId = obstacleId;
                    Nodes[nx, nz].OLevel = level;
                }
            }
        }

        public bool IsPositionInMap(Vector3 pos)
        {
            return GetNode(pos) != null;
        }

        private void OnDestroy()
        {
            if (Singleton<AstarPathManager>.Instance.GetNodeManager(MapType) == this)
            {
                Singleton<AstarPathManager>.Instance.RemoveNodeManager(MapType);
            }
        }
    }
}
