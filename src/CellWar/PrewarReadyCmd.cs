/*
 * Two commands open and close the pre-battle selection module. The start command loads the
 * PrewarSelectView prefab from the prewar bundle under the context view, and the end command
 * releases that bundle asset.
 */
using BelriLix;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CellWar
{
    public class PrewarSelectEndCmd : CmdBase
    {
        public override void Execute()
        {
            base.Execute();
            Debug.Log("关闭战前选择模块");
            Singleton<BundleManager>.Instance.ReleaseAsset("prefab/prewar");
        }
    }
    public class PrewarSelectStartCmd : CmdBase
    {
        public override void Execute()
        {
            base.Execute();
            Debug.Log("开启战前选卡");
            Singleton<LoadBundlePrefabTool>.Instance.LoadPrefab<PrewarSelectView>("prefab/prewar", "PrewarSelectView", ContextView.transform);
        }
    }
}
