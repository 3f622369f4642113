/*
 * Root view of the pre-battle card select screen. Awake builds the editor and detail sub views,
 * caches the config tables and creates a ShowModelPoint object under the UI root to hold models.
 * The sub views call back here to spawn pooled card prefabs and fill them from monster or magic
 * config. Update forwards the start of the first touch to the editor view each frame, and the
 * return button raises SaveSignal behind the NetWorking guard until the mediator clears it.
 */
using BelriLix;
using ConfigData;
using MonoEngine;
using ProtoVO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using strange.extensions.signal.impl;

namespace CellWar
{
    public class PrewarSelectView : UIViewBase
    {
        public EventTriggerListener returnBtn;

        public GameObject baseCardObj;

        //卡牌初始布置个数
        public int maxCardCount = 6;

        /// <summary>
        /// Page index of the card group on show; the mediator sets it from the group in use and
        /// after a save that switches pages.
        /// </summary>
        public int curPage;

        public EditorCardGroupView selectCardGroupView;
        public MonsterDetailedInfoView monsterDetailedInfoView;

        public Transform modelPointRoot;
        private Vector3 _modelPointPos;
        /// <summary>
        /// Setting this also moves modelPointRoot, so it can only be set after Awake has created
        /// that object.
        /// </summary>
        public Vector3 modelPointRootPos
        {
            get { return _modelPointPos; }
            set
            {
                _modelPointPos = value;
                modelPointRoot.localPosition = _modelPointPos;
            }
        }
        /// <summary>
        /// Model currently displayed; the browsing panel destroys it when switching to editing.
        /// </summary>
        public GameObject model;

        public ConfigDataManager<RaceConfigData> raceConfig;
        public ConfigDataManager<MonsterConfigData> monsterConfig;
        public ConfigDataManager<MagicConfigData> magicConfig;
        public ConfigDataManager<AttributeConfigData> attributeConfig;

        //用于控制是否正在发起服务端通信命令，防止重复点击
        private bool networking;
        public bool NetWorking
        {
            get { return networking; }
            set { networking = value; }
        }

        #region Signal
        /// <summary>
        /// Raised by ReturnEvent; the mediator answers it by saving the edited group.
        /// </summary>
        public Signal SaveSignal = new Signal();
        public Signal UsingCardGroupSignal = new Signal();
        #endregion

        #region RunLogic

        private Vector3 mouseDownPos;
        private Touch touch;
        /// <summary>
        /// Creates both sub views and points them back at this view, and loads the card prefab that
        /// InitCard clones.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            Singleton<MusicManager>.Instance.PlayBGM("BGM_Card");

            returnBtn = EventTriggerListener.Get(transform.Find("ReturnBtn"));
            returnBtn.onClick = (a, b) => { ReturnEvent(); };

            baseCardObj = Singleton<BundleManager>.Instance.LoadAsset<GameObject>("prefab/prewar", "CardInfo");

            selectCardGroupView = new EditorCardGroupView();
            selectCardGroupView.rootView = this;

            monsterDetailedInfoView = new MonsterDetailedInfoView();
            monsterDetailedInfoView.rootView = this;

            raceConfig = Singleton<ConfigDataManager<RaceConfigData>>.Instance;
            monsterConfig = Singleton<ConfigDataManager<MonsterConfigData>>.Instance;
            magicConfig = Singleton<ConfigDataManager<MagicConfigData>>.Instance;
            attributeConfig = Singleton<ConfigDataManager<AttributeConfigData>>.Instance;

            GameObject pointRootGo = new GameObject();
            // Passing false keeps the new object's local transform, so modelPointRootPos values
            // are local to the UI root.
            pointRootGo.transform.SetParent(Singleton<ContextManager>.Instance.UIRoot, false);
            pointRootGo.name = "ShowModelPoint";
            modelPointRoot = pointRootGo.transform;
        }

        /// <summary>
        /// Only touch 0 is read. A touch start is forwarded to the editor view, and the end and
        /// move phases go to handlers with empty bodies.
        /// </summary>
        private void Update()
        {
            selectCardGroupView.Update();
            if (Input.touchCount > 0)
            {
                touch = Input.GetTouch(0);
                if (touch.phase == TouchPhase.Began)
                {
                    ButtonDownEvent(Input.mousePosition);
                }
                else if (touch.phase == TouchPhase.Ended)
                {
                    ButtonUpEvent(Input.mousePosition);
                }
                else if (touch.phase == TouchPhase.Moved)
                {
                    ButtonMoveEvent(touch.deltaPosition.x);
                }
                if (Input.touchCount == 0)
                    selectCardGroupView.JudgeShowOrHide();
            }
        }

