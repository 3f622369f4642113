/*
 * Builds the pre-battle ready screen. Awake finds the deck page buttons, creates a fixed grid of
 * card slots with empty-slot placeholders, and wires the match, edit and return buttons to
 * signals. Init or UpdateCards then fills the slots from the deck marked in use: monsters first,
 * then magic cards, with placeholders for the slots left over. Clicks are not handled here; they
 * are reported through signals. Two flags block repeat clicks: m_isCardBtnClick stays set until
 * outside code clears it, and CanEnterGame sets m_isMatchBtnClick once the chosen deck is full.
 * CardButtonData pairs each page button with its active and inactive visuals.
 */
using BelriLix;
using ConfigData;
using DG.Tweening;
using MonoEngine;
using strange.extensions.signal.impl;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CellWar
{
    public class PrewarReadyView : UIViewBase
    {
        /// <summary>
        /// Sized to ContextManager's GameScreen in Awake so the background covers the whole screen.
        /// </summary>
        private RectTransform m_background;

        /// <summary>
        /// One entry per child of LeftMiddle/PageButtons, so list position, child index and button
        /// id are all equal; UpdateCards indexes this list by CardGroupInfo.index.
        /// </summary>
        private List<CardButtonData> m_cardBtnDatas;

        /// <summary>
        /// Read in Awake to size the slot arrays, so changing it after Awake does not change the
        /// slot count; CanEnterGame also treats it as the full-deck size and rejects smaller decks.
        /// </summary>
        public int maxCardCount = 6;    //允许上阵最大数量
        /// <summary>
        /// 技能卡栏位之间的间距
        /// </summary>
        private float m_lineDis = 184.5f;
        /// <summary>
        /// Vertical step between rows of the three-column slot grid; m_lineDis is the horizontal
        /// step.
        /// </summary>
        private float m_rowDis = 250f;

        /// <summary>
        /// Carries the id of a newly chosen deck page button, raised by CardButtonClick.
        /// </summary>
        public Signal<int> CardBtnSignal = new Signal<int>();

        private Transform m_cardParent;
        private GameObject m_cardPrefab;
        /// <summary>
        /// One reusable slot per allowed card, filled in order with the in-use deck's monsters and
        /// then its magic cards.
        /// </summary>
        private PrewarCardDataTween[] m_cardDatas;

        private GameObject m_nullCardPrefab;
        /// <summary>
        /// Placeholder shown at the same grid position when the matching card slot is unused;
        /// clicking it opens the editor.
        /// </summary>
        private Transform[] m_nullCardS;
        private EventTriggerListener[] m_nullBtn;
        ConfigDataManager<MonsterConfigData> monsterConfig;
        public ConfigDataManager<MagicConfigData> magicConfig;

        /// <summary>
        /// 1V1匹配按钮
        /// </summary>
        private GameObject m_oneVsOneBtn;
        private GameObject m_twoVsTwoBtn;
        private GameObject m_editorBtn;
        private GameObject m_returnBtn;

        private MyRankView myRankingView;

        #region 外部调用
        /// <summary>
        /// Lets outside code allow deck page clicks again after it has handled CardBtnSignal.
        /// </summary>
        public bool IsCardBtnClick { set { m_isCardBtnClick = value; } }
        #endregion

        #region 外部监听
        /// <summary>
        /// Carries the match size; only the 1V1 button is wired, and it sends 1.
        /// </summary>
        public Signal<int> MatchSignal = new Signal<int>();
        /// <summary>
        /// 点击编辑按钮
        /// </summary>
        public Signal EditorSignal = new Signal();
        public Signal ReturnSignal = new Signal();
        #endregion
        /// <summary>
        /// -1 means no deck page is chosen yet; CanEnterGame rejects any negative value.
        /// </summary>
        private int m_currentCardBtnId = -1;
        private bool m_isCardBtnClick;
        private bool m_isMatchBtnClick;
        public bool IsMatchBtnClick
        {
            get { return m_isMatchBtnClick; }
            set { m_isMatchBtnClick = value; }
        }
        protected override void Awake()
        {
            base.Awake();
            Singleton<MusicManager>.Instance.PlayBGM("BGM_Match");

            // The ranking view is loaded from its own bundle into RightMiddle/MyRankingRoot and
            // kept for UpdateMyRankInfo.
            var rightMiddle = transform.Find("RightMiddle/MyRankingRoot");
            myRankingView = Singleton<LoadBundlePrefabTool>.Instance.LoadPrefabGameObject("prefab/myranking", "MyRankingView", rightMiddle).AddComponent<MyRankView>();

            m_background = transform.Find("BackGround").GetComponent<RectTransform>();
            m_background.sizeDelta = Singleton<ContextManager>.Instance.GameScreen;

            var cardButtons = transform.Find("LeftMiddle/PageButtons");
            m_cardBtnDatas = new List<CardButtonData>();
            for (int i = 0, len = cardButtons.childCount; i < len; i++)
            {
                // Created inside the loop, so each click lambda captures its own button's data and
                // not a shared variable.
                CardButtonData buttonData = new CardButtonData();
                var buttonTrans = cardButtons.GetChild(i);
                buttonData.id = i;
                buttonData.ActiveGo = buttonTrans.Find("ActiveImage").gameObject;
                buttonData.InactiveGo = buttonTrans.Find("InactiveImage").gameObject;
                buttonData.btn = EventTriggerListener.Get(buttonTrans);
                // onClick is replaced, so the last handler assigned wins; onUp is added to, so the
                // select sound plays alongside any other handlers.
                buttonData.btn.onClick = (go, eventData) => { CardButtonClick(buttonData); };
                buttonData.btn.onUp += (go, eventData) => Singleton<MusicManager>.Instance.PlayAudio("Audio_Ui_Select");
                m_cardBtnDatas.Add(buttonData);
            }

            monsterConfig = Singleton<ConfigDataManager<MonsterConfigData>>.Instance;
            magicConfig = Singleton<ConfigDataManager<MagicConfigData>>.Instance;
            m_cardParent = transform.Find("LeftMiddle/Cards");
            m_cardPrefab = Singleton<BundleManager>.Instance.LoadAsset<GameObject>("prefab/prewar", "CardInfo");
            m_nullCardPrefab = Singleton<BundleManager>.Instance.LoadAsset<GameObject>("prefab/prewar", "NullCardInfo");
            // All three arrays share the same length, so index k in one matches slot k in the
            // others.
            m_cardDatas = new PrewarCardDataTween[maxCardCount];
            m_nullCardS = new Transform[maxCardCount];
            m_nullBtn = new EventTriggerListener[maxCardCount];

            for (int i = 0; i < m_cardDatas.Length; i++)
            {
                var id = i;
                m_cardDatas[id] = CreateCard(id);
                // Card slots and placeholders both start hidden; nothing is visible until
                // UpdateCards runs.
                m_cardDatas[id].tran.gameObject.SetActive(false);
                m_nullCardS[id] = CreateNullCard(id);
                m_nullBtn[id] = EventTriggerListener.Get(m_nullCardS[id]);
                m_nullBtn[id].onClick = (go, eventData) => { NullCardClick(); };
                Singleton<MusicManager>.Instance.ClickAudioEvent(m_nullBtn[id]);
                m_nullCardS[id].gameObject.SetActive(false);
            }

            m_oneVsOneBtn = transform.Find("Bottom/OneByOneBtn").gameObject;
            var oneVsOne = EventTriggerListener.Get(m_oneVsOneBtn);
            oneVsOne.onClick = (go, eventData) => { MatchOnClick(1); };
            Singleton<MusicManager>.Instance.ClickAudioEvent(oneVsOne);

            m_editorBtn = transform.Find("Bottom/EditorCardBtn").gameObject;
            var editor = EventTriggerListener.Get(m_editorBtn);
            editor.onClick = (go, eventData) => { EditorButtonClick(); };
            Singleton<MusicManager>.Instance.ClickAudioEvent(editor);

            m_returnBtn = transform.Find("Top/Return/ReturnBtn").gameObject;
            var returnBtn = EventTriggerListener.Get(m_returnBtn);
            returnBtn.onClick = (go, eventData) => { ReturnOnClick(); };
        }
        public void UpdateMyRankInfo()
        {
            myRankingView.UpdateInfo();
        }
        /// <summary>
        /// Clears both click locks and fills the slots without the birth animation, for the first
        /// display.
        /// </summary>
        public void Init(List<CardGroupInfo> cardInfos)
        {
            m_isCardBtnClick = false;
            m_isMatchBtnClick = false;
            UpdateCards(cardInfos, false);
        }
        /// <summary>
        /// Only the deck marked isUsing fills the slots; for every other deck, only its page button
        /// visuals change. If no deck is in use, the slots keep whatever they showed before.
        /// </summary>
        public void UpdateCards(List<CardGroupInfo> cardInfos, bool isCardAnim = true)
        {
            int cardCount = cardInfos.Count;
            // A list longer than the number of page buttons is rejected before anything changes.
            if (cardCount > m_cardBtnDatas.Count)//我们最大卡牌数量
            {
                Debug.LogError("卡组信息数量大于5，经多次确认“卡组长度最大为5，顾写死了”");
                return;
            }
            int index = 0;
            for (int i = 0; i < cardCount; i++)
            {
                int k = 0;
                var cardInfo = cardInfos[i];
                // The button is chosen by the deck's own index and not by list position, so each
                // index must be below the page button count.
                CardButtonData buttonData = m_cardBtnDatas[cardInfo.index];
                buttonData.ShowBtn(cardInfo.isUsing);
                if (cardInfo.isUsing)
                {
                    // If several decks are marked in use, the last one processed sets the chosen
                    // id and overwrites the slots.
                    m_currentCardBtnId = cardInfo.index;
                    // An oversized deck aborts before any slot is touched, and page buttons for
                    // decks later in the list are not updated.
                    if (cardInfo.monsterIdList.Count + cardInfo.magicIdList.Count > maxCardCount)
                    {
                        Debug.LogError("怪物卡片和法术卡片的总数量不能超过6，怪物卡片数:" + cardInfo.monsterIdList.Count + ",法术卡片数:" + cardInfo.magicIdList.Count);
                        return;
                    }
                    foreach (var monsterId in cardInfo.monsterIdList)
                    {
                        MonsterConfigData conf = monsterConfig.GetConfigData(monsterId);
                        var cardTween = m_cardDatas[k];
                        // Zero shows as blank text instead of "0"; for example, Population 0 gives
                        // "" and Population 3 gives "3".
                        cardTween.pop.text = conf.Population == 0 ? string.Empty : conf.Population.ToString();
                        cardTween.cost.text = conf.CreateCost == 0 ? string.Empty : conf.CreateCost.ToString();
                        cardTween.cardImage.sprite = Singleton<BundleManager>.Instance.LoadAsset<Sprite>("sprite/monster", conf.Avatar1);
                        cardTween.name.text = conf.Name;
                        cardTween.tran.gameObject.SetActive(true);
                        if (isCardAnim)
                            cardTween.BirthTween();
                        k++;
                    }
                    foreach (var magicId in cardInfo.magicIdList)
                    {
                        MagicConfigData conf = magicConfig.GetConfigData(magicId);
                        var cardTween = m_cardDatas[k];
                        // Magic cards have no population, so the text is cleared; otherwise a slot
                        // that earlier held a monster would keep its old number.
                        cardTween.pop.text = string.Empty;
                        cardTween.cost.text = conf.DeployCost == 0 ? string.Empty : conf.DeployCost.ToString();
                        // Magic avatars load from the same sprite/monster bundle as monster
                        // avatars.
                        cardTween.cardImage.sprite = Singleton<BundleManager>.Instance.LoadAsset<Sprite>("sprite/monster", conf.Avatar);
                        cardTween.name.text = conf.Name;
                        cardTween.tran.gameObject.SetActive(true);
                        if (isCardAnim)
                            cardTween.BirthTween();
                        k++;
                    }
                    for (int j = 0; j < k; j++)
                    {
                        m_nullCardS[j].gameObject.SetActive(false);
                    }
                    // Unused slots hide their card and show their placeholder; for example, with 4
                    // cards k starts at 4, so slots 4 and 5 switch to placeholders.
                    for (; k < m_cardDatas.Length; k++)
                    {
                        var cardTween = m_cardDatas[k];
                        cardTween.tran.gameObject.SetActive(false);
                        m_nullCardS[k].gameObject.SetActive(true);
                    }
                }
                index++;
            }
        }
        /// <summary>
        /// Clears the match lock first, so a failed check leaves matching open. It returns true,
        /// and locks matching, only when the chosen deck holds at least maxCardCount cards.
        /// </summary>
        public bool CanEnterGame()
        {
            m_isMatchBtnClick = false;
            var cardList = Singleton<GameData>.Instance.CardGroupList;
            // The chosen id must be a valid position in GameData's list; for example, with 3
            // decks, id 3 gives 2 < 3 and fails.
            if (m_currentCardBtnId < 0 || cardList.Count - 1 < m_currentCardBtnId)
                return false;

            var cardInfo = cardList[m_currentCardBtnId];
            if (cardInfo.monsterIdList.Count + cardInfo.magicIdList.Count < maxCardCount)//我们最大卡牌数量
            {
                // A short deck raises the CardNotEnough tip, not just a false result.
                Singleton<TipSignal>.Instance.DispatchIdSignal.Dispatch(TipId.CardNotEnough);
                return false;
            }

            m_isMatchBtnClick = true;
            return true;
        }

        /// <summary>
        /// 创建卡牌
        /// </summary>
        /// <param name="sordId">排序id</param>
        private PrewarCardDataTween CreateCard(int sordId)
        {
            // The slot is parented without keeping its world position, so the local position set
            // below is measured in the Cards container.
            Transform obj = Object.Instantiate(m_cardPrefab).transform;
            PrewarCardDataTween data = new PrewarCardDataTween();
            data.tran = obj.GetComponent<RectTransform>();
            data.cardImage = data.tran.Find("Monster").GetComponent<Image>();
            data.mask = data.tran.Find("Mask").GetComponent<Image>();
            data.name = data.tran.Find("Name/Text").GetComponent<Text>();
            data.cost = data.tran.Find("Cost").GetComponent<Text>();
            data.pop = data.tran.Find("Pop").GetComponent<Text>();
            data.tran.SetParent(m_cardParent, false);
            // Column is id % 3 and row is id / 3; for example, id 4 gives x = 1 × 184.5 = 184.5
            // and y = -(1 × 250) = -250. In C#, -4 / 3 also truncates to -1.
            data.tran.localPosition = new Vector3(sordId % 3/*列号*/ * m_lineDis, -sordId / 3/*排号*/ * m_rowDis, 0f);
            return data;
        }

        private Transform CreateNullCard(int sordId)
        {
            Transform obj = Object.Instantiate(m_nullCardPrefab).transform;
            obj.SetParent(m_cardParent, false);
            // Uses the same grid formula as CreateCard, so each placeholder sits exactly where its
            // card slot would be.
            obj.localPosition = new Vector3(sordId % 3/*列号*/ * m_lineDis, -sordId / 3/*排号*/ * m_rowDis, 0f);
            return obj;
        }

        #region 按钮事件
        /// <summary>
        /// Checks run in order: a repeat click on the current page is ignored, a page with no
        /// cached deck shows a tip, and a click while one is pending is dropped. Only then is the
        /// signal raised, and the id is recorded right away, before any reply.
        /// </summary>
        private void CardButtonClick(CardButtonData cardData)
        {
            if (m_currentCardBtnId == cardData.id)
                return;

            //客户端已经缓存了卡组信息,可以判断有没有卡组
            if (cardData.id >= Singleton<GameData>.Instance.CardGroupList.Count)
            {
                // Comparing the id with the list count assumes decks fill positions 0 to Count-1.
                UICommonTool.TipEvent("没有当前卡组", transform);
                return;
            }

            if (m_isCardBtnClick)
                return;
            m_isCardBtnClick = true;

            CardBtnSignal.Dispatch(cardData.id);

            m_currentCardBtnId = cardData.id;
        }

        /// <summary>
        /// Only checks the match lock; setting it is left to CanEnterGame, which outside code is
        /// expected to call.
        /// </summary>
        private void MatchOnClick(int matchNum)
        {
            if (m_isMatchBtnClick)
                return;
            Singleton<MusicManager>.Instance.PlayBGM("BGM_Matching");
            MatchSignal.Dispatch(matchNum);
        }
        /// <summary>
        /// An empty slot opens the deck editor, the same as the edit button.
        /// </summary>
        private void NullCardClick()
        {
            EditorButtonClick();
        }
        private void EditorButtonClick()
        {
            EditorSignal.Dispatch();
        }
        private void ReturnOnClick()
        {
            ReturnSignal.Dispatch();
        }
        #endregion
    }

    public class CardButtonData
    {
        public int id;
        public GameObject ActiveGo;
        public GameObject InactiveGo;
        public EventTriggerListener btn;

        /// <summary>
        /// Shows exactly one of the two visuals.
        /// </summary>
        public void ShowBtn(bool active)
        {
            ActiveGo.SetActive(active);
            InactiveGo.SetActive(!active);
        }
    }
}
