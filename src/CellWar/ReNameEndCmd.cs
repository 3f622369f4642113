/*
 * Releases the rename dialog's asset bundle when the rename context ends.
 */
using BelriLix;

namespace CellWar
{
    public class ReNameEndCmd : CmdBase
    {
        public override void Execute()
        {
            base.Execute();
            Singleton<BundleManager>.Instance.ReleaseAsset("prefab/rename");
        }
    }
}
