/*
 * End command for the tip context. It does nothing beyond the base command.
 */
using BelriLix;

namespace CellWar
{
    public class TipEndCmd : CmdBase
    {
        public override void Execute()
        {
            base.Execute();
        }
    }
}
