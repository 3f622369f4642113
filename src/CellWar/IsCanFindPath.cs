/*
 * Passes only when the monster is within path-finding time, its surroundings are walkable, and the
 * low-frequency move check passes.
 */
using UnityEngine;

namespace CellWar
{
    public class IsCanFindPath : SimpleAI.Sequence
    {
        public IsCanFindPath()
            : base("IsCanFindPath")
        {
            this.Add(new IsInFindPathTime()).Add(new IsAroundWalkable()).Add(new IsMoveLowFrequence());
        }
    }
}
