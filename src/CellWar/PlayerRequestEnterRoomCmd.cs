/*
 * Runs on MapSignal.CreatFightRoomSignal, which UpdateMatch dispatches after a match succeeds, and
 * asks IPlayerLogic to enter the room.
 */
using BelriLix;
using ProtoVO;
using UnityEngine;

namespace CellWar
{
    public class PlayerRequestEnterRoomCmd : CmdBase
    {
        [Inject]
        public IPlayerLogic m_playerLogic { get; set; }

        public override void Execute()
        {
            m_playerLogic.RequestEnterRoom();
        }
    }
}
