/*
 * Empty model bound as a singleton in the rename context. It holds no state.
 */
using BelriLix;
using UnityEngine;

namespace CellWar
{
    public class ReNameModel : ModelBase
    {
        public ReNameModel()
        {
            
        }
    }
}
