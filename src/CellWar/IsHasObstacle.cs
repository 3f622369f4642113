/*
 * Behavior-tree condition that maps the monster data's IsHasObstacle flag to SUCCESS or FAILURE
 * and changes nothing.
 */
using UnityEngine;
using SimpleAI;

namespace  CellWar
{
    public class IsHasObstacle : AICondition
    {
        public IsHasObstacle() : base("IsHasObstacle") { }

        protected override NodeState Tick(AITemplateData inputData, AITemplateData outputData)
        {
            base.Tick(inputData, outputData);
            AIInputData input = inputData.Get<AIInputData>();
            return input.monsterData.IsHasObstacle ? NodeState.SUCCESS : NodeState.FAILURE;
        }
    }
}
