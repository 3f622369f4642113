/*
 * Boots the start scene: Awake initializes HTTP networking; Start opens the player context, kept
 * across scene loads, then the top-layer tip UI and bottom-layer login UI.
 */
using BelriLix;
using Network;
using UnityEngine;

namespace CellWar
{
    public class StartSceneInit : MonoBehaviour
    {
        private void Awake()
        {
            Singleton<NetManager>.Instance.InitHttp();
        }

        private void Start()
        {
            PlayerEntry pc = Singleton<ContextManager>.Instance.Open<PlayerEntry>();
            //不可见组件对应的game object和子节点不会销毁
            DontDestroyOnLoad(pc);
            //开启tip组件
            TipEntry ec = Singleton<ContextManager>.Instance.OpenNoCanvasUI<TipEntry>(string.Empty, UISortType.TopUI);
            //开启登陆组件
            Singleton<ContextManager>.Instance.OpenNoCanvasUI<LoginEntry>(string.Empty, UISortType.BottomUI);
        }
    }
}
