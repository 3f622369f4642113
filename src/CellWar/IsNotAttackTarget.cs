using UnityEngine;
using SimpleAI;

namespace  CellWar
{
    /// <summary>
    /// Fails when a living attack target exists; otherwise succeeds only when no target object is
    /// set.
    /// </summary>
    public class IsNotAttackTarget : AICondition
    {
        public IsNotAttackTarget() : base("IsNotAttackTarget") { }

        protected override NodeState Tick(AITemplateData inputData, AITemplateData outputData)
        {
            base.Tick(inputData, outputData);
            AIInputData input = inputData.Get<AIInputData>();
            if (input.monsterData.AttackTargetData != null)
            {
                if (input.monsterData.AttackTargetData.IsDeath == false)
                {
                    return NodeState.FAILURE;
                }
            }
            if (input.monsterData.AttackTarget == null)
            {
                return NodeState.SUCCESS;
            }
            return NodeState.FAILURE;
        }
	}
}
