/*
 * IMapLogic implementation with no members beyond a constructor.
 */
using UnityEngine;
using BelriLix;

namespace CellWar
{
    public class MapLogicLocal : IMapLogic
    {
        public MapLogicLocal()
        {
        }
    }
}
