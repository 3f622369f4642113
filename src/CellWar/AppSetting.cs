#region Using Directives

using System.Text;
using System.Collections;

using TinySDK;
using BelriLix;
using DG.Tweening;
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.SceneManagement;

using Network;

#endregion

namespace CellWar
{
    public class AppSetting : MonoBehaviour
    {
        public string platform;
        private static AppSetting m_instance;

        public static AppSetting Instance
        {
            get { return m_instance; }
        }
        
        [UnityEngine.Header("是否拷贝资源")]
        public bool InitResZip;

        [UnityEngine.Header("是否重新拷贝资源")]
        public bool OpenUpdate;

        [UnityEngine.Header("是否关闭Log")]
        public bool CloseLog = false;

        public AppMode AppRunModel;
        public RunPlatform AppRunPlatfom = RunPlatform.Standalone;

        private GameObject initScene;

        public bool isRelogin;

        public const string SERVER_ID = "ts01";
        public const string SERVER_NAME = "文明之荣耀";

        [UnityEngine.HideInInspector]
        public ChangeSceneAniEvent ChangeSceneAni;

        private float m_pauseTime;
        private float m_pauseContinueTime;

        private void Awake()
        {
            UnityEngine.Screen.sleepTimeout = (int) SleepTimeout.NeverSleep;

            m_instance = this;
            API.Init(OnSDKLogout);
            Hashtable config = API.GetConfig();
            gameID = HashtableHelper.GetString(config, "game_id");
            platformID = HashtableHelper.GetString(config, "pt_id");
            refer = HashtableHelper.GetString(config, "refer");
            sdkVersion = HashtableHelper.GetString(config, "sdk_version");
            UnityEngine.Debug.Log(string.Format("SDK infos[gameID:{0},ptid:{1},refer:{2},ver:{3},IP:{4}]",gameID,platformID,refer,sdkVersion, IPManager.GetIP(IPManager.ADDRESSFAM.IPv4)));

            //针对android target进行特殊处理
            if (Application.platform == RuntimePlatform.Android)
            {
                AppRunPlatfom = RunPlatform.Android;
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                AppRunPlatfom = RunPlatform.IOS;
            }
            else
            {
                AppRunPlatfom = RunPlatform.Standalone;
            }

            platform = AppRunPlatfom.ToString();

            #if C2_SDK
                AppRunModel = AppMode.Release; //sdk环境下
            #endif

            QualitySettings.vSyncCount = 1;
            UnityEngine.Application.targetFrameRate = 60;

            DontDestroyOnLoad(this);
            
            if (AppRunModel == AppMode.Developing)
            {
                Singleton<BundleManager>.Instance.IsLoadInEditor = true;
                Singleton<LuaManager>.Instance.IsLoadBundle = false;
            }
            else if (AppRunModel == AppMode.Release)
            {
                Singleton<BundleManager>.Instance.IsLoadInEditor = false;
                Singleton<LuaManager>.Instance.IsLoadBundle = true;
				
                UnityEngine.Debug.unityLogger.logEnabled = !CloseLog;
            }
            else if (AppRunModel == AppMode.QA)
            {
            }

            Singleton<VersionManager>.Instance.desAction = DesAction;

            //加载入口
            Singleton<ContextManager>.Instance.CreateUICanvas();
            DontDestroyOnLoad(Singleton<ContextManager>.Instance.UIRoot);
            Singleton<ContextManager>.Instance.OpenNoCanvasUI<LoadAssetsEntry>(string.Empty, UISortType.BottomUI);
            
            Singleton<VersionManager>.Instance.OnEndAction += delegate ()
            {
                Singleton<BundleManager>.Instance.Init();
                PoolManager.Init();
                Singleton<MusicManager>.Instance.Init();
                Singleton<LocalDataManager>.Instance.LoadData();

                Singleton<ContextManager>.Instance.Close<LoadAssetsEntry>(true);
                
                SceneManager.LoadScene("LoginScene");
                Singleton<GameData>.Instance.Initialize();
                Singleton<GameData>.Instance.EventSysCtrl = GameObject.Find("EventSystem").GetComponent<UnityEngine.EventSystems.EventSystem>();
                DontDestroyOnLoad(Singleton<GameData>.Instance.EventSysCtrl);
            };
            Singleton<VersionManager>.Instance.Start();
            Singleton<NetBusinessManager>.Instance.Init();
        }

        private void Start()
        {

        }

        private void DesAction(long long1, long long2, string des)
        {
            Singleton<LoadAssetsSignal>.Instance.UpdateProgress.Dispatch(long1, long2);
        }

        private void Update()
        {
            Singleton<NetManager>.Instance.Update();
            Singleton<NetBusinessManager>.Instance.UpdateMatch();
            Singleton<VersionManager>.Instance.fsmManager.Update();
        }

        private void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                m_pauseTime = Time.realtimeSinceStartup;
                m_pauseContinueTime = 0f;
            }
            else
            {
                m_pauseContinueTime = Time.realtimeSinceStartup - m_pauseTime;
            }
            Debug.Log("-----------OnApplicationPause " + pause + " time " + m_pauseTime + " continuTime " + m_pauseContinueTime);
            if (m_pauseContinueTime > 30f)
            {
                Logout();
                Debug.Log("-----------OnApplicationPause timeOut" );
            }
        }

        private void OnApplicationQuit()
        {
            API.SDKGameExit();
            API.Dispose();
            Singleton<NetManager>.Instance.ShutDown();
            Singleton<GameData>.Instance.Release();
            
            UnityEngine.Screen.sleepTimeout = (int) SleepTimeout.SystemSetting;
        }

        private void OnSDKLogout()
        {
            Logout();
            isRelogin = true;
        }

        private void Logout()
        {
            LogicTool.ClearAllAndReturnLogin();
            Singleton<NetManager>.Instance.Disconnect(NetSocketType.Tcp);
            Singleton<NetManager>.Instance.Disconnect(NetSocketType.Udp);
        }

        public string gameID { get; private set; }

        public string platformID { get; private set; }

        public string refer { get; private set; }

        public string sdkVersion { get; private set; }
    }
}
