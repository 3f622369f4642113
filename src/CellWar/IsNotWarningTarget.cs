/*
 * Behavior-tree condition that fails only while a living warning target exists; no target or a
 * dead one gives SUCCESS, the inverse of having a live target.
 */
using UnityEngine;
using SimpleAI;

namespace  CellWar
{
    public class IsNotWarningTarget : AICondition
    {
        public IsNotWarningTarget() : base("IsNotWarningTarget") { }

        protected override NodeState Tick(AITemplateData inputData, AITemplateData outputData)
        {
            base.Tick(inputData, outputData);
            AIInputData input = inputData.Get<AIInputData>();
            if (input.monsterData.WarningTargetData != null)
            {
                if (input.monsterData.WarningTargetData.IsDeath == false)
                {
                    return NodeState.FAILURE;
                }
            }
            return NodeState.SUCCESS;
        }
	}
}
