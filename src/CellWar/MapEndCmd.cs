/*
 * Command bound to the map context's end; it runs only the base Execute.
 */
using UnityEngine;

namespace CellWar
{
    public class MapEndCmd : BelriLix.CmdBase
    {
        public MapEndCmd()
        {
        }

        public override void Execute()
        {
            base.Execute();
        }
    }
}
