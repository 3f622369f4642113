/*
 * Empty model bound as a singleton in the tip context. It holds no state.
 */
using BelriLix;
using ConfigData;
using ProtoVO;
using UnityEngine;
using UnityEngine.UI;

namespace CellWar
{
    public class TipModel : ModelBase
    {
        public TipModel()
        {
            
        }
    }
}
