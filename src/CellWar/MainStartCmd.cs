/*
 * Loads the MainView prefab from the prefab/mainview bundle when the main context starts;
 * MainEndCmd releases that bundle.
 */
namespace CellWar
{
    public class MainStartCmd : BelriLix.CmdBase
    {
        public override void Execute()
        {
            UnityEngine.Debug.Log("开启主界面");
            BelriLix.Singleton<BelriLix.LoadBundlePrefabTool>.Instance.LoadPrefab<MainView>("prefab/mainview", "MainView", ContextView.transform);
        }
    }
}
