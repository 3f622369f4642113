/*
 * Adds edge snapping to the base rectangle for one-node placement. Each method returns null when
 * the hit is on the allowed side of its boundary. Otherwise it pulls the hit onto that boundary,
 * stores the result in vct and node, and returns the node. Host methods assume startPoint has the
 * lower x and z, and guest methods assume it has the higher ones.
 */
using BelriLix;
using UnityEngine;

namespace CellWar
{
    public class OneByOneLimit : BaseMapLimit
    {
        public OneByOneLimit()
        {
        }

        public override MapNode GetHostLeftUpLimit(Vector3 hitPos)
        {
            // With host start (2,0,2) and end (8,0,8): hit (0,y,5) snaps to (2,y,5), and hit
            // (4,y,0) snaps to (4,y,2) with x left unclamped.
            if (hitPos.x < this.startPoint.x || hitPos.z < this.startPoint.z)
            {
                if (hitPos.x < this.startPoint.x)
                {
                    this.vct = new Vector3(this.startPoint.x, hitPos.y, Mathf.Clamp(hitPos.z, this.startPoint.z, this.endPoint.z));
                }
                else if (hitPos.z < this.startPoint.z)
                {
                    this.vct = new Vector3(hitPos.x, hitPos.y, this.startPoint.z);
                }
                else
                {
                    this.vct = new Vector3(this.startPoint.x, hitPos.y, this.startPoint.z);
                }
                this.node = Singleton<MapData>.Instance.Grid.GetNode(this.vct);
                return this.node;
            }
            return null;
        }

        public override MapNode GetGuestLeftUpLimit(Vector3 hitPos)
        {
            if (hitPos.x > this.startPoint.x || hitPos.z > this.startPoint.z)
            {
                if (hitPos.x > this.startPoint.x)
                {
                    // The clamp bounds are swapped here because the guest's endPoint holds the
                    // lower z.
                    this.vct = new Vector3(this.startPoint.x, hitPos.y, Mathf.Clamp(hitPos.z, this.endPoint.z, this.startPoint.z));
                }
                else if (hitPos.z > this.startPoint.z)
                {
                    this.vct = new Vector3(hitPos.x, hitPos.y, this.startPoint.z);
                }
                else
                {
                    this.vct = new Vector3(this.startPoint.x, hitPos.y, this.startPoint.z);
                }
                this.node = Singleton<MapData>.Instance.Grid.GetNode(this.vct);
                return this.node;
            }
            return null;
        }

        public override MapNode GetHostRightDownLimit(Vector3 hitPos)
        {
            // Needs x before end.x and z past end.z, and then clamps both axes, e.g. hit (4,y,10)
            // gives (4,y,8). A hit with x at or past end.x returns null whatever its z.
            if (hitPos.x < this.endPoint.x)
            {
                if (hitPos.z > this.endPoint.z)
                {
                    this.vct = new Vector3(Mathf.Clamp(hitPos.x, this.startPoint.x, this.endPoint.x), hitPos.y, Mathf.Clamp(hitPos.z, this.startPoint.z, this.endPoint.z));
                    this.node = Singleton<MapData>.Instance.Grid.GetNode(this.vct);
                    return this.node;
                }
            }
            return null;
        }

        public override MapNode GetGuestRightDownLimit(Vector3 hitPos)
        {
            if (hitPos.x > this.endPoint.x)
            {
                if (hitPos.z < this.endPoint.z)
                {
                    // Guest mirror: x past end.x and z before end.z, with swapped clamp bounds.
                    this.vct = new Vector3(Mathf.Clamp(hitPos.x, this.endPoint.x, this.startPoint.x), hitPos.y, Mathf.Clamp(hitPos.z, this.endPoint.z, this.startPoint.z));
                    this.node = Singleton<MapData>.Instance.Grid.GetNode(this.vct);
                    return this.node;
                }
            }
            return null;
        }

    }
}
