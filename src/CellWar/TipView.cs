/*
 * Shows tips looked up by id in the tips config. A tip appears either as a floating message or in
 * a reconnect window, which is loaded from the reconnect bundle the first time it is needed. The
 * window holds a network-fault panel and an error box. The error box takes priority: once it is
 * shown, neither a new error nor a fault changes it until ClearTipEvent hides both panels. The
 * error box button clears the tips and returns to login.
 */
using BelriLix;
using ConfigData;
using MonoEngine;
using UnityEngine;
using UnityEngine.UI;

namespace CellWar
{
    public class TipView : UIViewBase
    {
        private ConfigDataManager<TipsConfigData> tipConfig;

        private Transform m_reconnectTran;

        /// <summary>
        /// These panel references are static, so every TipView shares them. m_reconnectTran records
        /// whether this instance has loaded the prefab.
        /// </summary>
        private static Transform faultTip;
        private static Transform netError;
        private static Text titleText;
        private static Text context;
        private static EventTriggerListener btn;
        private static Text btnText;

        protected override void Awake()
        {
            base.Awake();
            tipConfig = Singleton<ConfigDataManager<TipsConfigData>>.Instance;
        }

        public void GetTipIdEvent(int id)
        {
            // Ids missing from the config are logged and ignored.
            if(!tipConfig.configDataDic.ContainsKey(id))
            {
                Debug.Log("No Error Tip Id : " + id);
                return;
            }
            TipsConfigData a = tipConfig.configDataDic[id];
            ShowType type = (ShowType)a.ShowType;
            switch (type)
            {
                case ShowType.FloatShow:
                    UICommonTool.TipEvent(a.Name, transform);
                    break;
                case ShowType.WindowShow:
                    // The kick id also marks the app for relogin before the window is shown.
                    if (id == TipId.KickErrorId)
                    {
                        AppSetting.Instance.isRelogin = true;
                    }
                    if (m_reconnectTran == null)
                    {
                        CreatReconnectTip();
                    }
                    // The first error's text stays. Later window tips are dropped while the box is
                    // open.
                    if (netError.gameObject.activeSelf) return;
                    faultTip.gameObject.SetActive(false);
                    netError.gameObject.SetActive(true);
                    context.text = a.Name;
                    break;
            }
        }

        public void GetTipEvent()
        {
            GetTipIdEvent(TipId.DefaultErrorId);
        }

        public void NetFaultEvent()
        {
            if (m_reconnectTran == null)
            {
                CreatReconnectTip();
            }
            // A fault does not replace an open error box.
            if (netError.gameObject.activeSelf) return;
            faultTip.gameObject.SetActive(true);
            netError.gameObject.SetActive(false);
        }

        private void CreatReconnectTip()
        {
            GameObject obj = Singleton<LoadBundlePrefabTool>.Instance.LoadPrefabGameObject("reconnect", "Reconnect", transform);
            m_reconnectTran = obj.transform;
            faultTip = m_reconnectTran.Find("NetFaultTip");
            netError = m_reconnectTran.Find("NetError");
            titleText = netError.Find("TitleText").GetComponent<Text>();
            context = netError.Find("Context").GetComponent<Text>();
            btn = EventTriggerListener.Get(netError.Find("Button"));
            btnText = netError.Find("Button/Text").GetComponent<Text>();
            btn.onClick = (GameObject a, UnityEngine.EventSystems.PointerEventData b) => 
            {
                ClearTipEvent();
                LogicTool.ClearAllAndReturnLogin();
            };
        }

        public void ClearTipEvent()
        {
            // Before the prefab is loaded there is nothing to hide.
            if (m_reconnectTran == null) return;
            faultTip.gameObject.SetActive(false);
            netError.gameObject.SetActive(false);
        }
    }
}
