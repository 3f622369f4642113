/*
 * Sets the move target from the warning target when that target is alive, otherwise from a
 * non-zero way point, and fails when neither exists. It raises IsNewMoveTarget whenever the chosen
 * position differs from the current move target, and it never lowers the flag.
 */
using UnityEngine;

namespace CellWar
{
    /// <summary>
    /// 切换移动目标
    /// </summary>
    public class SwichMoveTarget : SimpleAI.AIAction
    {
        public SwichMoveTarget()
            : base("SwichMoveTarget")
        {
        }

        protected override SimpleAI.NodeState Tick(SimpleAI.AITemplateData inputData, SimpleAI.AITemplateData outputData)
        {
            base.Tick(inputData, outputData);

            var input = inputData.Get<AIInputData>();
            var output = outputData.Get<AIOutputData>();

            //优先警戒目标
            if (input.monsterData.WarningTargetData != null && !input.monsterData.WarningTargetData.IsDeath)
            {
                // Example: with a move target of (1,0,0) and a warning target at (2,0,0), the flag
                // is set and the move target becomes (2,0,0). An unchanged position leaves the
                // flag as it was.
                if (input.monsterData.WarningTargetData.Position != output.monsterData.MoveTarget)
                {
                    output.monsterData.IsNewMoveTarget = true;
                }
                output.monsterData.MoveTarget = input.monsterData.WarningTargetData.Position;
            }
            else if (input.monsterData.WayPoint != Vector3.zero)
            {
                if (input.monsterData.WayPoint != output.monsterData.MoveTarget)
                {
                    output.monsterData.IsNewMoveTarget = true;
                }
                output.monsterData.MoveTarget = input.monsterData.WayPoint;
            }
            else
            {
                return SimpleAI.NodeState.FAILURE;
            }
            return SimpleAI.NodeState.SUCCESS;
        }
    }
}
