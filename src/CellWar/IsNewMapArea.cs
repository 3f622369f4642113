/*
 * Behavior-tree condition that detects area changes: it classifies the monster's position by its
 * host or guest side through the map data and, when the area differs from the stored one, records
 * it through the output data and succeeds.
 */
using UnityEngine;
using SimpleAI;

namespace  CellWar
{
    public class IsNewMapArea : AICondition
    {
        public IsNewMapArea() : base("IsNewMapArea") { }

        protected override NodeState Tick(AITemplateData inputData, AITemplateData outputData)
        {
            base.Tick(inputData, outputData);
            AIInputData input = inputData.Get<AIInputData>();

            MapAreaType area = input.mapData.GetAreaType(input.monsterData.TheHostGuestType, input.monsterData.Position);
            if(area != input.monsterData.CurrentMapArea)
            {
                AIOutputData output = outputData.Get<AIOutputData>();
                output.monsterData.CurrentMapArea = area;
                return NodeState.SUCCESS;
            }

            return NodeState.FAILURE;
        }
    }
}
