/*
 * Unity component whose Awake builds a MapContext with itself as the context view.
 */
using UnityEngine;

namespace CellWar
{
    public class MapEntry : BelriLix.ContextRoot
    {
        public MapEntry()
        {
        }

        void Awake()
        {
            this.context = new MapContext(this);
        }
    }
}
