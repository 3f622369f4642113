/*
 * Runs when the login context starts and loads the Login prefab from the prefab/login bundle,
 * passing the context view's transform; this brings up LoginView.
 */
namespace CellWar
{
    /// <summary>
    /// start后开启模块逻辑
    /// </summary>
    public class LoginStartCmd : BelriLix.CmdBase
    {
        public override void Execute()
        {
            UnityEngine.Debug.Log("开启登录模块");
            BelriLix.Singleton<BelriLix.LoadBundlePrefabTool>.Instance.LoadPrefab<LoginView>("prefab/login", "Login", ContextView.transform);
        }
    }
}
