/*
 * Unity entry component that creates the VS context for itself in Awake.
 */
using BelriLix;

namespace CellWar
{
    public class BattleVSEntry : ContextRoot
    {
        private void Awake()
        {
            context = new BattleVSContext(this);
        }
    }
}
