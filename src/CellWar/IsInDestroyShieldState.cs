/*
 * Behavior-tree condition that succeeds only while the monster's session state is DestroyShield
 * and fails in every other state.
 */
using UnityEngine;
using SimpleAI;

namespace  CellWar
{
    public class IsInDestroyShieldState : AICondition
    {
        public IsInDestroyShieldState() : base("IsInDestroyShieldState") { }

        protected override NodeState Tick(AITemplateData inputData, AITemplateData outputData)
        {
            base.Tick(inputData, outputData);
            AIInputData input = inputData.Get<AIInputData>();

            return input.monsterData.SessionState == SessionStateType.DestroyShield ? NodeState.SUCCESS : NodeState.FAILURE;
        }
    }
}
