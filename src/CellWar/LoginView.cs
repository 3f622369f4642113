/*
 * Login screen. On wake it sizes the background to the game screen, stops music, wires the Play
 * button, hides the account field and the button, shows an SDK notice and asks for an SDK login
 * straight away. When the mediator forwards SDK success to LoginGame, the typed account is added
 * to the SDK data, sent as the login request and saved. A mask then covers the screen while a
 * one-second timer runs, and if no success feedback has arrived by then, a network-fault tip is
 * raised.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CellWar
{
    public class LoginView : BelriLix.ViewBase
    {
        //界面元素
        private RectTransform m_background;     //背景
        private InputField m_accountField;//账号输入框
        private MonoEngine.EventTriggerBase m_loginTrigger;  // 登录
        private MonoEngine.EventTriggerBase m_helperTrigger;

        /// <summary>
        /// LoginMediator sets this when login feedback arrives, and NetWaiting reads it to decide
        /// whether to raise the fault tip.
        /// </summary>
        public bool loginSuccess;
        private Transform m_maskLayer;

        private float sTime;
        /// <summary>
        /// Seconds NetWaiting waits before it checks loginSuccess.
        /// </summary>
        private float time = 1;

        protected override void Awake()
        {
            base.Awake();

            m_background = transform.Find("Background").GetComponent<RectTransform>();
            m_background.sizeDelta = BelriLix.Singleton<BelriLix.ContextManager>.Instance.GameScreen;

            BelriLix.Singleton<MusicManager>.Instance.StopMusic();

            m_accountField = transform.Find("InputAccount").GetComponent<InputField>();
            m_loginTrigger = MonoEngine.EventTriggerListener.Get(transform.Find("Play"));
            // The button repeats the same SDK login request that Awake sends.
            m_loginTrigger.onClick = delegate (GameObject obj, PointerEventData data)
            {
                LoginSDK();
            };
            BelriLix.Singleton<MusicManager>.Instance.ClickAudioEvent(m_loginTrigger);

            m_maskLayer = transform.Find("MaskLayer");

            // The IPView pool is created only once, even if this view is built again.
            if (!BelriLix.PoolManager.Has("IPView"))
            {
                BelriLix.PoolManager.CreatePool("prefab/login", "IPView", 1);
            }
            loginSuccess = false;
            m_accountField.gameObject.SetActive(false);
            m_loginTrigger.gameObject.SetActive(false);

            TinySDK.API.ShowNoticeWithoutCB(TinySDK.TNNotice.CUSTOM_PANEL, "ts01");
            LoginSDK();
        }

        protected override void Start()
        {
            base.Start();
        }

        public void SetPlayerName(string name)
        {
            if(!string.IsNullOrEmpty(name))
            {
                m_accountField.text = name;
            }
        }

        private void LoginSDK()
        {
            BelriLix.Singleton<LoginSignal>.Instance.reqSDKLoginSignal.Dispatch();
        }

        public void LoginGame(Hashtable sdkData)
        {
            // The hashtable is changed in place, so the typed account travels with the SDK data to
            // LoginServer.InitRegister; an empty field sends an empty account.
            sdkData["account"] = m_accountField.text;
            BelriLix.Singleton<LoginSignal>.Instance.reqLoginSignal.Dispatch(sdkData);
            PlayerPrefs.SetString("CellWar_Account", m_accountField.text);

            MaskLayer(true);
            StartCoroutine(NetWaiting());
        }

        public void MaskLayer(bool display)
        {
            m_maskLayer.gameObject.SetActive(display);
        }

        private IEnumerator NetWaiting()
        {
            sTime = Time.time;
            // Polls each frame until time seconds of scaled game time have passed; a wait that
            // starts at Time.time 10.0 ends once Time.time reaches 11.0.
            while (sTime + time > Time.time)
            {
                yield return null;
            }
            if (!loginSuccess)
            {
                BelriLix.Singleton<TipSignal>.Instance.NetFaultSignal.Dispatch();
            }
        }
    }
}
