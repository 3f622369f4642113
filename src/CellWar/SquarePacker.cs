using System.Collections.Generic;

namespace CellWar
{
    /// <summary>
    /// Packs rectangles into one width x height area with a binary split tree. Every add packs all
    /// nodes again, largest first, so the slots of earlier nodes may move.
    /// </summary>
    public class SquarePacker
    {
        /// <summary>
        /// A rectangle to pack. cx and cy are its centre within its own rectangle.
        /// </summary>
        public interface INodeData
        {
            RectNode node { get; set; }
            float width { get; }
            float height { get; }
            float size { get; }
            float cx { get; }
            float cy { get; }
        }

        /// <summary>
        /// A cell of the split tree. A used cell holds data, whose centre in packer coordinates is
        /// (cx, cy); the free space left of it is split into right and down.
        /// </summary>
        public class RectNode
        {
            public float cx;
            public float cy;
            public INodeData data;
            internal float x;
            internal float y;
            internal float w;
            internal float h;
            internal RectNode right;
            internal RectNode down;

            internal RectNode(float x, float y, float w, float h)
            {
                this.x = x;
                this.y = y;
                this.w = w;
                this.h = h;
            }
        }

        private float m_width;
        private float m_height;
        private List<INodeData> m_datas = new List<INodeData>();

        /// <summary>
        /// The packed nodes of the last successful add.
        /// </summary>
        public List<RectNode> nodeList = new List<RectNode>();

        public SquarePacker(float width, float height)
        {
            m_width = width;
            m_height = height;
        }

        /// <summary>
        /// Packs the packed nodes and the new one again. On failure the previous layout is kept
        /// and false is returned.
        /// </summary>
        public bool TryAdd(INodeData node)
        {
            var datas = new List<INodeData>(m_datas);
            datas.Add(node);
            // Stable insertion sort by the nodes' own order (larger first), so equal nodes keep
            // their order and both clients get the same layout.
            for (int i = 1; i < datas.Count; ++i)
            {
                var d = datas[i];
                int j = i - 1;
                while (j >= 0 && ((System.IComparable)datas[j]).CompareTo(d) > 0)
                {
                    datas[j + 1] = datas[j];
                    --j;
                }
                datas[j + 1] = d;
            }

            var root = new RectNode(0, 0, m_width, m_height);
            var packed = new List<RectNode>(datas.Count);
            foreach (var d in datas)
            {
                var cell = Find(root, d.width, d.height);
                if (cell == null)
                    return false;
                cell.data = d;
                cell.down = new RectNode(cell.x, cell.y + d.height, cell.w, cell.h - d.height);
                cell.right = new RectNode(cell.x + d.width, cell.y, cell.w - d.width, d.height);
                cell.cx = cell.x + d.cx;
                cell.cy = cell.y + d.cy;
                packed.Add(cell);
            }

            m_datas = datas;
            nodeList = packed;
            foreach (var cell in packed)
            {
                cell.data.node = cell;
            }
            return true;
        }

        private static RectNode Find(RectNode cell, float w, float h)
        {
            if (cell.data != null)
                return Find(cell.right, w, h) ?? Find(cell.down, w, h);
            if (w <= cell.w && h <= cell.h)
                return cell;
            return null;
        }
    }
}
