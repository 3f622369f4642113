using UnityEngine;

namespace CellWar
{
    /// <summary>
    /// RequestAtomicShoot takes only the entity id, while RequestAtomicBuild also takes a player
    /// id.
    /// </summary>
    public interface IMonsterLogic
    {
        /// <summary>
        /// 请求产生怪物
        /// </summary>
        /// <param name="raceId">种族id</param>
        /// <param name="monsterId">怪物id</param>
        void RequestCreateMonster(int raceId, int monsterId);

        /// <summary>
        /// Unlike RequestCreateMonster, this also takes the player id, a level and a target
        /// position.
        /// </summary>
        void RequestCreateRace(long playerId, int raceId, int level, Vector3 targetPos);
        /// <summary>
        /// 请求释放魔法
        /// </summary>
        /// <param name="magicId">魔法id</param>
        void RequestPlayMagicSkill(long playerId, int magicId, Vector3 targetPos);

        void RequestRaceEvolution(long playerId, int raceId);

        void RequestRaceMove(long playerId, int raceId, Vector3 targetPos);
        //购买
        void PurchaseBattleBuff(long playerId, int buyId, int ownId);

        /// <summary>
        /// 请求原子弹建造
        /// </summary>
        /// <param name="entityId">原子弹id</param>
        void RequestAtomicBuild(long playerId, int entityId);
        /// <summary>
        /// 请求原子弹射击
        /// </summary>
        /// <param name="entityId">原子弹id</param>
        void RequestAtomicShoot(int entityId);
    }
}
