/*
 * Bundles what an AI behavior reads for one monster: the monster's session and data, plus the
 * battle and map singletons that SetData passes in. Each instance starts with its own empty
 * distance dictionaries, and nothing here fills them.
 */
namespace CellWar
{
    using System.Collections.Generic;

    public class AIInputData : SimpleAI.AITemplateData
    {
        public MonsterSession monster;
        public MonsterSessionData monsterData;
        public BattleData battleData;
        public MapData mapData;
        public Dictionary<int, float> AttackSessionDist = new Dictionary<int, float>();
        public Dictionary<int, float> WarningSessionDist = new Dictionary<int, float>();

        /// <summary>
        /// Only stores references. Call this before OutputData.SetData, because that method copies
        /// monsterData from this object.
        /// </summary>
        public void SetData(MonsterSession _monster, MonsterSessionData _monsterData, BattleData _battleData, MapData _mapData)
        {
            this.monster = _monster;
            this.monsterData = _monsterData;
            this.battleData = _battleData;
            this.mapData = _mapData;
        }
    }
}
