/*
 * On leaving the login module, logs the close, removes the IPView object pool and releases the
 * prefab/login bundle asset.
 */
using BelriLix;
using UnityEngine;

namespace CellWar
{
    public class LoginEndCmd : CmdBase
    {
        public LoginEndCmd()
        {
        }

        public override void Execute()
        {
            Debug.Log("关闭登录模块");
            PoolManager.Remove("IPView");
            Singleton<BundleManager>.Instance.ReleaseAsset("prefab/login");
        }
    }
}
