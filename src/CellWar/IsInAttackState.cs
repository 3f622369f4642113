/*
 * Behavior-tree condition that succeeds only while the monster's session state is Attack and fails
 * in every other state.
 */
using UnityEngine;
using SimpleAI;

namespace  CellWar
{
    public class IsInAttackState : AICondition
    {
        public IsInAttackState() : base("IsInAttackState") { }

        protected override NodeState Tick(AITemplateData inputData, AITemplateData outputData)
        {
            base.Tick(inputData, outputData);
            AIInputData input = inputData.Get<AIInputData>();

            return input.monsterData.SessionState == SessionStateType.Attack ? NodeState.SUCCESS : NodeState.FAILURE;
        }
    }
}
