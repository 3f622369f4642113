/*
 * Drives the deck-browsing panel of the pre-battle select screen: three page buttons each pick one
 * of the player's card groups, whose cards fly in as two rows while the previous ones fly out. Two
 * pooled card sets alternate, cardList under CardGroup and anotherCardList under AnotherCardGroup.
 * judgeGroup marks which set is on show, so each page change fills the hidden set, slides it in
 * and slides the shown set out. Clicking a card tilts and narrows the shown set and opens the
 * detail view, and the edit button resets both sets and hands the current group to the editor
 * view. Init must run after rootView is set, and cards only appear once DisplayCard or
 * ReturnToDisplay runs.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using BelriLix;
using ConfigData;
using UnityEngine.UI;
using MonoEngine;
using DG.Tweening;

namespace CellWar
{
    //此类用于选择界面时 中间的点击卡牌显示信息展开 左右按钮切换卡组
    public class PlayerCardGroupView
    {
        /// <summary>
        /// Owning screen; must be assigned before Init, which reads its transform, its
        /// card-building helpers and maxCardCount.
        /// </summary>
        public PrewarSelectView rootView;

        private Transform tran;

        private EventTriggerListener pageFst;
        private EventTriggerListener pageSnd;
        private EventTriggerListener pageTrd;

        /// <summary>
        /// Maps page numbers 1 to 3 onto their buttons, so page index p (0 to 2) is looked up as p
        /// + 1.
        /// </summary>
        private Dictionary<int, EventTriggerListener> pageBtnDic;

        public int curPage;

        public EventTriggerListener editorCardBtn;

        private Transform cardGroup;
        private List<PrewarCardData> cardList;
        private Transform anotherCardGroup;
        private List<PrewarCardData> anotherCardList;
        /// <summary>
        /// True when cardList under CardGroup is the set on show, false when anotherCardList under
        /// AnotherCardGroup is; flipped on each normal page change and forced true on a first
        /// entry.
        /// </summary>
        private bool judgeGroup = false;
        public List<CardGroupInfo> cardGroupInfoList;

        /// <summary>
        /// Cards per row, set from maxCardCount at the end of DisplayCard, so CardOut works with
        /// the value left by the previous display (3 for six cards).
        /// </summary>
        private int halfCount;

        //卡牌位置信息
        private Vector2 upPos = new Vector2(-560, 110);
        private Vector2 downPos = new Vector2(-560, -110);
        /// <summary>
        /// How far a card first slides right from its start x before the row spreads out.
        /// </summary>
        private int startEndDis = 100;
        /// <summary>
        /// Horizontal gap between neighbouring cards in a row once spread.
        /// </summary>
        private int intervalPos = 180;
        /// <summary>
        /// The x that CardOut sends cards to, and where EditorCardEvent parks them.
        /// </summary>
        private int endPos = 750;

        //卡牌旋转角度
        private float startAngle = 45;
        //卡牌运动时间
        private float inoutTime = 0.2f;

        /// <summary>
        /// Position given to rootView.modelPointRootPos whenever this panel is shown.
        /// </summary>
        private Vector3 modelPos = new Vector3(-0.1f, -0.57f, 1.77f);

        //卡组显示相关
        private float cardGroupAngle = 40;
        /// <summary>
        /// X scale the shown set shrinks to while a card's detail is open, paired with the
        /// cardGroupAngle rotation about Y.
        /// </summary>
        private float cardGroupVisionSize = 0.7f;

        /// <summary>
        /// Binds the three page buttons and the edit button, builds maxCardCount pooled cards under
        /// each of the two group roots, resets curPage to 0 and shows the panel; the cards stay
        /// inactive until EvaluationCard fills them.
        /// </summary>
        public void Init(List<CardGroupInfo> list)
        {
            cardGroupInfoList = list;

            tran = rootView.transform.Find("PlayerCardGroup");

            pageFst = EventTriggerListener.Get(tran.Find("Page/1"));
            pageFst.onClick = PageOnClick;
            pageSnd = EventTriggerListener.Get(tran.Find("Page/2"));
            pageSnd.onClick = PageOnClick;
            pageTrd = EventTriggerListener.Get(tran.Find("Page/3"));
            pageTrd.onClick = PageOnClick;
            pageBtnDic = new Dictionary<int, EventTriggerListener>()
            {
                {1,pageFst },
                {2,pageSnd },
                {3,pageTrd }
            };
            curPage = 0;

            cardGroup = tran.Find("CardGroup");
            cardList = new List<PrewarCardData>();
            cardList = rootView.InitCardList(cardGroup, rootView.maxCardCount);
            anotherCardGroup = tran.Find("AnotherCardGroup");
            anotherCardList = new List<PrewarCardData>();
            anotherCardList = rootView.InitCardList(anotherCardGroup, rootView.maxCardCount);

            editorCardBtn = EventTriggerListener.Get(tran.Find("EditorCard"));
            editorCardBtn.onClick = (a, b) => { EditorCardEvent(); };

            SetActive();
        }
        
        /// <summary>
        /// Shows the panel and moves the shared model anchor to this panel's modelPos through the
        /// root view's property setter.
        /// </summary>
        public void SetActive()
        {
            rootView.modelPointRootPos = modelPos;
            tran.gameObject.SetActive(true);
        }

        /// <summary>
        /// Maps the clicked button to page 0, 1 or 2 and runs the animated switch on rootView,
        /// since this plain class cannot start coroutines itself.
        /// </summary>
        private void PageOnClick(GameObject go, PointerEventData eventData)
        {
            if (go.Equals(pageFst.gameObject))
                rootView.StartCoroutine(DisplayCard(0));
            else if (go.Equals(pageSnd.gameObject))
                rootView.StartCoroutine(DisplayCard(1));
            else if (go.Equals(pageTrd.gameObject))
                rootView.StartCoroutine(DisplayCard(2));
        }

        /// <summary>
        /// -1 keeps the current page, any other value becomes curPage; either way the page is
        /// redrawn as a first entry, which fills only cardList and leaves judgeGroup true.
        /// </summary>
        public void ReturnToDisplay(int _page = -1)
        {
            if (_page == -1)
                _page = curPage;
            else
                curPage = _page;
            rootView.StartCoroutine(DisplayCard(_page, true));
        }

        public IEnumerator DisplayCard(int page, bool firstEnter = false)
        {
            // Closes any open detail, then waits inoutTime, the length of that untilt tween,
            // before cards move.
            HideDetailInfo();
            yield return new WaitForSeconds(inoutTime);
            curPage = page;
            // Normal switch: flip judgeGroup, lower all page buttons, send both rows of the
            // previously shown set out, then fill the other set with the new page.
            if (!firstEnter)
            {
                judgeGroup = !judgeGroup;
                ClearPage();
                CardOut(0, halfCount, judgeGroup ? anotherCardList : cardList);
                CardOut(halfCount, halfCount * 2, judgeGroup ? anotherCardList : cardList);
                EvaluationCard(page, judgeGroup ? cardList : anotherCardList);
            }
            else
            {
                judgeGroup = true;
                EvaluationCard(page, cardList);
            }
            // Raises the chosen page's button to y 20; ClearPage lowers it back to 0 on the next
            // normal switch.
            pageBtnDic[page + 1].transform.localPosition = new Vector3(pageBtnDic[page + 1].transform.localPosition.x, 20, pageBtnDic[page + 1].transform.localPosition.z);
            halfCount = (int)(rootView.maxCardCount * 0.5f);
            // With maxCardCount 6, cards 0 to 2 form the top row at upPos and cards 3 to 5 the
            // bottom row at downPos.
            CardIn(0, halfCount, upPos, judgeGroup ? cardList : anotherCardList);
            CardIn(halfCount, halfCount * 2, downPos, judgeGroup ? cardList : anotherCardList);
        }

        //页面卡牌评估并赋值
        private void EvaluationCard(int page, List<PrewarCardData> list)
        {
            CardGroupInfo curInfo = cardGroupInfoList[page];
            for (int i = 0; i < curInfo.monsterIdList.Count; i++)
            {
                // Copied per iteration so each click handler keeps its own slot index.
                int id = i;
                rootView.SetCardInfo(list[id], curInfo.monsterIdList[id], true);
                // Assigning replaces whatever handler this pooled slot held from an earlier page.
                list[id].btn.onClick = (a, b) => { ShowDetailInfo(curInfo.monsterIdList[id]); };
            }
            // Magic cards take the slots after the monsters. With 4 monsters, 1 magic card and 6
            // slots, slots 0 to 3 show monsters, slot 4 shows magic card 0 and slot 5 is hidden.
            // The two counts together must not exceed list.Count, or the indexing fails.
            for (int i = curInfo.monsterIdList.Count; i < curInfo.monsterIdList.Count + curInfo.magicIdList.Count; i++)
            {
                int id = i;
                rootView.SetCardInfo(list[id], curInfo.magicIdList[id - curInfo.monsterIdList.Count], false);
                list[id].btn.onClick = (a, b) => { ShowDetailInfo(curInfo.magicIdList[id - curInfo.monsterIdList.Count]); };
            }
            for (int i = curInfo.monsterIdList.Count + curInfo.magicIdList.Count; i < list.Count; i++)
            {
                list[i].tran.gameObject.SetActive(false);
            }
        }

        //卡牌展开
        private void CardIn(int sNum, int eNum, Vector2 pos, List<PrewarCardData> list)
        {
            // Each card starts at pos tilted by startAngle, slides startEndDis right in half of
            // inoutTime, then spreads and straightens. Its place in the row is id - sNum, so both
            // rows line up: with upPos x -560 the three top cards end at -460, -280 and -100.
            for (int i = sNum; i < eNum; i++)
            {
                int id = i;
                list[id].tran.anchoredPosition = pos;
                list[id].tran.localEulerAngles = new Vector3(0, 0, startAngle);
                list[id].tran.DOAnchorPosX(pos.x + startEndDis, inoutTime * 0.5f).SetEase(Ease.Linear).OnComplete(() =>
                {
                    list[id].tran.DOAnchorPosX(pos.x + startEndDis + (id - sNum) * intervalPos, inoutTime);
                    list[id].tran.DORotate(Vector3.zero, inoutTime);
                });
            }
        }

        //卡牌翻页特效
        private void ClearPage()
        {
            // Lowers every page button to y 0, undoing the raise given to the selected page.
            foreach (KeyValuePair<int, EventTriggerListener> pag in pageBtnDic)
            {
                pag.Value.transform.localPosition = new Vector3(pag.Value.transform.localPosition.x, 0, pag.Value.transform.localPosition.z);
            }
        }

        //卡牌退出
        private void CardOut(int sNum, int eNum, List<PrewarCardData> list)
        {
            // Each card first slides to the x of the row's last card, bunching the row, then after
            // 0.01 s moves to endPos over inoutTime.
            for (int i = sNum; i < eNum; i++)
            {
                int id = i;
                list[id].tran.DOAnchorPosX(list[eNum - 1].tran.anchoredPosition3D.x, inoutTime * 0.5f).OnComplete(() =>
                {
                    list[id].tran.DOAnchorPosX(endPos, inoutTime).SetDelay(0.01f);
                });
            }
        }

        /// <summary>
        /// Tilts and narrows whichever set judgeGroup marks as shown, then opens the detail panel
        /// for cardId, which may be a monster or a magic id.
        /// </summary>
        private void ShowDetailInfo(int cardId)
        {
            if (judgeGroup)
            {
                cardGroup.DOLocalRotate(new Vector3(0, cardGroupAngle, 0), inoutTime);
                cardGroup.DOScaleX(cardGroupVisionSize, inoutTime);
            }
            else
            {
                anotherCardGroup.DOLocalRotate(new Vector3(0, cardGroupAngle, 0), inoutTime);
                anotherCardGroup.DOScaleX(cardGroupVisionSize, inoutTime);
            }
            rootView.monsterDetailedInfoView.ShowMonsterValue(cardId);
        }

        /// <summary>
        /// Reverses ShowDetailInfo on the shown set; DisplayCard calls this before every switch.
        /// </summary>
        public void HideDetailInfo()
        {
            rootView.monsterDetailedInfoView.HideMonsterValue();
            if (judgeGroup)
            {
                cardGroup.DOLocalRotate(Vector3.zero, inoutTime);
                cardGroup.DOScaleX(1, inoutTime);
            }
            else
            {
                anotherCardGroup.DOLocalRotate(Vector3.zero, inoutTime);
                anotherCardGroup.DOScaleX(1, inoutTime);
            }
        }

        /// <summary>
        /// Leaves browsing for editing: instantly resets both sets' rotation and scale, parks every
        /// card at endPos while keeping its y, destroys the displayed model if there is one, hides
        /// the panel and passes the CardGroupInfo of curPage to the editor view.
        /// </summary>
        private void EditorCardEvent()
        {
            rootView.monsterDetailedInfoView.DisableTran();

            cardGroup.localEulerAngles = Vector3.zero;
            cardGroup.localScale = Vector3.one;
            anotherCardGroup.localEulerAngles = Vector3.zero;
            anotherCardGroup.localScale = Vector3.one;
            for (int i = 0; i < cardList.Count; i++)
            {
                cardList[i].tran.anchoredPosition = new Vector2(endPos, cardList[i].tran.anchoredPosition.y);
            }
            for (int i = 0; i < anotherCardList.Count; i++)
            {
                anotherCardList[i].tran.anchoredPosition = new Vector2(endPos, anotherCardList[i].tran.anchoredPosition.y);
            }
            if (rootView.model != null)
            {
                GameObject.Destroy(rootView.model);
            }
            tran.gameObject.SetActive(false);

            rootView.selectCardGroupView.curGardGroup = cardGroupInfoList[curPage];
            rootView.selectCardGroupView.ShowCurCardGroup();
            rootView.selectCardGroupView.ShowFirstPos();
        }
    }
}
