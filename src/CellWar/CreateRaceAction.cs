/*
 * Places a new race building for a player at a grid location and charges energy for it. The
 * constructor caches the player's session data. Execute checks that the node is empty and that the
 * player can pay, then fills a RaceSessionData, spawns and registers the session, raises the
 * player's next cost for that race type and marks the node as an obstacle.
 */
using UnityEngine;
using BelriLix;
using ConfigData;
using LitJson;

namespace CellWar
{
    [System.Serializable]
    public class CreateRaceAction : NetAction
    {
        #region fields
        private int m_raceId;
        private Vector3 m_location;
        private int m_angel;
        private PlayerSessionData m_playerSessionData;
        public CreateRaceAction(long playerId, int raceId, int level, Vector3 location, int angle)
        {
            m_raceId = raceId;
            m_location = location;
            m_angel = angle;
            PlayerId = playerId;
            m_playerSessionData = Singleton<BattleData>.Instance.PlayerDataList[PlayerId];
        }
        #endregion
        public override void Execute()
        {
            RaceConfigData raceInfo = Singleton<ConfigDataManager<RaceConfigData>>.Instance.GetConfigData(m_raceId);
            // The emptiness check uses the location before the MapY lift that is applied further
            // down.
            if (!Singleton<MapData>.Instance.Grid.IsEmpty(m_location, 0, 0))
            {
                return;
            }
            // The price is the player's current cost for this race type, not a fixed config value.
            // The tip text differs for the local player and for others.
            if (!m_playerSessionData.CanCreateRace(m_playerSessionData.CurRaceCostDic[raceInfo.TypeId]))
            {
                if (PlayerId == Singleton<GameData>.Instance.MyId) 
                {
                    Singleton<BattleSignal>.Instance.EnergyTipSignal.Dispatch("能量不足");
                }
                else
                {
                    Singleton<BattleSignal>.Instance.EnergyTipSignal.Dispatch("配置表能量不一致");
                }
                return;
            }

            RaceSessionData raceSessionData = new RaceSessionData();
            raceSessionData.PlayerId = PlayerId;
            raceSessionData.ConfigData = raceInfo;
            // The new race gets a fresh id from BattleData, and that id also becomes its RaceDic
            // key.
            raceSessionData.Id = Singleton<BattleData>.Instance.GetRaceNewId();

            // Attaches to the new race each of the player's current monsters whose Race equals
            // this race id.
            foreach (var kv in m_playerSessionData.CurMonsterDic)
            {
                if (kv.Value.Race == m_raceId)
                {
                    raceSessionData.CurMonsterList.Add(kv.Key);
                }
            }
            raceSessionData.Camp = m_playerSessionData.Camp;
            raceSessionData.TheHostGuestType = m_playerSessionData.TheHostGuestType;
            Vector3 euler = new Vector3(0, m_angel, 0);
            // Lifts the spawn point to the map's height; the rotation is a yaw of m_angel degrees.
            m_location += new Vector3(0, Singleton<BattleData>.Instance.MapY, 0);
            raceSessionData.Position = m_location;
            raceSessionData.Rotation = Quaternion.Euler(euler);

            // The spawned object is named from the race id and the new race id and is placed under
            // RaceRoot.
            RaceSession raceSession = EntitySessionFactory.CreateSession<RaceSession>(raceSessionData,
                 "Race_" + m_raceId.ToString() + "_" + raceSessionData.Id.ToString(), "RaceRoot", m_location, euler);
            
            Singleton<BattleData>.Instance.RaceDic.Add(raceSessionData.Id, raceSession);
            m_playerSessionData.RemoveEnergy(m_playerSessionData.CurRaceCostDic[raceInfo.TypeId]);
            // Each placement raises that type's cost by SupPosCost, capped at MaxDeployCost.
            // Example: cost 3, SupPosCost 2, cap 6: the player pays 3 and the next costs 5, then
            // pays 5 and the next costs 6.
            m_playerSessionData.CurRaceCostDic[raceInfo.TypeId] += raceInfo.SupPosCost;
            m_playerSessionData.CurRaceCostDic[raceInfo.TypeId] = m_playerSessionData.CurRaceCostDic[raceInfo.TypeId] > raceInfo.MaxDeployCost ?
                raceInfo.MaxDeployCost : m_playerSessionData.CurRaceCostDic[raceInfo.TypeId];
            Singleton<BattleSignal>.Instance.UpdateRaceCostSignal.Dispatch(PlayerId, raceInfo.TypeId);

            // Marks the node that the new session reports as an obstacle on the map grid.
            Singleton<MapData>.Instance.Grid.SetState(
                raceSession.SessionData.AtMapNode, MapNodeState.Obstacle);
        }
    }
}
