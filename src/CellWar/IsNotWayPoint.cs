/*
 * Behavior-tree condition that succeeds when the waypoint is Vector3.zero, which this check treats
 * as no waypoint; any other position fails.
 */
using UnityEngine;
using SimpleAI;

namespace  CellWar
{
    public class IsNotWayPoint : AICondition
    {
        public IsNotWayPoint() : base("IsNotWayPoint") { }

        protected override NodeState Tick(AITemplateData inputData, AITemplateData outputData)
        {
            base.Tick(inputData, outputData);
            AIInputData input = inputData.Get<AIInputData>();
            if (input.monsterData.WayPoint == Vector3.zero)
                {
                    return NodeState.SUCCESS;
                }
            return NodeState.FAILURE;
        }
    }
}
