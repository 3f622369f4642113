/*
 * Drives the battle screen's formation panel. It shows the formations each player has equipped, a
 * three-card shop for buying new ones, and a panel for replacing an equipped formation. Awake
 * caches every child transform, image and text into small data lists. Each refresh method first
 * looks up a formation config and a buff config into the shared fields formationConfig and
 * buffConfig. It then lays out block images with RefreshFormationBlock and fills text with
 * SetFormationInfoData, which reads layout results that the layout call leaves in shared fields.
 * Purchases leave through PurchaseSignal; the outcome comes back through PurchaseDataSave followed
 * by PurchaseFormationCallBack, which plays a fly-in animation.
 */
using BelriLix;
using ConfigData;
using DG.Tweening;
using MonoEngine;
using strange.extensions.signal.impl;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CellWar
{
    /// <summary>
    /// Everything is wired once in Awake. The public methods are entry points called from outside:
    /// formation refreshes, automatic shop refreshes and purchase results.
    /// </summary>
    public class FormationView : ViewBase
    {
        /// <summary>
        /// The first argument is the shop card index (0..2). The second is the equipped slot to
        /// overwrite, or -1 when the formation is added to a free slot.
        /// </summary>
        public Signal<int, int> PurchaseSignal = new Signal<int, int>();

        //各类图片组
        Transform imageTran = null;
        /// <summary>
        /// These sprites are taken from template images under the ImageType child and are later
        /// assigned to block cells to show a formation's state.
        /// </summary>
        Sprite noneSprite = null;
        Sprite mySideSprite = null;
        Sprite enemySideSprite = null;

        //满级的按钮规定为三个
        int shopCount = 3;
        //最多持有的buff数量为3
        int maxBuffCount = 3;

        //点击阵型图标弹出的图标详细界面
        Transform overlayer = null;
        /// <summary>
        /// Full-overlay button that closes the detail panels; it is shown only while one of them is
        /// open.
        /// </summary>
        EventTriggerBase showCloseBtn = null;

        EventTriggerListener showOwnBtn = null;
        /// <summary>
        /// Small icons for the local player's equipped formations. Index i matches entry i of the
        /// formation manager's data, so three children are expected.
        /// </summary>
        List<FormationBuffBlockData> ownBlocksList = null;
        Transform showOwnTran = null;
        /// <summary>
        /// Detail rows (blocks, icon, name, description) for the local player, shown when the own
        /// icon strip is clicked.
        /// </summary>
        List<FormationBuffShowData> showOwnBlocksList = null;

        EventTriggerListener showEnemyBtn = null;
        List<FormationBuffBlockData> enemyBlocksList = null;
        Transform showEnemyTran = null;
        /// <summary>
        /// Enemy counterparts of the two lists above. They are filled from the opponent's session
        /// in RefreshFormationEvent and RefreshEnemyFormationEvent.
        /// </summary>
        List<FormationBuffShowData> showEnemyBlocksList = null;

        EventTriggerListener openBtn = null;
        ParticleSystem autoRefreshParticle = null;
        Transform purchaseView = null;
        RectTransform purchaseTran = null;
        EventTriggerBase purchaseCloseBtn = null;
        /// <summary>
        /// Three shop cards. Card i always shows entry i of SelfSession.FormationBuffList.
        /// </summary>
        List<FormationBuffPurchaseData> purchaseList = null;
        Text purchaseTip = null;

        Transform changeView = null;
        RectTransform changeTran = null;
        EventTriggerBase changeCloseBtn = null;
        /// <summary>
        /// Equipped slots as shown in the replace panel, each with a ChangeBtn. Only the local
        /// player's data is written here, and their formationId values decide which slots may be
        /// replaced.
        /// </summary>
        List<FormationBuffChangeData> changeList = null;
        /// <summary>
        /// Copy of the shop card being bought, shown next to the slots in the replace panel. Its
        /// data is filled in SelectFormationBuff.
        /// </summary>
        FormationBuffPurchaseData selectedBuff = null;
        Text changeTip = null;

        //购买阵型数据缓存
        private int selectedId = 0; //阵型列表中怎被选中的对象
        /// <summary>
        /// PurchaseFormationCallBack reads both ids, so PurchaseDataSave must run before it.
        /// </summary>
        private int changedId = 0; //阵型列表中被替换的对象（新增的情况下为-1）

        //网络请求等待
        private bool netwaiting = false;
        /// <summary>
        /// Cleared when PurchaseFormationCallBack handles the local player's result.
        /// </summary>
        public bool NetWaiting { get { return netwaiting; } set { netwaiting = value; } }

        //动画播放过程中锁上‘替换按钮’
        bool changeAni = false;

        //阵型ID系统
        private Dictionary<int, FormationConfigData> formationConfigDic = null;
        /// <summary>
        /// Scratch value that every caller sets before RefreshFormationBlock, which reads only
        /// arrangeList[0] from it.
        /// </summary>
        FormationConfigData formationConfig = null;
        //buff系统
        private Dictionary<int, BuffConfigData> buffConfigDic = null;
        /// <summary>
        /// Found by a linear search over all buff configs whose BuffTxtId equals the formation's
        /// buffID. If nothing matches, the previous lookup's value stays.
        /// </summary>
        BuffConfigData buffConfig = null;

        Transform getFormationTran = null;
        List<Image> getBlockList = null;
        /// <summary>
        /// End point and final scale of the flying copy in the purchase animation. Every DOTween
        /// call here takes tweenTime seconds.
        /// </summary>
        Vector3 targetVct = new Vector3(-500f, -175f, 0f);
        float tweenTime = 0.4f;
        float targetScale = 0.3f;

        //阵型摆放的计算结果
        float lessValue = 0f;
        /// <summary>
        /// Written by RefreshFormationBlock and read by SetFormationInfoData, so the text must be
        /// placed right after the blocks of the same formation.
        /// </summary>
        int tLength = 0;
        int tfLength = 0;
        int vLength = 0;

        /// <summary>
        /// Offset of the Blocks container inside a card, so the flying copy starts exactly over the
        /// card's shape.
        /// </summary>
        Vector3 detalVct;
        /// <summary>
        /// Kept only for the direct-purchase animation, so a second purchase can kill the running
        /// tweens before starting new ones.
        /// </summary>
        Tweener sTweener = null;
        Tweener pTweener = null;

        /// <summary>
        /// Runs once. Every later method assumes these lists and references are filled, and every
        /// template starts hidden until a refresh shows it.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            imageTran = transform.Find("ImageType");
            noneSprite = imageTran.Find("None").GetComponent<Image>().sprite;
            mySideSprite = imageTran.Find("MySide").GetComponent<Image>().sprite;
            enemySideSprite = imageTran.Find("EnemySide").GetComponent<Image>().sprite;

            overlayer = transform.Find("OverLayer");

            //点击我的阵型显示
            showCloseBtn = EventTriggerListener.Get(transform.Find("OverLayer/CloseShowBtn"));
            showCloseBtn.onClick = (GameObject a, PointerEventData b) =>
            {
                CloseShowView();
            };
            Singleton<BattleSignal>.Instance.UIBtnSignSignal.Dispatch(showCloseBtn);


            //我的阵型标记
            showOwnBtn = EventTriggerListener.Get(transform.Find("MySigns"));
            showOwnBtn.onClick = (GameObject a, PointerEventData b) =>
            {
                ShowBuffView(true);
            };
            Singleton<BattleSignal>.Instance.UIBtnSignSignal.Dispatch(showOwnBtn);
            ownBlocksList = new List<FormationBuffBlockData>();
            InitBlocksImage(transform.Find("MySigns/Fir"), ownBlocksList);
            InitBlocksImage(transform.Find("MySigns/Sec"), ownBlocksList);
            InitBlocksImage(transform.Find("MySigns/Thr"), ownBlocksList);

            //我拥有的阵型显示
            showOwnTran = transform.Find("OverLayer/MyOwnedFB");
            var leftSideRect = showOwnTran.Find("Left").GetComponent<RectTransform>();
            // Stretches the side panel to the full game screen height.
            leftSideRect.sizeDelta = new Vector2(leftSideRect.sizeDelta.x, Singleton<ContextManager>.Instance.GameScreen.y);
            showOwnBlocksList = new List<FormationBuffShowData>();
            InitBaseFormationBuff(showOwnTran.Find("Fir"), showOwnBlocksList);
            InitBaseFormationBuff(showOwnTran.Find("Sec"), showOwnBlocksList);
            InitBaseFormationBuff(showOwnTran.Find("Thr"), showOwnBlocksList);

            //对手的阵型标记
            showEnemyBtn = EventTriggerListener.Get(transform.Find("EnemySigns"));
            showEnemyBtn.onClick = (GameObject a, PointerEventData b) =>
            {
                ShowBuffView(false);
            };
            Singleton<BattleSignal>.Instance.UIBtnSignSignal.Dispatch(showEnemyBtn);
            enemyBlocksList = new List<FormationBuffBlockData>();
            InitBlocksImage(transform.Find("EnemySigns/Fir"), enemyBlocksList);
            InitBlocksImage(transform.Find("EnemySigns/Sec"), enemyBlocksList);
            InitBlocksImage(transform.Find("EnemySigns/Thr"), enemyBlocksList);


            //对手阵型显示
            showEnemyTran = transform.Find("OverLayer/EnemyOwnedFB");
            var rightSideRect = showEnemyTran.Find("Right").GetComponent<RectTransform>();
            rightSideRect.sizeDelta = new Vector2(rightSideRect.sizeDelta.x, Singleton<ContextManager>.Instance.GameScreen.y);
            showEnemyBlocksList = new List<FormationBuffShowData>();
            InitBaseFormationBuff(showEnemyTran.Find("Fir"), showEnemyBlocksList);
            InitBaseFormationBuff(showEnemyTran.Find("Sec"), showEnemyBlocksList);
            InitBaseFormationBuff(showEnemyTran.Find("Thr"), showEnemyBlocksList);

            //开启购买阵型界面
            openBtn = EventTriggerListener.Get(transform.Find("OpenBtn"));
            openBtn.onClick = (GameObject a, PointerEventData b) =>
            {
                OpenPurchaseView();
            };
            Singleton<BattleSignal>.Instance.UIBtnSignSignal.Dispatch(openBtn);
            autoRefreshParticle = transform.Find("OpenBtn/Refresh").GetComponent<ParticleSystem>();
            autoRefreshParticle.gameObject.SetActive(false);

            //购买阵型界面
            purchaseView = transform.Find("OverLayer/PurchaseView");
            purchaseTran = transform.Find("OverLayer/PurchaseView/Back").GetComponent<RectTransform>();
            // The back image covers the whole game screen, so a click anywhere outside a card
            // closes the shop.
            purchaseTran.sizeDelta = Singleton<ContextManager>.Instance.GameScreen;
            //关闭按钮
            purchaseCloseBtn = EventTriggerBase.Get(purchaseTran);
            purchaseCloseBtn.onClick = (GameObject a, PointerEventData b) =>
            {
                ClosePurchaseView();
            };
            Singleton<BattleSignal>.Instance.UIBtnSignSignal.Dispatch(purchaseCloseBtn);
            //购买阵型
            purchaseList = new List<FormationBuffPurchaseData>();
            InitPurchaseBuff(transform.Find("OverLayer/PurchaseView/BuffLeft"), purchaseList);
            InitPurchaseBuff(transform.Find("OverLayer/PurchaseView/BuffMiddle"), purchaseList);
            InitPurchaseBuff(transform.Find("OverLayer/PurchaseView/BuffRight"), purchaseList);
            purchaseTip = purchaseView.Find("Back/Tip").GetComponent<Text>();
            // Tells the player that a bought formation only takes effect once it is assembled on
            // the battlefield with same-coloured civilisations, and that only one of each kind
            // counts.
            purchaseTip.text = "提示：购买后需要在战场中用同色文明拼凑后起效（每种阵型只能起效一个）";

            //替换阵型界面
            changeView = transform.Find("OverLayer/ChangeFormationBuff");
            changeTran = transform.Find("OverLayer/ChangeFormationBuff/Back").GetComponent<RectTransform>();
            changeTran.sizeDelta = Singleton<ContextManager>.Instance.GameScreen;
            //关闭按钮
            changeCloseBtn = EventTriggerBase.Get(changeTran);
            // Leaving the replace panel returns to the shop rather than closing everything.
            changeCloseBtn.onClick = (GameObject a, PointerEventData b) =>
            {
                changeView.gameObject.SetActive(false);
                purchaseView.gameObject.SetActive(true);
            };
            Singleton<BattleSignal>.Instance.UIBtnSignSignal.Dispatch(changeCloseBtn);
            //替换阵型
            changeList = new List<FormationBuffChangeData>();
            InitChangeBuff(transform.Find("OverLayer/ChangeFormationBuff/CurBuffFir"), changeList);
            InitChangeBuff(transform.Find("OverLayer/ChangeFormationBuff/CurBuffSec"), changeList);
            InitChangeBuff(transform.Find("OverLayer/ChangeFormationBuff/CurBuffThr"), changeList);
            //选中的新阵型
            selectedBuff = new FormationBuffPurchaseData();
            selectedBuff.tran = transform.Find("OverLayer/ChangeFormationBuff/NewBuff");
            selectedBuff.blockList = new List<Image>();
            Transform tempTran = selectedBuff.tran.Find("Blocks");
            for (int i = 0; i < tempTran.childCount; i++)
            {
                selectedBuff.blockList.Add(tempTran.GetChild(i).GetComponent<Image>());
            }
            selectedBuff.btn = EventTriggerListener.Get(selectedBuff.tran.Find("ItemBack"));
            Singleton<BattleSignal>.Instance.UIBtnSignSignal.Dispatch(selectedBuff.btn);
            selectedBuff.name = selectedBuff.tran.Find("Name").GetComponent<Text>();
            selectedBuff.icon = selectedBuff.tran.Find("Icon").GetComponent<Image>();
            selectedBuff.text = selectedBuff.tran.Find("Text").GetComponent<Text>();
            selectedBuff.costText = selectedBuff.tran.Find("Cost/Text").GetComponent<Text>();
            //提示
            changeTip = changeView.Find("Back/Tip").GetComponent<Text>();
            // Tells the player that at most three formations can be held and that an identical
            // shape can only be replaced.
            changeTip.text = "提示：阵型最多拥有三个，相同的形状只能替换";

            //购买阵型动画
            getFormationTran = transform.Find("OverLayer/GetFormation");
            getBlockList = new List<Image>();
            Transform temp = getFormationTran.Find("Blocks");
            for (int i = 0; i < temp.childCount; i++)
            {
                getBlockList.Add(temp.GetChild(i).GetComponent<Image>());
            }
            // Stays hidden until a purchase animation needs it.
            getFormationTran.gameObject.SetActive(false);

            //参照表
            formationConfigDic = Singleton<ConfigDataManager<FormationConfigData>>.Instance.configDataDic;
            buffConfigDic = Singleton<ConfigDataManager<BuffConfigData>>.Instance.configDataDic;
        }

        /// <summary>
        /// tran 常用标记形状的父tran
        /// list 传入存储标记形状的list
        /// </summary>
        void InitBlocksImage(Transform tran, List<FormationBuffBlockData> list)
        {
            // Each child image becomes one cell of the shape, in child order. Cells beyond the
            // shape's size are hidden later by RefreshFormationBlock.
            FormationBuffBlockData data = new FormationBuffBlockData();
            data.tran = tran;
            data.blockList = new List<Image>();
            for (int i = 0; i < tran.childCount; i++)
            {
                data.blockList.Add(tran.GetChild(i).GetComponent<Image>());
            }
            data.tran.gameObject.SetActive(false);
            list.Add(data);
        }

        /// <summary>
        /// tran 阵型详情显示面板父tran
        /// list 传入存储阵型显示详情的list
        /// </summary>
        void InitBaseFormationBuff(Transform tran, List<FormationBuffShowData> list)
        {
            // Same cell collection as InitBlocksImage, but from a Blocks child, plus the icon,
            // name and description used by SetFormationInfoData.
            FormationBuffShowData data = new FormationBuffShowData();
            data.tran = tran;
            data.blockList = new List<Image>();
            Transform temp = tran.Find("Blocks");
            for (int i = 0; i < temp.childCount; i++)
            {
                data.blockList.Add(temp.GetChild(i).GetComponent<Image>());
            }
            data.icon = tran.Find("Icon").GetComponent<Image>();
            data.name = tran.Find("Name").GetComponent<Text>();
            data.text = tran.Find("Text").GetComponent<Text>();

            data.tran.gameObject.SetActive(false);
            list.Add(data);
        }

        /// <summary>
        /// tran 重新刷新阵型界面父tran
        /// list 传入存储阵型购买的list
        /// </summary>
        void InitPurchaseBuff(Transform tran, List<FormationBuffPurchaseData> list)
        {
            // The button's click handler is not set here; RefreshPurchaseFormation rebinds it on
            // every refresh with the card's current offer.
            FormationBuffPurchaseData data = new FormationBuffPurchaseData();
            data.tran = tran;
            data.blockList = new List<Image>();
            Transform temp = tran.Find("Blocks");
            for (int i = 0; i < temp.childCount; i++)
            {
                data.blockList.Add(temp.GetChild(i).GetComponent<Image>());
            }
            //购买按钮eventTrigger
            data.btn = EventTriggerListener.Get(tran.Find("ItemBack"));
            Singleton<BattleSignal>.Instance.UIBtnSignSignal.Dispatch(data.btn);
            //标题文本
            data.name = tran.Find("Name").GetComponent<Text>();
            data.icon = tran.Find("Icon").GetComponent<Image>();
            //文本信息
            data.text = tran.Find("Text").GetComponent<Text>();
            //价格文本
            data.costText = tran.Find("Cost/Text").GetComponent<Text>();
            list.Add(data);
        }

        /// <summary>
        /// tran 重新替换阵型界面父tran
        /// list 传入存储阵型被替换的list
        /// </summary>
        void InitChangeBuff(Transform tran, List<FormationBuffChangeData> list)
        {
            // ChangeBtn handlers are rebound in SelectFormationBuff each time the replace panel
            // opens.
            FormationBuffChangeData data = new FormationBuffChangeData();
            data.tran = tran;
            data.blockList = new List<Image>();
            Transform temp = tran.Find("Blocks");
            for (int i = 0; i < temp.childCount; i++)
            {
                data.blockList.Add(temp.GetChild(i).GetComponent<Image>());
            }
            //标题文本
            data.icon = tran.Find("Icon").GetComponent<Image>();
            data.name = tran.Find("Name").GetComponent<Text>();
            //文本信息
            data.text = tran.Find("Text").GetComponent<Text>();
            //替换按钮eventTrigger
            data.btn = EventTriggerListener.Get(tran.Find("ChangeBtn"));
            Singleton<BattleSignal>.Instance.UIBtnSignSignal.Dispatch(data.btn);
            list.Add(data);
        }

        /// <summary>
        /// 刷新玩家和敌人阵型显示
        /// </summary>
        public void RefreshFormationEvent(long playerId)
        {
            // Reads the formation list of the given player; callers pass either the local or the
            // opponent's id.
            PlayerSessionData playerData = Singleton<BattleData>.Instance.PlayerDataList[playerId];
            List<FormationBuffData> listFormationBuff = playerData.formationManager.GetFormationData();
            // The panel lists hold three entries each, so more than three formations would index
            // past them. Slots past the count are not hidden here.
            for (int i = 0; i < listFormationBuff.Count; i++)
            {
                // Both configs are stored in the shared fields before the layout and text calls
                // below, which read them implicitly.
                formationConfig = formationConfigDic[listFormationBuff[i].formationID];
                foreach (var temp in buffConfigDic.Values)
                {
                    if (temp.BuffTxtId == listFormationBuff[i].buffID)
                    {
                        buffConfig = temp;
                        break;
                    }
                }
                // Only the local player's data also fills the replace-panel slots; the opponent
                // only gets icons and detail rows.
                if (playerId == Singleton<GameData>.Instance.SelfSession.Id) //对应玩家的信号

                {
                    //显示已装备的三个阵型图标
                    ownBlocksList[i].tran.gameObject.SetActive(true);
                    // With the factors 0.3, 1 and 0.4, cells are 15, 50 and 20 units apart. The
                    // icon strip, detail rows and replace slots keep these sizes everywhere they
                    // are redrawn.
                    RefreshFormationData(listFormationBuff[i], ownBlocksList[i], 0.3f, PosType.Center);
                    // Cells start neutral. RefreshCurFormationEvent, called at the end, recolours
                    // those whose formation is active.
                    SetImageSprite(ownBlocksList[i].blockList, ImageType.None);

                    //阵型详细信息
                    showOwnBlocksList[i].tran.gameObject.SetActive(true);
                    RefreshFormationData(listFormationBuff[i], showOwnBlocksList[i], 1f, PosType.Left);
                    SetImageSprite(showOwnBlocksList[i].blockList, ImageType.None);
                    // Passing true places the icon and texts to the right of the shape, just after
                    // the shape's right edge.
                    SetFormationInfoData(showOwnBlocksList[i], true);

                    changeList[i].tran.gameObject.SetActive(true);
                    RefreshFormationData(listFormationBuff[i], changeList[i], 0.4f, PosType.Center);
                    SetImageSprite(changeList[i].blockList, ImageType.None);
                    SetFormationInfoData(changeList[i], false);
                }
                else                //对应敌人的信号
                {
                    //显示已装备的三个阵型图标
                    enemyBlocksList[i].tran.gameObject.SetActive(true);
                    RefreshFormationData(listFormationBuff[i], enemyBlocksList[i], 0.3f, PosType.Center);
                    SetImageSprite(enemyBlocksList[i].blockList, ImageType.None);

                    showEnemyBlocksList[i].tran.gameObject.SetActive(true);
                    RefreshFormationData(listFormationBuff[i], showEnemyBlocksList[i], 1f, PosType.Right);
                    SetImageSprite(showEnemyBlocksList[i].blockList, ImageType.None);
                    // With isMySide false the icon and texts go to the left of the shape, matching
                    // the right-anchored layout.
                    SetFormationInfoData(showEnemyBlocksList[i], true, false);
                }
            }
            RefreshCurFormationEvent();
        }

        /// <summary>
        /// 刷新阵型信息数据
        /// idData 刷新阵型用的标记
        /// formationData 被刷新的阵型
        /// less 缩减的系数
        /// </summary>
        void RefreshFormationData(FormationBuffData idData, FormationBuffBlockData formationData, float less, PosType type = PosType.Center)
        {
            // Keeps the ids on the slot, so SelectFormationBuff can later compare slots with the
            // new formation by formationId.
            formationData.formationId = idData.formationID;
            formationData.buffId = idData.buffID;
            RefreshFormationBlock(formationData.blockList, less, type);
        }

        /// <summary>
        /// 刷新阵型具体的摆位显示
        /// formationData 被刷新的阵型
        /// less 缩减的系数
        /// </summary>
        void RefreshFormationBlock(List<Image> blockList, float less, PosType type = PosType.Center)
        {
            // Each arrange entry is (row, column). A cell sits at (50·less·column, −50·less·row),
            // so rows grow downward. Example with less 1 and cells (0,0),(0,1),(1,0),(1,−1): the
            // positions are (0,0),(50,0),(0,−50) and (−50,−50).
            lessValue = 50 * less;
            tLength = 0;
            tfLength = 0;
            vLength = 0;

            // The blockList must have at least as many images as the shape has cells.
            int[][] arrange = formationConfig.arrangeList[0];
            for (int i = 0; i < arrange.Length; i++)
            {
                blockList[i].gameObject.SetActive(true);
                blockList[i].rectTransform.anchoredPosition = new Vector2(lessValue * arrange[i][1], -lessValue * arrange[i][0]);

                //纵轴向右下角拉开时才有效做算
                if (arrange[i][1] > 0)
                {
                    // tLength keeps the largest positive column and tfLength the smallest negative
                    // one; column 0 changes neither. vLength keeps the largest row. In the
                    // example, tLength = 1, tfLength = −1 and vLength = 1.
                    if (arrange[i][1] > tLength)
                    {
                        tLength = arrange[i][1];
                    }
                }
                else if (arrange[i][1] < tfLength)
                {
                    tfLength = arrange[i][1];
                }

                if (arrange[i][0] > vLength)
                {
                    vLength = arrange[i][0];
                }
            }
            // tLength now holds max + min column, which is twice the horizontal centre in cells.
            // In the example, 1 + (−1) = 0.
            tLength += tfLength;
            //多余的关掉
            for (int i = arrange.Length; i < blockList.Count; i++)
            {
                // Leftover images from a larger earlier shape are hidden.
                blockList[i].gameObject.SetActive(false);
            }

            switch (type)
            {
                // Centres the shape. The x shift is −lessValue·(max+min)/2 and the y shift is
                // +lessValue·maxRow/2. In the example, x moves by 0 and y by +25, so y spans
                // 25..−25 around the origin.
                case PosType.Center:
                    for (int i = 0; i < arrange.Length; i++)
                    {
                        blockList[i].rectTransform.anchoredPosition += new Vector2(-lessValue * 0.5f * tLength, lessValue * 0.5f * vLength);
                    }
                    break;
                // Left-aligns the shape: the shift −lessValue·tfLength puts the leftmost column at
                // x = 0. In the example, everything moves right by 50.
                case PosType.Left:
                    for (int i = 0; i < arrange.Length; i++)
                    {
                        blockList[i].rectTransform.anchoredPosition += new Vector2(-lessValue * 1f * tfLength, lessValue * 0.5f * vLength);
                    }
                    break;
                // Right-aligns the shape: tLength − tfLength is the largest positive column, so
                // the rightmost column lands at x = 0. In the example, everything moves left by
                // 50.
                case PosType.Right:
                    for (int i = 0; i < arrange.Length; i++)
                    {
                        blockList[i].rectTransform.anchoredPosition += new Vector2(-lessValue * (tLength - tfLength), lessValue * 0.5f * vLength);
                    }
                    break;
            }
        }

        /// <summary>
        /// 设置信息数据
        /// setPos 设置左右位置是否需要修改
        /// isMySide 设置左右边
        /// </summary>
        void SetFormationInfoData(FormationBuffShowData formationData, bool setPos = false, bool isMySide = true)
        {
            // Reads the buffConfig set by the caller, and lessValue, tLength and tfLength from the
            // last RefreshFormationBlock call.
            formationData.name.text = buffConfig.BuffName;
            //字体颜色
            formationData.name.color = UIAssistantTool.QualityColor[(MonsterQualityType)buffConfig.BuffQuality];
            //图片
            formationData.icon.sprite = Singleton<BundleManager>.Instance.LoadAsset<Sprite>("sprite/formation", buffConfig.BuffIcon);
            // The icon is forced to 50×50 whatever size the loaded sprite has.
            formationData.icon.rectTransform.sizeDelta = new Vector2(50, 50);
            //文字
            formationData.text.text = buffConfig.BuffDec;
            //摆放重心相对于左右
            if (setPos)
            {
                // The x position of the Blocks container, which is the origin the shape was
                // aligned to.
                float blockOffset = formationData.blockList[0].transform.parent.localPosition.x;
                // max − min + 1 gives the column count, because tLength holds max + min. Times
                // lessValue this is the shape's width. In the example, (0 + 1 + 2) · 50 = 150.
                float length = lessValue * (tLength + 1 + 2 * (-tfLength));
                float iconDeltaX, nameDeltaX, textDeltaX;
                if (isMySide)
                {
                    // The icon sits 10 units past the shape and the texts 40 units past it,
                    // measured from the container origin.
                    iconDeltaX = length + blockOffset +   10;
                    nameDeltaX = textDeltaX = length + blockOffset + 40;
                }
                else
                {
                    iconDeltaX = blockOffset - length - 10;
                    nameDeltaX = textDeltaX = blockOffset - length - 40;
                }
                formationData.icon.transform.localPosition = new Vector3(iconDeltaX, formationData.icon.transform.localPosition.y, 0);
                formationData.name.transform.localPosition = new Vector3(nameDeltaX, formationData.name.transform.localPosition.y, 0);
                formationData.text.transform.localPosition = new Vector3(textDeltaX, formationData.text.transform.localPosition.y, 0);
            }
        }

        /// <summary>
        /// 设置阵型的元素图片样式
        /// </summary>
        void SetImageSprite(List<Image> imageList, ImageType type)
        {
            // Falls back to the neutral sprite for any other value.
            Sprite sprite = noneSprite;
            switch (type)
            {
                case ImageType.None: sprite = noneSprite; break;
                case ImageType.MySide: sprite = mySideSprite; break;
                case ImageType.EnemySide: sprite = enemySideSprite; break;
            }
            for (int i = 0; i < imageList.Count; i++)
            {
                imageList[i].sprite = sprite;
            }
        }

        void RefreshPurchaseFormation()
        {
            // Rebuilds all shopCount cards from SelfSession.FormationBuffList, which must hold at
            // least that many entries.
            for (int i = 0; i < shopCount; i++)
            {
                FormationBuffData formationBuffData = Singleton<GameData>.Instance.SelfSession.FormationBuffList[i];
                formationConfig = formationConfigDic[formationBuffData.formationID];
                foreach (var temp in buffConfigDic.Values)
                {
                    if (temp.BuffTxtId == formationBuffData.buffID)
                    {
                        buffConfig = temp;
                        break;
                    }
                }
                RefreshFormationData(formationBuffData, purchaseList[i], 1f);
                // setPos is left false, so shop cards keep their prefab text positions.
                SetFormationInfoData(purchaseList[i]);
                purchaseList[i].cost = formationConfig.Cost;
                purchaseList[i].costText.text = formationConfig.Cost.ToString();
                // The loop index is copied so each card's closure keeps its own card number.
                int id = i;
                purchaseList[i].btn.onClick = (GameObject a, PointerEventData b) =>
                {
                    SelectFormationBuff(id, formationBuffData);
                };
            }
        }

        private void SelectFormationBuff(int selectId, FormationBuffData formationBuffData)
        {
            PlayerSessionData data = Singleton<GameData>.Instance.SelfSession;

            List<FormationBuffData> formationDataList = data.formationManager.GetFormationData();

            formationConfig = formationConfigDic[formationBuffData.formationID];
            // The purchase stops here with a tip when the session cannot pay the formation's cost.
            if (!Singleton<GameData>.Instance.SelfSession.CanCreateRace(formationConfig.Cost))
            {
                UICommonTool.TipEvent("能量不足", Singleton<ContextManager>.Instance.TopUICanvas);
                return;
            }

            foreach (var temp in buffConfigDic.Values)
            {
                if (temp.BuffTxtId == formationBuffData.buffID)
                {
                    buffConfig = temp;
                    break;
                }
            }

            // Returns −1 when no equipped formation has the same formationID.
            int index = formationDataList.FindIndex(a => a.formationID == formationBuffData.formationID);
            //同种阵型只能起效一个（重复替换现有位置）
            if (index < 0 && formationDataList.Count < maxBuffCount)
            {
                // A new formation with a free slot is bought directly; index is −1 here, which
                // means "add".
                PurchaseSignal.Dispatch(selectId, index);
            }
            else
            {
                // Otherwise (same formation already equipped, or all slots full) the shop is
                // swapped for the replace panel.
                purchaseView.gameObject.SetActive(false);
                changeView.gameObject.SetActive(true);
                //显示要购买的阵型样式
                selectedBuff.tran.localScale = Vector3.one;
                RefreshFormationData(formationBuffData, selectedBuff, 1f);
                SetFormationInfoData(selectedBuff);
                selectedBuff.cost = formationConfig.Cost;
                selectedBuff.costText.text = selectedBuff.cost.ToString();
                //判断是否是同类型替换没的话把替换本次格子的按钮显示出来
                bool isSame = false;
                // Only slots holding the same formationId keep a visible replace button. Clicking
                // it overwrites the slot found by FindIndex.
                for (int i = 0; i < changeList.Count; i++)
                {
                    if (changeList[i].formationId == selectedBuff.formationId)
                    {
                        changeList[i].btn.gameObject.SetActive(true);
                        changeList[i].btn.onClick = (GameObject a, PointerEventData b) =>
                        {
                            // Clicks are ignored while a replace animation runs.
                            if (changeAni)
                            {
                                return;
                            }
                            PurchaseSignal.Dispatch(selectId, index);
                        };
                        isSame = true;
                    }
                    else
                    {
                        changeList[i].btn.gameObject.SetActive(false);
                    }
                }
                // No matching shape, so the slots are full. Every slot becomes replaceable, and
                // the clicked slot's index is sent.
                if (!isSame)
                {
                    for (int i = 0; i < changeList.Count; i++)
                    {
                        // Copied so each closure sends its own slot index.
                        int id = i;
                        changeList[i].btn.gameObject.SetActive(true);
                        changeList[i].btn.onClick = (GameObject a, PointerEventData b) =>
                        {
                            if (changeAni)
                            {
                                return;
                            }
                            PurchaseSignal.Dispatch(selectId, id);
                        };
                    }
                }
            }
        }

        /// <summary>
        /// 购买阵型数据缓存
        /// </summary>
        public void PurchaseDataSave(int selectId, int changeId)
        {
            // Must be called before PurchaseFormationCallBack, which reads both values to choose
            // and place the animation.
            selectedId = selectId;
            changedId = changeId;
        }

        /// <summary>
        /// 购买阵型的获取动画
        /// </summary>
        public void PurchaseFormationCallBack(long playerId, FormationBuffData formationData)
        {
            // Results for other players are ignored.
            if (playerId != Singleton<GameData>.Instance.MyId)
            {
                return;
            }
            netwaiting = false;
            // Refreshing the shop overwrites formationConfig and buffConfig, so the bought
            // formation's configs are looked up again below.
            RefreshPurchaseFormation();
            UICommonTool.TipEvent("购买成功", Singleton<ContextManager>.Instance.TopUICanvas);

            formationConfig = formationConfigDic[formationData.formationID];
            foreach (var temp in buffConfigDic.Values)
            {
                if (temp.BuffTxtId == formationData.buffID)
                {
                    buffConfig = temp;
                    break;
                }
            }
            // Shapes the flying copy like the bought formation at full size.
            RefreshFormationBlock(getBlockList, 1f, PosType.Center);

            //直接获得阵型的播放动画
            if (changedId < 0)
            {
                // For a new formation, the copy starts over the shop card's blocks at full scale.
                detalVct = purchaseList[selectedId].tran.Find("Blocks").localPosition;
                getFormationTran.localPosition = purchaseList[selectedId].tran.transform.localPosition + detalVct;
                
                getFormationTran.localScale = Vector3.one;
                getFormationTran.gameObject.SetActive(true);
                // Kills tweens from an earlier purchase so two animations do not fight over the
                // same transform.
                if (sTweener != null)
                {
                    sTweener.Kill();
                }
                if (pTweener != null)
                {
                    pTweener.Kill();
                }
                // After the copy flies to targetVct and shrinks, the icons are rebuilt and the
                // shop is shown again.
                sTweener = getFormationTran.DOScale(targetScale, tweenTime);
                pTweener = getFormationTran.DOLocalMove(targetVct, tweenTime).OnComplete(() =>
                {
                    getFormationTran.gameObject.SetActive(false);
                    RefreshFormationEvent(playerId);
                    purchaseView.gameObject.SetActive(true);
                    changeView.gameObject.SetActive(false);
                });
            }
            //替换阵型的播放动画
            else
            {
                // For a replacement, the copy starts over the replaced slot's blocks.
                detalVct = changeList[changedId].tran.Find("Blocks").localPosition;
                getFormationTran.localPosition = changeList[changedId].tran.transform.localPosition + detalVct;
                // 0.4 matches the factor used for replace-panel slots, so the copy starts the same
                // size as the slot.
                getFormationTran.localScale = Vector3.one * 0.4f;
                // Locks the replace buttons and automatic shop refreshes until the final step
                // resets it.
                changeAni = true;
                //关闭替换界面并播放替换动画
                selectedBuff.tran.DOScale(Vector3.zero, tweenTime);
                changeList[changedId].tran.DOScale(Vector3.zero, tweenTime).OnComplete(()=>
                {
                    RefreshFormationData(formationData, changeList[changedId], 0.4f, PosType.Center);
                    // Uses the lessValue left by the line above. setPos is false, so text
                    // positions are left unchanged.
                    SetFormationInfoData(changeList[changedId]);
                    changeList[changedId].tran.DOScale(Vector3.one, tweenTime).OnComplete(()=>
                    {
                        getFormationTran.gameObject.SetActive(true);
                        getFormationTran.DOScale(targetScale, tweenTime);
                        // These tweens are not kept in sTweener or pTweener, so they cannot be
                        // killed by a later purchase.
                        getFormationTran.DOLocalMove(targetVct, tweenTime).OnComplete(() =>
                        {
                            getFormationTran.gameObject.SetActive(false);
                            RefreshFormationEvent(playerId);
                            purchaseView.gameObject.SetActive(true);
                            changeView.gameObject.SetActive(false);
                            changeAni = false;
                        });                        
                    });                    
                });
            }
        }

        /// <summary>
        /// Shows one side's detail panel together with the shared close button.
        /// </summary>
        void ShowBuffView(bool isMySide)
        {
            showCloseBtn.gameObject.SetActive(true);
            showOwnTran.gameObject.SetActive(isMySide);
            showEnemyTran.gameObject.SetActive(!isMySide);
        }

        void CloseShowView()
        {
            showCloseBtn.gameObject.SetActive(false);
            showOwnTran.gameObject.SetActive(false);
            showEnemyTran.gameObject.SetActive(false);
        }

        void OpenPurchaseView()
        {
            // Opening the shop clears the refresh marker lit by AutoRefreshBuffEvent.
            autoRefreshParticle.gameObject.SetActive(false);
            purchaseView.gameObject.SetActive(true);
            RefreshPurchaseFormation();
        }

        void ClosePurchaseView()
        {
            purchaseView.gameObject.SetActive(false);
        }

        /// <summary>
        /// 自动刷新的阵型信息显示方式
        /// </summary>
        public void AutoRefreshBuffEvent()
        {
            // If the shop or replace panel is open, the view falls back to the shop list with a
            // tip. During a replace animation the method returns before refreshing anything.
            if (purchaseView.gameObject.activeSelf || changeView.gameObject.activeSelf)
            {
                if (changeAni)
                {
                    return;
                }
                purchaseView.gameObject.SetActive(true);
                changeView.gameObject.SetActive(false);
                UICommonTool.TipEvent("当前阵型已经刷新", Singleton<ContextManager>.Instance.TopUICanvas);
            }
            else if (!autoRefreshParticle.gameObject.activeSelf)
            {
                // If both panels are closed, the particle on the open button marks the refresh; it
                // is lit only once.
                autoRefreshParticle.gameObject.SetActive(true);
                autoRefreshParticle.Play();
            }
            // The cards are rebuilt in both cases so the shop shows the new offers.
            RefreshPurchaseFormation();
        }

        /// <summary>
        /// 刷新已装备的buff阵型
        /// </summary>
        public void RefreshCurFormationEvent()
        {
            // Cells turn to the own-side sprite when their formation id also appears in the
            // runtime formation infos, and to neutral otherwise.
            List<RuntimeFormationInfo> formationList = Singleton<GameData>.Instance.SelfSession.formationManager.GetFormationInfos();
            List<FormationBuffData> buffList = Singleton<GameData>.Instance.SelfSession.formationManager.GetFormationData();
            bool isExist = false;
            ImageType type = ImageType.None;
            for (int i = 0; i < buffList.Count; i++)
            {
                for (int j = 0; j < formationList.Count; j++)
                {
                    // The search stops at the first match.
                    isExist = buffList[i].formationID == formationList[j].formationID;
                    if (isExist)
                        break;
                }
                type = isExist ? ImageType.MySide : ImageType.None;
                // The same colour goes to all three views of slot i, so they stay in step.
                SetImageSprite(ownBlocksList[i].blockList, type);
                SetImageSprite(showOwnBlocksList[i].blockList, type);
                SetImageSprite(changeList[i].blockList, type);
            }         
        }

        /// <summary>
        /// 刷新敌人已装备的buff阵型
        /// </summary>
        public void RefreshEnemyFormationEvent()
        {
            PlayerSessionData playerData = null;
            // The opponent is the first player whose key is not the local id.
            foreach(var temp in Singleton<BattleData>.Instance.PlayerDataList)
            {
                if(temp.Key == Singleton<GameData>.Instance.MyId)
                    continue;
                playerData = temp.Value;
                break;
            }
            // If no opponent is found, nothing is updated.
            if(playerData == null)//对手不见了
                return;

            List<RuntimeFormationInfo> formationList = playerData.formationManager.GetFormationInfos();
            List<FormationBuffData> buffList = playerData.formationManager.GetFormationData();            
            // The first pass lays out the shapes; the second pass below colours them.
            for (int i = 0; i < buffList.Count; i++)
            {
                formationConfig = formationConfigDic[buffList[i].formationID];
                foreach (var temp in buffConfigDic.Values)
                {
                    if (temp.BuffTxtId == buffList[i].buffID)
                    {
                        buffConfig = temp;
                        break;
                    }
                }
                //显示已装备的三个阵型图标
                enemyBlocksList[i].tran.gameObject.SetActive(true);
                RefreshFormationData(buffList[i], enemyBlocksList[i], 0.3f, PosType.Center);

                showEnemyBlocksList[i].tran.gameObject.SetActive(true);
                RefreshFormationData(buffList[i], showEnemyBlocksList[i], 1f, PosType.Right);
                // Detail text is placed left of the right-anchored shape.
                SetFormationInfoData(showEnemyBlocksList[i], true, false);
            }
            //设置翻转颜色
            for (int i = 0; i < buffList.Count; i++)
            {
                // Same runtime matching as RefreshCurFormationEvent, but active enemy formations
                // get the enemy sprite.
                bool isExist = false;
                ImageType type = ImageType.None;
                for (int j = 0; j < formationList.Count; j++)
                {
                    isExist = buffList[i].formationID == formationList[j].formationID;
                    if (isExist)
                        break;
                }
                type = isExist ? ImageType.EnemySide : ImageType.None;
                SetImageSprite(enemyBlocksList[i].blockList, type);
                SetImageSprite(showEnemyBlocksList[i].blockList, type);
            }
        }

        /// <summary>
        /// Chooses among the three sprites read from the ImageType templates in Awake.
        /// </summary>
        enum ImageType
        {
            None,
            MySide,
            EnemySide,
        }

        /// <summary>
        /// The anchor used by RefreshFormationBlock: centred, leftmost column at the origin, or
        /// rightmost column at the origin.
        /// </summary>
        enum PosType
        {
            Center,
            Left,
            Right,
        }
    }   
}
