/*
 * Map model type, bound as a singleton in MapContext.
 */
using BelriLix;
using UnityEngine;

namespace CellWar
{
    public class MapModel : ModelBase
    {
        public MapModel()
        {
        }
    }
}
