/*
 * Behavior-tree condition that consumes the IsMoveLowFrequency flag: when set, it clears the flag
 * and succeeds, so each setting yields one SUCCESS and later ticks fail until it is set again.
 */
using UnityEngine;
using SimpleAI;

namespace  CellWar
{
    public class IsMoveLowFrequence : AICondition
    {
        public IsMoveLowFrequence() : base("IsMoveLowFrequence") { }

        protected override NodeState Tick(AITemplateData inputData, AITemplateData outputData)
        {
            base.Tick(inputData, outputData);
            AIInputData input = inputData.Get<AIInputData>();
            if (input.monsterData.IsMoveLowFrequency)
            {
                input.monsterData.IsMoveLowFrequency = false;
                return NodeState.SUCCESS;
            }
            return NodeState.FAILURE;
        }
    }
}
