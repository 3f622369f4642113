/*
 * Command bound to the VS context's end event; it runs only the base command behaviour.
 */
using BelriLix;

namespace CellWar
{
    public class BattleVSEndCmd : CmdBase
    {
        public BattleVSEndCmd()
        {
        }

        public override void Execute()
        {
            base.Execute();
        }
    }
}
