/*
 * Holds a player's standby flag for a list of race ids and caches that player's session data when
 * constructed; its Execute does nothing.
 */
using System.Collections.Generic;
using BelriLix;
using ConfigData;
using UnityEngine;

#pragma warning disable 414
#pragma warning disable 649

namespace CellWar
{
    [System.Serializable]
    public class AllRaceStandbyAction : NetAction
    {
        private List<int> m_raceId;
        private bool m_isStandby;
        private PlayerSessionData m_playerSessionData;

        public AllRaceStandbyAction(long playerId, List<int> raceId, bool isStandby)
        {
            m_raceId = raceId;
            PlayerId = playerId;
            m_isStandby = isStandby;
            // The player id must already be present in PlayerDataList when the action is built.
            m_playerSessionData = Singleton<BattleData>.Instance.PlayerDataList[PlayerId];
        }

        public override void Execute()
        {
        }
    }
}
