/*
 * Map server, a singleton in MapContext, with the map signal injected and a pair of hooks for
 * registering and removing network messages.
 */
using BelriLix;
using UnityEngine;

namespace CellWar
{
    public class MapServer : ServerBase
    {
        public MapServer()
        {
        }

        [Inject]
        public MapSignal signal { get; set; }


        #region network
        public void RegisterNetMsg()
        {
        }

        public void RemoveNetMsg()
        {
        }
#endregion

    }
}
