/*
 * The IMonsterLogic implementation that MonsterContext binds. Each request is forwarded to the
 * injected MonsterServer, which sends it to the fight room. Race creation is the one method with
 * work of its own: it resolves the attack direction locally before sending.
 */
using BelriLix;
using ProtoVO;
using UnityEngine;

namespace CellWar
{
    public class MonsterLogicNet : IMonsterLogic
    {
        /// <summary>
        /// Filled by injection; MonsterContext binds MonsterServer as a singleton, so every user
        /// shares one instance.
        /// </summary>
        [Inject]
        public MonsterServer m_server { get; set; }
        /// <summary>
        /// 生成单位
        /// </summary>
        public void RequestCreateMonster(int raceId, int monsterId)
        {
            m_server.RequestCreateMonster(raceId, monsterId);
        }

        /// <summary>
        /// 创建种族
        /// </summary>
        public void RequestCreateRace(long playerId, int raceId, int level, Vector3 targetPos)
        {
            // This is the same host/guest choice MonsterLogicLocal makes. A host player gets
            // HostAttackDirect and anyone else gets GuestAttackDirect. Only its y, truncated to
            // int, is passed on as the angle.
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
            m_server.RequestCreateRace(playerId, raceId, level, targetPos, (int)angle.y);
        }

        /// <summary>
        /// 种族释放技能
        /// </summary>
        public void RequestPlayMagicSkill(long playerId, int magicId, Vector3 targetPos)
        {
            m_server.RequestPlayMagicSkill(playerId, magicId, targetPos);
        }

        public void RequestRaceEvolution(long playerId, int raceId)
        {
            m_server.RaceEvolution(playerId, raceId);
        }

        /// <summary>
        /// 种族位移
        /// </summary>
        public void RequestRaceMove(long playerId, int raceId, Vector3 targetPos)
        {
            m_server.RequestRaceMove(playerId, raceId, targetPos);
        }
        
        /// <summary>
        /// 购买战场增益
        /// </summary>
        public void PurchaseBattleBuff(long playerId, int buyId, int ownId)
        {
            // buyId and ownId pass through unchanged; MonsterServer stores them in the x and y
            // fields.
            m_server.PurchaseBattleBuff(playerId, buyId, ownId);
        }

        /// <summary>
        /// 原子塔建造
        /// </summary>
        public void RequestAtomicBuild(long playerId, int entityId)
        {
            m_server.RequestAtomicBuild(playerId, entityId);
        }

        public void RequestAtomicShoot(int entityId)
        {
            m_server.RequestAtomicShoot(entityId);
        }
    }
}
