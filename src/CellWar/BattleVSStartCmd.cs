/*
 * Starting the VS context loads the BattleStartView prefab from the prefab/battle bundle under the
 * context's root, typed as a BattleVSView.
 */
using BelriLix;

namespace CellWar
{
    public class BattleVSStartCmd : CmdBase
    {
        public BattleVSStartCmd()
        {
        }

        public override void Execute()
        {
            base.Execute();

            Singleton<LoadBundlePrefabTool>.Instance.LoadPrefab<BattleVSView>("prefab/battle", "BattleStartView", ContextView.transform);
        }

    }
}
