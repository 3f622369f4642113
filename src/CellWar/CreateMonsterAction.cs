/*
 * Asks a race building to start producing a monster type, subject to the owning player's
 * per-monster limit. It spawns nothing itself: on success it sets the monster id on the race's
 * GeneratorMonsterComponent and turns on that component's StarInterval flag.
 */
using UnityEngine;
using BelriLix;
using ConfigData;
using LitJson;

namespace CellWar
{
    [System.Serializable]
    public class CreateMonsterAction : NetAction
    {
        #region fields
        private int m_raceId;
        private int m_monsterId;
        public CreateMonsterAction(int raceId, int monsterId)
        {
            m_raceId = raceId;
            m_monsterId = monsterId;
        }
        #endregion
        public override void Execute()
        {
            if (!Singleton<BattleData>.Instance.RaceDic.ContainsKey(m_raceId))
            {
                Debug.LogWarning("Creat Monster Error : Race Id " + m_raceId);
                return;
            }
            
            RaceSession raceSession = Singleton<BattleData>.Instance.RaceDic[m_raceId];
            GeneratorMonsterComponent monsterComponent = raceSession.GetElement<GeneratorMonsterComponent>();
            // The player is taken from the race session, not from the constructor.
            PlayerId = raceSession.SessionData.PlayerId;

            PlayerSessionData playerSessionData = Singleton<BattleData>.Instance.PlayerDataList[PlayerId];
            // A monster id missing from the player's limit table is rejected after every entry of
            // that table is logged as key and cur/total.
            if (!playerSessionData.CurLimitNum.ContainsKey(m_monsterId))
            {
                foreach (var kvp in playerSessionData.CurLimitNum)
                {
                    Debug.Log(kvp.Key + " " + kvp.Value.curCount + "/" + kvp.Value.totalCount);
                }
                return;
            }

            // A totalCount of zero or less means no cap. Example: curCount 8, CreatNum 3 and
            // totalCount 10 give 11 > 10, so the request is rejected.
            if (playerSessionData.CurLimitNum[m_monsterId].totalCount > 0 &&
                playerSessionData.CurLimitNum[m_monsterId].curCount +
                Singleton<ConfigDataManager<MonsterConfigData>>.Instance.GetConfigData(m_monsterId).CreatNum >
                playerSessionData.CurLimitNum[m_monsterId].totalCount)
            {
                return;
            }

            monsterComponent.CurMonsterId = m_monsterId;
            monsterComponent.StarInterval = true;
        }

    }
}
