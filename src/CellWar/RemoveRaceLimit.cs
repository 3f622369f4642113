/*
 * Keeps OneByOneLimit's left-up checks and replaces both right-down checks with edge snapping
 * against endPoint, so hits beyond either far edge are pulled back onto it.
 */
using BelriLix;
using UnityEngine;

namespace CellWar
{
    public class RemoveRaceLimit : OneByOneLimit
    {
        public RemoveRaceLimit()
        {
        }

        public override MapNode GetHostRightDownLimit(Vector3 hitPos)
        {
            // With host start (2,0,2) and end (8,0,8): hit (10,y,3) gives (8,y,3), hit (5,y,12)
            // gives (5,y,8), and hits inside return null.
            if (hitPos.x > this.endPoint.x || hitPos.z > this.endPoint.z)
            {
                if (hitPos.x > this.endPoint.x)
                {
                    this.vct = new Vector3(this.endPoint.x, hitPos.y, Mathf.Clamp(hitPos.z, this.startPoint.z, this.endPoint.z));
                }
                else if (hitPos.z > this.endPoint.z)
                {
                    this.vct = new Vector3(hitPos.x, hitPos.y, this.endPoint.z);
                }
                else
                {
                    this.vct = new Vector3(this.endPoint.x, hitPos.y, this.endPoint.z);
                }
                this.node = Singleton<MapData>.Instance.Grid.GetNode(this.vct);
                return this.node;
            }
            return null;
        }

        public override MapNode GetGuestRightDownLimit(Vector3 hitPos)
        {
            if (hitPos.x < this.endPoint.x || hitPos.z < this.endPoint.z)
            {
                if (hitPos.x < this.endPoint.x)
                {
                    // Guest mirror, with comparisons reversed and clamp bounds swapped, since the
                    // guest's endPoint has the lower x and z.
                    this.vct = new Vector3(this.endPoint.x, hitPos.y, Mathf.Clamp(hitPos.z, this.endPoint.z, this.startPoint.z));
                }
                else if (hitPos.z < this.endPoint.z)
                {
                    this.vct = new Vector3(hitPos.x, hitPos.y, this.endPoint.z);
                }
                else
                {
                    this.vct = new Vector3(this.endPoint.x, hitPos.y, this.endPoint.z);
                }
                this.node = Singleton<MapData>.Instance.Grid.GetNode(this.vct);
                return this.node;
            }
            return null;
        }
    }
}
