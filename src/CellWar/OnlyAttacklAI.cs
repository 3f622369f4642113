/*
 * Builds a tree that only fights: it attacks or searches for a target, and otherwise idles instead
 * of moving.
 */
using UnityEngine;

namespace CellWar
{
    public class OnlyAttacklAI : SimpleAI.BehaviorTree
    {
        public OnlyAttacklAI()
            : base("OnlyAttacklAI")
        {
            var rootNode = new SimpleAI.Priority(string.Empty);
            rootNode.Add(new NormalAttackAI()).Add(new DoIdle());
            this.Initialize(rootNode);
        }
    }
}
