/*
 * Behavior-tree condition testing arrival at the move target on the horizontal plane: the y
 * difference is zeroed and the distance is compared with shape radius plus arrive distance, e.g.
 * radius 0.5, arrive distance 1 and offset (1, 5, 1) give 1.41 ≤ 1.5, so SUCCESS.
 */
using UnityEngine;
using SimpleAI;

namespace  CellWar
{
    public class IsMoveToTargetArrive : AICondition
    {
        public IsMoveToTargetArrive() : base("IsMoveToTargetArrive") { }

        protected override NodeState Tick(AITemplateData inputData, AITemplateData outputData)
        {
            base.Tick(inputData, outputData);
            AIInputData input = inputData.Get<AIInputData>();

		    Vector3 myPosition = input.monsterData.Position;
            Vector3 movePosition = Vector3.zero;
            // A zero move target is read as no target, so the condition fails.
            if (input.monsterData.MoveTarget != Vector3.zero)
		    {
		    	 movePosition = input.monsterData.MoveTarget;
		    }
		    else
            {
                return NodeState.FAILURE;
            }

            Vector3 direction = myPosition - movePosition;
		    direction.y = 0;

            float dist = input.monster.ShapeRadius + input.monsterData.ArrivePointDist;
            AIOutputData output = outputData.Get<AIOutputData>();
            if (direction.magnitude <= dist)
		    {
		    	return NodeState.SUCCESS;
		    }

            return NodeState.FAILURE;
        }
    }
}
