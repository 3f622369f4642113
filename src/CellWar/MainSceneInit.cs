using BelriLix;
using UnityEngine;

namespace CellWar
{
    /// <summary>
    /// Opens the main menu and forces the first ranking request through.
    /// </summary>
    public class MainSceneInit : MonoBehaviour
    {
        void Start()
        {
            Singleton<ContextManager>.Instance.OpenNoCanvasUI<MainEntry>(string.Empty, UISortType.BottomUI);
            //assure that first tiem enter rankList will get data respectivly
            Singleton<GameData>.Instance.GetRankListGap = -600f;
        }
    }
}
