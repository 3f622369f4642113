/*
 * Leaf action that always succeeds and asks for the idle state by writing Idle as the monster's
 * next state.
 */
using UnityEngine;

namespace CellWar
{
    /// <summary>
    /// 发呆
    /// </summary>
    public class DoIdle : SimpleAI.AIAction
    {
        public DoIdle()
            : base("DoIdle")
        {
        }

        protected override SimpleAI.NodeState Tick(SimpleAI.AITemplateData inputData, SimpleAI.AITemplateData outputData)
        {
            base.Tick(inputData, outputData);

            // Only the output monster data is touched, so the current state stays as it is until
            // something applies NextState.
            var output = outputData.Get<AIOutputData>();
            output.monsterData.NextState = SessionStateType.Idle;

            return SimpleAI.NodeState.SUCCESS;
        }
    }
}
