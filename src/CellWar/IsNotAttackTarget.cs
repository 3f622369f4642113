using UnityEngine;
using SimpleAI;

namespace  CellWar
{
    /// <summary>
    /// Succeeds when a living attack target exists or no target object is set; fails only when a
    /// target is set but dead or without data.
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
                    return NodeState.SUCCESS;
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
