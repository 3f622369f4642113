/*
 * On context start, loads the ReNameView prefab from the rename bundle under the context's root
 * transform.
 */
using BelriLix;

namespace CellWar
{
    public class ReNameStartCmd : CmdBase
    {
        public override void Execute()
        {
            base.Execute();
            Singleton<LoadBundlePrefabTool>.Instance.LoadPrefab<ReNameView>("prefab/rename", "ReNameView", ContextView.transform);
        }
    }
}
