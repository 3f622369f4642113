/*
 * Sends monster and race requests to the fight room. Every method builds one PlayerAction, sets
 * the fields its request needs plus a numeric type code, and wraps it in C2SPlayerAction. It then
 * hands the wrapper to NetManager.Send with the FIGHT_ROOM_PLAYER_ACTION message id. The type
 * codes match the ones MonsterLogicLocal dispatches locally, so both paths build the same action
 * for a given request.
 */
using BelriLix;
using ProtoVO;
using Network;
using UnityEngine;

namespace CellWar
{
    public class MonsterServer : ServerBase
    {
        /// <summary>
        /// 生成怪物
        /// </summary>
        public void RequestCreateMonster(int raceId, int monsterId)
        {
            // Type 2 carries only the race and monster ids; no player id is set.
            C2SPlayerAction playerAction = new C2SPlayerAction();
            playerAction.playerAction = new PlayerAction();
            playerAction.playerAction.monsterId = monsterId;
            playerAction.playerAction.raceId = raceId;
            playerAction.playerAction.type = 2;
            // Every send in this class passes the same message id and the same true flag.
            Singleton<NetManager>.Instance.Send(Game.FIGHT_ROOM_PLAYER_ACTION, true, playerAction);
        }

        /// <summary>
        /// The angle arrives already computed; MonsterLogicNet derives it from the player's host or
        /// guest side.
        /// </summary>
        public void RequestCreateRace(long playerId, int raceId, int level, Vector3 targetPos, int angle)
        {
            C2SPlayerAction playerAction = new C2SPlayerAction();
            PlayerAction action = new PlayerAction();
            action.playerId = playerId;
            action.raceId = raceId;
            action.level = level;
            // Coordinates go through FloatTool.FloatToInt, the same conversion the local path
            // uses.
            action.x = FloatTool.FloatToInt(targetPos.x);
            action.y = FloatTool.FloatToInt(targetPos.y);
            action.z = FloatTool.FloatToInt(targetPos.z);
            action.angle = angle;
            action.type = 1;
            playerAction.playerAction = action;
            Singleton<NetManager>.Instance.Send(Game.FIGHT_ROOM_PLAYER_ACTION, true, playerAction);
        }

        public void RequestPlayMagicSkill(long playerId, int magicId, Vector3 targetPos)
        {
            C2SPlayerAction playerAction = new C2SPlayerAction();
            PlayerAction action = new PlayerAction();
            action.playerId = playerId;
            action.skillId = magicId;
            action.x = FloatTool.FloatToInt(targetPos.x);
            action.y = FloatTool.FloatToInt(targetPos.y);
            action.z = FloatTool.FloatToInt(targetPos.z);
            action.type = 3;
            playerAction.playerAction = action;
            Singleton<NetManager>.Instance.Send(Game.FIGHT_ROOM_PLAYER_ACTION, true, playerAction);
        }

        public void RaceEvolution(long playerId, int raceId)
        {
            C2SPlayerAction playerAction = new C2SPlayerAction();
            PlayerAction action = new PlayerAction();
            action.playerId = playerId;
            action.raceId = raceId;
            // Evolution, type 4, carries only the player and race ids.
            action.type = 4;
            playerAction.playerAction = action;
            Singleton<NetManager>.Instance.Send(Game.FIGHT_ROOM_PLAYER_ACTION, true, playerAction);
        }

        public void RequestRaceMove(long playerId, int raceId, Vector3 targetPos)
        {
            C2SPlayerAction playerAction = new C2SPlayerAction();
            PlayerAction action = new PlayerAction();
            action.playerId = playerId;
            action.x = FloatTool.FloatToInt(targetPos.x);
            action.y = FloatTool.FloatToInt(targetPos.y);
            action.z = FloatTool.FloatToInt(targetPos.z);
            action.raceId = raceId;
            // A move, type 5, sends the player id, race id and converted target position, with no
            // angle or level.
            action.type = 5;
            playerAction.playerAction = action;
            Singleton<NetManager>.Instance.Send(Game.FIGHT_ROOM_PLAYER_ACTION, true, playerAction);
        }

        public void PurchaseBattleBuff(long playerId, int buyId, int ownId)
        {
            C2SPlayerAction playerAction = new C2SPlayerAction();
            PlayerAction action = new PlayerAction();
            action.playerId = playerId;
            // For type 8, x and y hold buyId and ownId rather than coordinates.
            action.x = buyId;
            action.y = ownId;
            action.type = 8;
            playerAction.playerAction = action;
            Singleton<NetManager>.Instance.Send(Game.FIGHT_ROOM_PLAYER_ACTION, true, playerAction);
        }

        public void RequestAtomicBuild(long playerId, int entityId)
        {
            C2SPlayerAction playerAction = new C2SPlayerAction();
            playerAction.playerAction = new PlayerAction();
            playerAction.playerAction.playerId = playerId;
            playerAction.playerAction.entityId = entityId;
            // An atomic build, type 6, ties a player id to an entity id.
            playerAction.playerAction.type = 6;
            Singleton<NetManager>.Instance.Send(Game.FIGHT_ROOM_PLAYER_ACTION, true, playerAction);
        }

        public void RequestAtomicShoot(int entityId)
        {
            C2SPlayerAction playerAction = new C2SPlayerAction();
            playerAction.playerAction = new PlayerAction();
            // A shot, type 7, sends the entity id alone, with no player id.
            playerAction.playerAction.entityId = entityId;
            playerAction.playerAction.type = 7;
            Singleton<NetManager>.Instance.Send(Game.FIGHT_ROOM_PLAYER_ACTION, true, playerAction);
        }
    }
}
