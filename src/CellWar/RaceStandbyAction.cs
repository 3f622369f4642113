/*
 * Network action carrying a player id, a race id and a standby flag. Execute looks up the race
 * session in BattleData by its id.
 */
using System;
using BelriLix;

namespace CellWar
{
    [Serializable]
    public class RaceStandbyAction : NetAction
    {
        private int m_raceId;
        private bool m_isStandby;
        private PlayerSessionData m_playerSessionData;
        public RaceStandbyAction(long playerId, int raceId, bool isStandby)
        {
            this.m_raceId = raceId;
            this.PlayerId = playerId;
            this.m_isStandby = isStandby;
            // The player session is resolved at construction.
            this.m_playerSessionData = Singleton<BattleData>.Instance.PlayerDataList[this.PlayerId];
        }

        public override void Execute()
        {
            RaceSession curRace = Singleton<BattleData>.Instance.RaceDic[m_raceId];
        }
    }
}
