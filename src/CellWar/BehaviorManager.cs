/*
 * Keeps one shared lookup of behavior trees keyed by tree type, with a guard so initialization
 * runs only once.
 */
using System.Collections.Generic;

namespace CellWar
{
    public class BehaviorManager : BelriLix.Singleton<BehaviorManager>
    {
        private bool loaded;
        private Dictionary<int, SimpleAI.BehaviorTree> treeNodes = new Dictionary<int, SimpleAI.BehaviorTree>();

        public void Initialize()
        {
            if (loaded)
                return;

            loaded = true;
        }

        /// <summary>
        /// The tree type is cast to int to form the key, and null is returned when no tree is
        /// stored under that key.
        /// </summary>
        public SimpleAI.BehaviorTree GetBehavior(BehaviorTreeType treeType)
        {
            if (treeNodes.ContainsKey((int)treeType))
                return treeNodes[(int)treeType];

            return null;
        }
    }
}
