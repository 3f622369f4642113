/*
 * When the pre-match context starts, loads PrewarReadyView from the prefab/prewar bundle as a
 * child of the context view.
 */
using strange.extensions.command.impl;
using BelriLix;

namespace CellWar
{
    public class PrewarReadyStartCmd : CmdBase
    {
        public PrewarReadyStartCmd()
        {

        }

        public override void Execute()
        {
            base.Execute();

            Singleton<LoadBundlePrefabTool>.Instance.LoadPrefab<PrewarReadyView>("prefab/prewar", "PrewarReadyView", ContextView.transform);
        }
    }
}
