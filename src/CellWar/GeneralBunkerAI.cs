using UnityEngine;

namespace CellWar
{
    public class GeneralBunkerAI : SimpleAI.BehaviorTree
    {
        /// <summary>
        /// Attacks if it can; otherwise it holds while in attack state, so the attack is not
        /// broken off, and idles in any other state.
        /// </summary>
        public GeneralBunkerAI()
            : base("GeneralBunkerAI")
        {
            var doIdle = new SimpleAI.Priority("doIdle");
            doIdle.Add(new IsInAttackState()).Add(new DoIdle());

            var rootNode = new SimpleAI.Priority("rootNode");
            rootNode.Add(new NormalAttackAI()).Add(doIdle);
            this.Initialize(rootNode);
        }

    }
}
