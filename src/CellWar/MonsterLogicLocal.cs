/*
 * Implements IMonsterLogic without the network. Each request is packed into a PlayerAction with
 * the same type code MonsterServer uses for it: 1 race, 2 monster, 3 skill, 4 evolution, 5 move, 6
 * atomic build, 7 atomic shoot, 8 buff. The action is then dispatched on
 * PlayerSignal.LocalActionSignal. PlayerContext binds that signal to PlayerLocalEventCmd, which
 * passes the action to IPlayerLogic.FightFrameDataParse at the current local frame index.
 */
using BelriLix;
using ProtoVO;
using UnityEngine;

namespace CellWar
{
    public class MonsterLogicLocal : IMonsterLogic
    {
        /// <summary>
        /// 生成单位
        /// </summary>
        public void RequestCreateMonster(int raceId, int monsterId)
        {
            PlayerAction action = new PlayerAction();
            action = new PlayerAction();
            action.raceId = raceId;
            action.monsterId = monsterId;
            // Only the race and monster ids are set; playerId stays at its default.
            action.type = 2;
            Singleton<PlayerSignal>.Instance.LocalActionSignal.Dispatch(action);
        }

        /// <summary>
        /// 创建种族
        /// </summary>
        public void RequestCreateRace(long playerId, int raceId, int level, Vector3 targetPos)
        {
            // The player's host or guest side decides which configured attack direction the new
            // race is given.
            PlayerSessionData playerData = Singleton<BattleData>.Instance.PlayerDataList[playerId];

            Vector3 angle = Vector3.zero;
            if (playerData.TheHostGuestType == HostGuestType.Host)
            {
                angle = Singleton<MapData>.Instance.ConfigData.HostAttackDirect;
            }
            else
            {
                angle = Singleton<MapData>.Instance.ConfigData.GuestAttackDirect;
            }

            PlayerAction action = new PlayerAction();
            action.playerId = playerId;
            action.raceId = raceId;
            action.level = level;
            // Coordinates are converted with FloatTool.FloatToInt before they are stored, the same
            // conversion MonsterServer applies.
            action.x = FloatTool.FloatToInt(targetPos.x);
            action.y = FloatTool.FloatToInt(targetPos.y);
            action.z = FloatTool.FloatToInt(targetPos.z);
            // Only the y component of the direction is sent. The cast to int truncates toward
            // zero, so a y of 179.6 becomes 179.
            action.angle = (int)angle.y;
            action.type = 1;
            Singleton<PlayerSignal>.Instance.LocalActionSignal.Dispatch(action);
        }

        /// <summary>
        /// 种族释放技能
        /// </summary>
        public void RequestPlayMagicSkill(long playerId, int magicId, Vector3 targetPos)
        {
            PlayerAction action = new PlayerAction();
            action.playerId = playerId;
            action.skillId = magicId;
            action.x = FloatTool.FloatToInt(targetPos.x);
            action.y = FloatTool.FloatToInt(targetPos.y);
            action.z = FloatTool.FloatToInt(targetPos.z);
            action.type = 3;
            Singleton<PlayerSignal>.Instance.LocalActionSignal.Dispatch(action);
        }

        public void RequestRaceEvolution(long playerId, int raceId)
        {
            PlayerAction action = new PlayerAction();
            action.playerId = playerId;
            action.raceId = raceId;
            action.type = 4;
            Singleton<PlayerSignal>.Instance.LocalActionSignal.Dispatch(action);
        }

        /// <summary>
        /// 种族位移
        /// </summary>
        public void RequestRaceMove(long playerId, int raceId, Vector3 targetPos)
        {
            PlayerAction action = new PlayerAction();
            action.playerId = playerId;
            action.x = FloatTool.FloatToInt(targetPos.x);
            action.y = FloatTool.FloatToInt(targetPos.y);
            action.z = FloatTool.FloatToInt(targetPos.z);
            action.raceId = raceId;
            action.type = 5;
            Singleton<PlayerSignal>.Instance.LocalActionSignal.Dispatch(action);
        }

        /// <summary>
        /// 购买战场增益
        /// </summary>
        public void PurchaseBattleBuff(long playerId, int buyId, int ownId)
        {
            PlayerAction action = new PlayerAction();
            action.playerId = playerId;
            // The buff request reuses the x and y fields to carry buyId and ownId rather than
            // coordinates, so whatever reads type 8 must take them from there.
            action.x = buyId;
            action.y = ownId;
            action.type = 8;
            Singleton<PlayerSignal>.Instance.LocalActionSignal.Dispatch(action);
        }

        /// <summary>
        /// 原子塔建造
        /// </summary>
        public void RequestAtomicBuild(long playerId, int entityId)
        {
            PlayerAction action = new PlayerAction();
            action.playerId = playerId;
            action.entityId = entityId;
            action.type = 6;
            Singleton<PlayerSignal>.Instance.LocalActionSignal.Dispatch(action);
        }

        public void RequestAtomicShoot(int entityId)
        {
            PlayerAction action = new PlayerAction();
            // Only the entity id goes with a shot; no player id is attached.
            action.entityId = entityId;
            action.type = 7;
            Singleton<PlayerSignal>.Instance.LocalActionSignal.Dispatch(action);
        }
    }
}
