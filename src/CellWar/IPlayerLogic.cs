/*
 * Player networking contract: register and remove message handlers, request matchmaking and room
 * entry, fetch frame ranges, parse each frame's actions, and report the fight's end.
 */
using System.Collections.Generic;
using ProtoVO;

namespace CellWar
{
    public interface IPlayerLogic
    {
        void RegisterNetMsg();

        void RemoveNetMsg();

        void RequestMatch();

        void RequestCanceMatch();

        void RequestEnterRoom();

        void RequestEnterRoomCallback();

        void RequestFrameData(int frameIndex, int frameCount);

        void FightFrameDataParse(int frameIndex, List<PlayerAction> actions);

        void FightOver(int type);
    }
}
