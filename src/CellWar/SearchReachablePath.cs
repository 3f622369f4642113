/*
 * Asks the A* path manager singleton for a path from the monster's position to its move target. It
 * passes the monster's body data and FindPathCallback, and succeeds when the request returns true.
 */
using UnityEngine;

namespace CellWar
{
    /// <summary>
    /// 寻找寻路
    /// </summary>
    public class SearchReachablePath : SimpleAI.AIAction
    {
        public SearchReachablePath()
            : base("SearchReachablePath")
        {
        }

        protected override SimpleAI.NodeState Tick(SimpleAI.AITemplateData inputData, SimpleAI.AITemplateData outputData)
        {
            base.Tick(inputData, outputData);

            var input = inputData.Get<AIInputData>();
            var output = outputData.Get<AIOutputData>();

            var result = false;
            // A zero move target counts as no target, so no request is made and the node fails.
            if (input.monsterData.MoveTarget != Vector3.zero)
            {
                // The result only tells whether FindPath returned true, while the path data is
                // handed to FindPathCallback.
                result = BelriLix.Singleton<SimpleAstar.AstarPathManager>.Instance.FindPath(input.monsterData.NavigationType,
                                            input.monsterData.Position,
                                            input.monsterData.MoveTarget,
                                            input.monsterData.BodyLevel,
                                            input.monsterData.BodyShape,
                                            input.monsterData.Id,
                                            0,
                                            true,
                                            true,
                                            input.monsterData.FindPathCallback);
            }

            return result ? SimpleAI.NodeState.SUCCESS : SimpleAI.NodeState.FAILURE;
        }
    }
}