        private void ButtonDownEvent(Vector3 vtr)
        {
            selectCardGroupView.ButtonDownEvent();
        }

        private void ButtonUpEvent(Vector3 vtr)
        {
        }

        private void ButtonMoveEvent(float value)
        {
        }

        /// <summary>
        /// Returns count fresh cards under rootTran; each is built as a PrewarCardFloatData and
        /// stays inactive until SetCardInfo.
        /// </summary>
        public List<PrewarCardData> InitCardList(Transform rootTran, int count)
        {
            List<PrewarCardData> _list = new List<PrewarCardData>();
            for (int i = 0; i < count; i++)
            {
                _list.Add((PrewarCardData)InitCard(rootTran));
            }
            return _list;
        }

        public List<PrewarCardFloatData> InitFloatCardList(Transform rootTran, int count)
        {
            List<PrewarCardFloatData> _list = new List<PrewarCardFloatData>();
            for (int i = 0; i < count; i++)
            {
                _list.Add(InitCard(rootTran));
            }
            return _list;
        }

        /// <summary>
        /// Clones baseCardObj, hides it, attaches a click listener and caches the Monster, Mask,
        /// Name/Text, Cost and Pop children, then parents it under rootTran while keeping its local
        /// layout. The prefab must have all of those children.
        /// </summary>
        public PrewarCardFloatData InitCard(Transform rootTran)
        {
            Transform _card = GameObject.Instantiate(baseCardObj).transform;
            PrewarCardFloatData cardData = new PrewarCardFloatData();
            cardData.tran = _card.GetComponent<RectTransform>();
            cardData.tran.gameObject.SetActive(false);
            cardData.btn = EventTriggerListener.Get(cardData.tran);
            cardData.cardImage = cardData.tran.Find("Monster").GetComponent<Image>();
            cardData.mask = cardData.tran.Find("Mask").GetComponent<Image>();
            cardData.name = cardData.tran.Find("Name/Text").GetComponent<Text>();
            cardData.cost = cardData.tran.Find("Cost").GetComponent<Text>();
            cardData.pop = cardData.tran.Find("Pop").GetComponent<Text>();
            cardData.tran.SetParent(rootTran, false);
            return cardData;
        }

        private string costStr;
        /// <summary>
        /// Shows the card and fills it from monster config when isMonster, otherwise from magic
        /// config, looking id up in that table. A zero cost or population shows as empty text, so a
        /// CreateCost of 0 gives "" and 3 gives "3"; magic cards hide the population text. Both
        /// kinds load their art from the sprite/monster bundle.
        /// </summary>
        public void SetCardInfo(PrewarCardData card, int id, bool isMonster)
        {
            card.tran.gameObject.SetActive(true);
            if (isMonster)
            {
                MonsterConfigData monsterConfigData = monsterConfig.configDataDic[id];
                card.cardImage.sprite = Singleton<BundleManager>.Instance.LoadAsset<Sprite>("sprite/monster", monsterConfigData.Avatar1);
                card.name.text = monsterConfigData.Name;
                costStr = monsterConfigData.CreateCost == 0 ? string.Empty : monsterConfigData.CreateCost.ToString();
                card.cost.text = costStr;
                card.pop.text = monsterConfigData.Population == 0 ? string.Empty : monsterConfigData.Population.ToString();
                card.pop.gameObject.SetActive(true);
            }
            else
            {
                MagicConfigData magicConfigData = magicConfig.configDataDic[id];
                card.cardImage.sprite = Singleton<BundleManager>.Instance.LoadAsset<Sprite>("sprite/monster", magicConfigData.Avatar);
                card.name.text = magicConfigData.Name;
                costStr = magicConfigData.DeployCost == 0 ? string.Empty : magicConfigData.DeployCost.ToString();
                card.cost.text = costStr;
                card.pop.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Ignores clicks while a request is pending; the mediator clears the flag on the save
        /// reply or on a reconnect.
        /// </summary>
        private void ReturnEvent()
        {
            if (networking)
            {
                return;
            }
            networking = true;

            SaveSignal.Dispatch();
        }

        public void SaveCardCallBack()
        {
        }

        /// <summary>
        /// Removes the model anchor, which sits under the UI root and not under this view, and
        /// calls the editor view's OnDestroy.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            GameObject.Destroy(modelPointRoot.gameObject);
            selectCardGroupView.OnDestroy();
        }
        #endregion
    }
}
