/*
 * Logs out to the login scene: it stops both network channels, then removes all contexts and
 * finishes the teardown from the removal-complete event.
 */
using BelriLix;
using CellWar;
using Network;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LogicTool
{
    //--------------------------退出 到登录界面
    public static void ClearAllAndReturnLogin()
    {
        Singleton<NetManager>.Instance.Tcp.IsStart = false;
        Singleton<NetManager>.Instance.Udp.IsStart = false;

        // The handler is attached before RemoveAll so that it is in place when removal completes.
        RemoveCompleteAddListen();
        Singleton<ContextManager>.Instance.RemoveAll();
    }

    public static void RemoveCompleteAddListen()
    {
        Singleton<ContextManager>.Instance.RemoveCompleteEvent += RemoveCompleteCallBack;
    }


    public static void RemoveCompleteCallBack()
    {
        if (AppSetting.Instance.ChangeSceneAni != null)
        {        
            GameObject.Destroy(AppSetting.Instance.ChangeSceneAni.gameObject);
        }

        EventDispatcher.Clear();

        var obj = GameObject.Find("TransitionCanvas");
        if (obj != null)
        {
            GameObject.Destroy(obj);
        }

        SceneManager.LoadScene("LoginScene", LoadSceneMode.Single);

        // The handler detaches itself, so it runs once per logout.
        Singleton<ContextManager>.Instance.RemoveCompleteEvent -= RemoveCompleteCallBack;
    }
}
