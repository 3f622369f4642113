/*
 * When the loading context ends, asks the bundle manager to release the LoadAssetsView asset.
 */
using BelriLix;

namespace CellWar
{
    public class LoadAssetsEndCmd : CmdBase
    {
        public LoadAssetsEndCmd()
        {

        }

        public override void Execute()
        {
            Singleton<BundleManager>.Instance.ReleaseAsset("LoadAssetsView");
        }
    }
}
