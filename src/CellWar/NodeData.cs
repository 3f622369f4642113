/*
 * Adapts a MonsterSession to SquarePacker as a square whose side is twice the session's
 * ShapeRadius, with its centre at half the side. ShapeRadius is read once, in the constructor.
 * Sorting orders nodes by area, largest first.
 */
using System;
using UnityEngine;

namespace CellWar
{
    public class NodeData : SquarePacker.INodeData, IComparable
    {
        public NodeData(MonsterSession session)
        {
            this.session = session;
            width = this.session.ShapeRadius * 2;
            height = this.session.ShapeRadius * 2;
            size = width * height;
            cx = width * 0.5f;
            cy = height * 0.5f;
        }

        public MonsterSession session { get; }
        public SquarePacker.RectNode node { get; set; }
        public float width { get; }
        public float height { get; }
        public float size { get; }
        public float cx { get; }
        public float cy { get; }

        /// <summary>
        /// 降序,降序则优先放置大的edge
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public int CompareTo(object obj)
        {
            float thisSize = size;
            float otherSize = ((NodeData)obj).size;

            // Example: radius 1 gives size 4 and sorts before radius 0.5 with size 1. Passing
            // anything but a NodeData, null included, throws.
            if (thisSize == otherSize)
                return 0;
            else if (thisSize > otherSize)
                return -1;
            else
                return 1;

        }
    }
}
