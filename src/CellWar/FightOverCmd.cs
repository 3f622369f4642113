/*
 * Command that, when executed, passes its injected integer type to the injected player logic's
 * FightOver.
 */
using UnityEngine;

namespace CellWar
{
    public class FightOverCmd : BelriLix.CmdBase
    {
        public FightOverCmd()
        {
        }

        [Inject]
        public IPlayerLogic playerLogic { get; set; }
        [Inject]
        public int type { get; set; }

        public override void Execute()
        {
            this.playerLogic.FightOver(type);
        }
    }
}
