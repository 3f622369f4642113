/*
 * Behavior-tree condition that returns FAILURE on every tick, whatever the monster or battle data
 * hold.
 */
using UnityEngine;
using SimpleAI;

namespace  CellWar
{
    public class IsStandBy : AICondition
    {
        public IsStandBy() : base("IsStandBy") { }

        protected override NodeState Tick(AITemplateData inputData, AITemplateData outputData)
        {
            base.Tick(inputData, outputData);
            AIInputData input = inputData.Get<AIInputData>();

            return NodeState.FAILURE;
        }
    }
}
