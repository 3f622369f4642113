/*
 * Leaf action that always succeeds and asks for the standby state as the monster's next state.
 * Nothing in the input data affects the result.
 */
using UnityEngine;

namespace CellWar
{
    /// <summary>
    /// 待命
    /// </summary>
    public class DoStandby : SimpleAI.AIAction
    {
        public DoStandby()
            : base("DoStandby")
        {
        }

        protected override SimpleAI.NodeState Tick(SimpleAI.AITemplateData inputData, SimpleAI.AITemplateData outputData)
        {
            base.Tick(inputData, outputData);

            var output = outputData.Get<AIOutputData>();
            output.monsterData.NextState = SessionStateType.StandBy;

            return SimpleAI.NodeState.SUCCESS;
        }
    }

}
