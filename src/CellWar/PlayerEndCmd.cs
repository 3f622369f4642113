/*
 * Runs once when PlayerContext ends and only calls the base Execute.
 */
using BelriLix;
using ProtoVO;
using UnityEngine;

namespace CellWar
{
    public class PlayerEndCmd : CmdBase
    {
        public override void Execute()
        {
            base.Execute();
        }
    }
}
