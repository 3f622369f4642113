/*
 * Behavior-tree condition that succeeds when the move target equals the waypoint; Unity's Vector3
 * == uses a small tolerance, so nearly equal positions also match.
 */
using UnityEngine;
using SimpleAI;

namespace  CellWar
{
    public class IsMoveTargetIsWayPoint : AICondition
    {
        public IsMoveTargetIsWayPoint() : base("IsMoveTargetIsWayPoint") { }

        protected override NodeState Tick(AITemplateData inputData, AITemplateData outputData)
        {
            base.Tick(inputData, outputData);
            AIInputData input = inputData.Get<AIInputData>();

		    if (input.monsterData.WayPoint == input.monsterData.MoveTarget)
		    {
		    	return NodeState.SUCCESS;
		    }

            return NodeState.FAILURE;
        }
    }

}
