/*
 * Divides a rectangle on the XZ plane into square MapNodes. It answers lookups by index or world
 * position, rectangular area queries around a node, and obstacle checks and state changes over
 * those areas. LoadGrid must run before any other call, because it stores the origin and inverse
 * node width that GetNode(Vector3) uses to turn a world position into indices. Area queries return
 * lists that IsEmpty and SetState then walk, so the same area call decides which nodes are tested
 * and which are marked.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CellWar
{
    public class MapGrid
    {
        private int m_xcount;
        private int m_zcount;
        private MapNode[,] m_nodes;
        Vector3 _offset;
        float _scale;

        public int XCount
        {
            get { return m_xcount; }
        }

        public int ZCount
        {
            get { return m_zcount; }
        }
        public MapNode[,] Nodes
        {
            get
            {
                return m_nodes;
            }
        }

        public void LoadGrid(Vector3 startPos, int xCount, int zCount, float nodeWidth)
        {
            _offset = startPos;
            // Stored as a reciprocal so the position lookup can multiply; a node width of 0.5
            // gives a scale of 2.
            _scale = 1.0f / nodeWidth;
            m_xcount = xCount;
            m_zcount = zCount;
            m_nodes = new MapNode[m_xcount, m_zcount];
            // Index runs with z fastest, so node (i, j) gets i * zCount + j; with zCount 4, node
            // (2, 1) is 9.
            int index = 0;
            for (int i = 0; i < m_xcount; i++)
            {
                for (int j = 0; j < m_zcount; j++)
                {
                    // Positions are node centres: with start x 0 and width 2, column 3 sits at x
                    // 7.
                    float xPos = startPos.x + i * nodeWidth + nodeWidth * 0.5f;
                    float zPos = startPos.z + j * nodeWidth + nodeWidth * 0.5f;
                    Vector3 pos = new Vector3(xPos, startPos.y, zPos);
                    Nodes[i, j] = new MapNode(pos, index++, i, j, nodeWidth);
                }
            }
        }

        public MapNode GetNode(int x, int z)
        {
            if (x < m_xcount && x >= 0 && z < m_zcount && z >= 0)
                return Nodes[x, z];
            else
                return null;
        }

        /// <summary>
        /// Unlike the integer overload, this never returns null. The cast truncates toward zero,
        /// and the clamp pins any position off the grid to the nearest edge node; a relative x of
        /// -5 maps to column 0.
        /// </summary>
        public MapNode GetNode(Vector3 pos)
        {
            pos -= _offset;
            pos *= _scale;
            int index_x = (int)pos.x;
            int index_z = (int)pos.z;
            index_x = Mathf.Clamp(index_x, 0, Nodes.GetUpperBound(0));
            index_z = Mathf.Clamp(index_z, 0, Nodes.GetUpperBound(1));
            return Nodes[index_x, index_z];
        }

        public List<MapNode> GetNodesByNoCenterPoint(Vector3 pos, int xCount, int zCount)
        {
            MapNode node = GetNode(pos);
            return GetNodesByNoCenterPoint(node, xCount, zCount);
        }

        /// <summary>
        /// The half-open loops take offsets -count to count - 1, giving an even-sized 2*xCount by
        /// 2*zCount block in which the given node is not the centre. Counts 1 and 1 give the node
        /// plus its three neighbours toward lower x and z. Cells off the grid are dropped, and a
        /// zero count returns just the node.
        /// </summary>
        public List<MapNode> GetNodesByNoCenterPoint(MapNode node, int xCount, int zCount)
        {
            List<MapNode> nodes = new List<MapNode>();

            if (node != null)
            {
                if (xCount == 0 || zCount == 0)
                {
                    nodes.Add(node);
                    return nodes;
                }

                for (int i = -xCount; i < xCount; i++)
                {
                    for (int j = -zCount; j < zCount; j++)
                    {
                        int index_x = node.x + i;
                        int index_z = node.z + j;
                        if (index_x < m_xcount && index_x >= 0 && index_z < m_zcount && index_z >= 0)
                        {
                            nodes.Add(Nodes[index_x, index_z]);
                        }
                    }
                }
            }
            return nodes;
        }

        public List<MapNode> GetNodes(Vector3 pos, int xCount, int zCount)
        {
            MapNode node = GetNode(pos);
            return GetNodes(node, xCount, zCount);
        }

        /// <summary>
        /// The inclusive loops give a (2*xCount+1) by (2*zCount+1) block centred on the node and
        /// clipped at the grid edge, so counts 1 and 1 give up to 9 nodes. A null node gives an
        /// empty list.
        /// </summary>
        public List<MapNode> GetNodes(MapNode node, int xCount, int zCount)
        {
            List<MapNode> nodes = new List<MapNode>();

            if (node != null)
            {
                if (xCount == 0 || zCount == 0)
                {
                    nodes.Add(node);
                    return nodes;
                }

                for (int i = -xCount; i <= xCount; i++)
                {
                    for (int j = -zCount; j <= zCount; j++)
                    {
                        int index_x = node.x + i;
                        int index_z = node.z + j;
                        if (index_x < m_xcount && index_x >= 0 && index_z < m_zcount && index_z >= 0)
                        {
                            nodes.Add(Nodes[index_x, index_z]);
                        }
                    }
                }
            }
            return nodes;
        }
        public bool IsEmpty(Vector3 pos, int xCount, int zCount)
        {
            return IsEmpty(GetNodes(pos, xCount, zCount));
        }

        /// <summary>
        /// Only the Obstacle state blocks; every other state counts as empty.
        /// </summary>
        public bool IsEmpty(MapNode node)
        {
            if (node.State == MapNodeState.Obstacle)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// An empty list counts as empty.
        /// </summary>
        public bool IsEmpty(List<MapNode> nodes)
        {
            for (int i = 0; i < nodes.Count; i++)
            {
                if (nodes[i].State == MapNodeState.Obstacle)
                {
                    return false;
                }
            }
            return true;
        }

        public void SetState(Vector3 pos, int xCount, int zCount, MapNodeState state)
        {
            SetState(GetNodes(pos, xCount, zCount), state);
        }

        public void SetState(List<MapNode> nodes, MapNodeState state)
        {
            for (int i = 0; i < nodes.Count; i++)
            {
                SetState(nodes[i], state);
            }
        }

        public void SetState(MapNode node, MapNodeState state)
        {
            node.State = state;
        }

        /// <summary>
        /// Resets every node, obstacles included, to Empty.
        /// </summary>
        public void SetClearMapState()
        {
            for (int i = 0; i < m_xcount; i++)
            {
                for (int j = 0; j < m_zcount; j++)
                {
                    Nodes[i, j].State = MapNodeState.Empty;
                }
            }
        }
    }

    public class MapNode
    {
        public int index;
        public int x;
        public int z;
        public float Width;
        public Vector3 Position;
        public MapNodeState State;

        /// <summary>
        /// Set only by the six-argument constructor; LoadGrid uses the other one, so this stays
        /// null for grid-built nodes.
        /// </summary>
        public Transform tran;

        public MapNode(Vector3 pos, int index, int x, int z, float width)
        {
            Position = pos;
            this.index = index;
            this.x = x;
            this.z = z;
            Width = width;
        }


        public MapNode(Vector3 pos, int index, int x, int z, float width, Transform tran)
        {
            Position = pos;
            this.index = index;
            this.x = x;
            this.z = z;
            Width = width;
            this.tran = tran;
        }
    }
}
