/*
 * Behavior-tree condition reporting the monster data's IsNotMove flag: SUCCESS when it is set,
 * FAILURE otherwise.
 */
using UnityEngine;
using SimpleAI;

namespace  CellWar
{
    public class IsNotMove : AICondition
    {
        public IsNotMove() : base("IsNotMove") { }

        protected override NodeState Tick(AITemplateData inputData, AITemplateData outputData)
        {
            base.Tick(inputData, outputData);
            AIInputData input = inputData.Get<AIInputData>();
            return input.monsterData.IsNotMove ? NodeState.SUCCESS : NodeState.FAILURE;
        }
    }
}
