/*
 * IMapLogic bound in MapContext; it receives the map server by injection.
 */
using UnityEngine;
using BelriLix;

namespace CellWar
{
    public class MapLogicNet : IMapLogic
    {
        public MapLogicNet()
        {
        }

        [Inject]
        public MapServer server { get; set; }
    }
}
