/*
 * Per-race battle data: the owning player, its config, the ids of its monsters, its current
 * builder, its map node and its spawn origin.
 */
using System.Collections.Generic;

using UnityEngine;

namespace CellWar
{
    public class RaceSessionData : EntitySessionData
    {
        public long PlayerId;

        public ConfigData.RaceConfigData ConfigData;

        public List<int> CurMonsterList = new List<int>();

        public MonsterSession CurGeneratedBuilder;

        public MapNode AtMapNode;

        /// <summary>
        /// 种族刷怪原生出生点
        /// </summary>
        public Vector3 OriginRacePos = Vector3.zero;

        /// <summary>
        /// 连接种族个数
        /// </summary>
        public int ConnectRaceCount = 1;

        /// <summary>
        /// Returns the monster cost unchanged: 10 in gives 10 out.
        /// </summary>
        public int GetGeneratorCost(int monsterCost)
        {
            return monsterCost;
        }
    }
}
