/*
 * Turns the monster toward its warning target's position and succeeds when that target exists and
 * is alive. Otherwise it fails without turning.
 */
using UnityEngine;

namespace CellWar
{
    /// <summary>
    /// 如果有警戒目标就转向警戒目标 使用于无大炮兵等单位
    /// </summary>
    public class DoRotationToWarningTarget : SimpleAI.AIAction
    {
        public DoRotationToWarningTarget()
            : base("DoRotationToWarningTarget")
        {
        }
        protected override SimpleAI.NodeState Tick(SimpleAI.AITemplateData inputData, SimpleAI.AITemplateData outputData)
        {
            base.Tick(inputData, outputData);

            var input = inputData.Get<AIInputData>();

            // A dead warning target counts as no target, so the node fails and its parent can try
            // another branch.
            if (input.monsterData.WarningTargetData != null && !input.monsterData.WarningTargetData.IsDeath)
            {
                // The rotation is applied directly on the monster object, not through a next-state
                // request.
                input.monster.RotateByTarget(input.monsterData.WarningTargetData.Position);
                return SimpleAI.NodeState.SUCCESS;
            }

            return SimpleAI.NodeState.FAILURE;
        }
    }
}
