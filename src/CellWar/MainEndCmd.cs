/*
 * When the main context ends, releases the prefab/mainview bundle asset that MainStartCmd loads
 * from.
 */
namespace CellWar
{
    public class MainEndCmd : BelriLix.CmdBase
    {
        public override void Execute()
        {
            UnityEngine.Debug.Log("关闭主界面模块");
            BelriLix.Singleton<BelriLix.BundleManager>.Instance.ReleaseAsset("prefab/mainview");
        }
    }
}
