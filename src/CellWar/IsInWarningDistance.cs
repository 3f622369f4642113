/*
 * Behavior-tree condition that succeeds when a living warning target exists and the monster data's
 * IsInWarningDistance reports it within range; a missing or dead target fails, and the output
 * distance is ignored.
 */
using UnityEngine;
using SimpleAI;

namespace  CellWar
{
    public class IsInWarningDistance : AICondition
    {
        public IsInWarningDistance() : base("IsInWarningDistance") { }

        protected override NodeState Tick(AITemplateData inputData, AITemplateData outputData)
        {
            base.Tick(inputData, outputData);
            AIInputData input = inputData.Get<AIInputData>();


            if (input.monsterData.WarningTargetData != null)
            {
                if(input.monsterData.WarningTargetData.IsDeath == false)
                {
                    float inRangeDist;
                    return input.monsterData.IsInWarningDistance(input.monsterData.WarningTargetData, out inRangeDist) ? NodeState.SUCCESS : NodeState.FAILURE;
                }
            }

            return NodeState.FAILURE;
        }
    }
}
