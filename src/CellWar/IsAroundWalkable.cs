/*
 * Condition that asks the A* path manager singleton whether the area around the monster is
 * walkable. It passes the monster's navigation type, body level and body shape, and succeeds or
 * fails on the answer.
 */
using UnityEngine;

namespace CellWar
{
    /// <summary>
    /// 检查周围是否可行走
    /// </summary>
    public class IsAroundWalkable : SimpleAI.AICondition
    {
        public IsAroundWalkable()
            : base("IsAroundWalkable")
        {
        }

        protected override SimpleAI.NodeState Tick(SimpleAI.AITemplateData inputData, SimpleAI.AITemplateData outputData)
        {
            base.Tick(inputData, outputData);

            var input = inputData.Get<AIInputData>();

            // The monster's own Id is passed with its body data, followed by the constants 0 and
            // true, the same leading pair that SearchReachablePath passes to FindPath.
            var result = BelriLix.Singleton<SimpleAstar.AstarPathManager>.Instance.IsAroundWalkable(input.monsterData.NavigationType,
                                                    input.monsterData.Position,
                                                    input.monsterData.BodyLevel,
                                                    input.monsterData.BodyShape,
                                                    input.monsterData.Id,
                                                    0,
                                                    true);

            return result ? SimpleAI.NodeState.SUCCESS : SimpleAI.NodeState.FAILURE;
        }
    }
}
