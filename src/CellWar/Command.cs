/*
 * Two commands that each run the base command step; the start command also loads the
 * PrewarMatchView prefab from the prewar bundle under the context view's transform.
 */
using BelriLix;
using UnityEngine;

namespace CellWar
{
    public class PrewarMatchEndCmd : CmdBase
    {
        public override void Execute()
        {
            base.Execute();
        }
    }
    public class PrewarMatchStartCmd : CmdBase
    {
        public override void Execute()
        {
            base.Execute();
            Singleton<LoadBundlePrefabTool>.Instance.LoadPrefab<PrewarMatchView>("prefab/prewar", "PrewarMatchView", ContextView.transform);
        }
    }
}
