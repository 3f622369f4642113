/*
 * Network action that moves a race's unit to a grid location raised to map height. Execute may
 * refuse the move for one builder kind and show a tip. Otherwise it updates grid occupancy and
 * then calls the race's OnMove with the old and new positions.
 */
using System;
using UnityEngine;
using BelriLix;

namespace CellWar
{
    [Serializable]
    public class RaceMoveAction : NetAction
    {
        private int m_raceId;
        private Vector3 m_location;
        private PlayerSessionData m_playerSessionData;
        public RaceMoveAction(long playerId, int raceId, Vector3 location)
        {
            this.m_raceId = raceId;
            this.PlayerId = playerId;
            this.m_location = location;
            // The player session is looked up when the action is built, not when it runs.
            this.m_playerSessionData = Singleton<BattleData>.Instance.PlayerDataList[this.PlayerId];
        }

        public override void Execute()
        {
            RaceSession curRace = Singleton<BattleData>.Instance.RaceDic[m_raceId];
            // The stored location itself is raised, so each Execute call on the same action adds
            // MapY again.
            m_location += new Vector3(0, Singleton<BattleData>.Instance.MapY, 0);
            if (RaceSystem.IsGenerateBuilder(this.m_raceId))
            {
                // Only races whose current builder has attribute type DengLiZiPingZhang are
                // checked, with one node width as both footprint sizes. A refusal returns before
                // any grid state changes.
                if (Singleton<BattleData>.Instance.RaceDic[this.m_raceId].SessionData.CurGeneratedBuilder.SessionData.ConfigData.AttributeTypeEnum == ConfigData.MonsterAttributeType.DengLiZiPingZhang)
                {
                    bool isPlaceAble = ((DengLiZiPingZhangSession)Singleton<BattleData>.Instance.RaceDic[this.m_raceId].SessionData.CurGeneratedBuilder)
                        .CanPlaced(m_location, Singleton<MapData>.Instance.ConfigData.NodeWidth, Singleton<MapData>.Instance.ConfigData.NodeWidth);

                    if (!isPlaceAble)
                    {
                        UICommonTool.TipEvent("不可移动", Singleton<ContextManager>.Instance.MiddleUICanvas);
                        return;
                    }
                }
            }

            // The old cell is freed before the target cell is marked as an obstacle, so a move
            // onto the node it stands on keeps that node an obstacle.
            MapNode oldNode = Singleton<MapData>.Instance.Grid.GetNode(curRace.SessionData.OriginRacePos);
            Singleton<MapData>.Instance.Grid.SetState(oldNode, MapNodeState.Empty);

            MapNode newNode = Singleton<MapData>.Instance.Grid.GetNode(m_location);
            Singleton<MapData>.Instance.Grid.SetState(newNode, MapNodeState.Obstacle);

            curRace.OnMove(curRace.SessionData.OriginRacePos, m_location);
        }
    }
}
