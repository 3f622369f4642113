/*
 * Runs on MainSignal.ApplayFight, which UpdateMatch dispatches from MatchRequest, and asks
 * IPlayerLogic to start matching.
 */
using BelriLix;
using ProtoVO;
using UnityEngine;

namespace CellWar
{
    public class PlayerRequestMatchCmd : CmdBase
    {
        [Inject]
        public IPlayerLogic m_playerLogic { get; set; }

        public override void Execute()
        {
            m_playerLogic.RequestMatch();
        }
    }
}
