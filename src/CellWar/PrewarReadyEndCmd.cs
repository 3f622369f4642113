/*
 * When the pre-match context ends, releases the prefab/prewar bundle asset that
 * PrewarReadyStartCmd loaded the view from.
 */
using strange.extensions.command.impl;
using BelriLix;

namespace CellWar
{
    public class PrewarReadyEndCmd : CmdBase
    {

        public PrewarReadyEndCmd()
        {

        }

        public override void Execute()
        {
            base.Execute();
            Singleton<BundleManager>.Instance.ReleaseAsset("prefab/prewar");
        }
    }
}
