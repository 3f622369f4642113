/*
 * Keeps an axis-aligned rectangle on the map's x–z plane and turns a pointer hit into the grid
 * node inside it. SetLimitPoint must run before GetMapNode, because until then all four bounds are
 * zero and every hit clamps to x 0, z 0. The four side-limit methods return null here; subclasses
 * override them and share the vct, node, startPoint and endPoint properties.
 */
using UnityEngine;
using BelriLix;

namespace CellWar
{
    public class BaseMapLimit : IMapLimit
    {
        public Vector3 vct { get; set; }
        public MapNode node { get; set; }
        public Vector3 hitPos { get; set; }
        public Vector3 startPoint { get; set; }
        public Vector3 endPoint { get; set; }

        protected float xMin;
        protected float xMax;
        protected float zMin;
        protected float zMax;

        public BaseMapLimit()
        {

        }

        public virtual MapNode GetHostLeftUpLimit(Vector3 hitPos)
        {
            return null;
        }

        public virtual MapNode GetGuestLeftUpLimit(Vector3 hitPos)
        {
            return null;
        }

        public virtual MapNode GetHostRightDownLimit(Vector3 hitPos)
        {
            return null;
        }

        public virtual MapNode GetGuestRightDownLimit(Vector3 hitPos)
        {
            return null;
        }

        public virtual MapNode GetMapNode(Vector3 hitPos)
        {
            // Only x and z are clamped and y passes through; with bounds x 1..5 and z 2..8, a hit
            // at (7, y, 0) becomes (5, y, 2).
            hitPos = new Vector3(Mathf.Clamp(hitPos.x, xMin, xMax), hitPos.y, Mathf.Clamp(hitPos.z, zMin, zMax));
            MapNode node = Singleton<MapData>.Instance.Grid.GetNode(hitPos);
            return node;
        }

        public virtual void SetLimitPoint(Vector3 sPoint, Vector3 ePoint)
        {
            // Corners may come in either order: sPoint (5,0,2) and ePoint (1,0,8) give x 1..5 and
            // z 2..8.
            xMin = sPoint.x < ePoint.x ? sPoint.x : ePoint.x;
            xMax = sPoint.x < ePoint.x ? ePoint.x : sPoint.x;
            zMin = sPoint.z < ePoint.z ? sPoint.z : ePoint.z;
            zMax = sPoint.z < ePoint.z ? ePoint.z : sPoint.z;
        }
    }
}
