/*
 * Builds the default tree: attack, or search for an attack target, and fall back to normal
 * movement when that branch fails.
 */
using UnityEngine;

/// <summary>
/// 自动寻找路线
/// </summary>
namespace CellWar
{
    public class NormalAI : SimpleAI.BehaviorTree
    {
        public NormalAI()
            : base("NormalAI")
        {
            var rootNode = new SimpleAI.Priority("rootNode");
            rootNode.Add(new NormalAttackAI()).Add(new NormalMoveAI());
            this.Initialize(rootNode);
        }
    }
}
