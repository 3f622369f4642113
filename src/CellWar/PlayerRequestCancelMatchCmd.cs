/*
 * Runs on MainSignal.CancleFight and asks IPlayerLogic to cancel the pending match.
 */
using BelriLix;
using ProtoVO;
using UnityEngine;

namespace CellWar
{
    public class PlayerRequestCancelMatchCmd : CmdBase
    {
        [Inject]
        public IPlayerLogic m_playerLogic { get; set; }

        public override void Execute()
        {
            m_playerLogic.RequestCanceMatch();
        }
    }
}
