/*
 * Runs the formation editor's DOTween UI effects: it scrolls the card library so a selected card
 * comes into view, bobs an arrow left and right, floats the card group up and down in a staggered
 * wave, and slides the use button in and out beside the selected card. InitUseBtnInfo must run
 * first, because it caches the transforms that RefreshSelectedTip, SelectWareCard and
 * SetUseBtnShow move or toggle. SelectWareCard moves the old card back and the new card out by the
 * same offset. A second "decorate" copy of the button plays the old button's exit, so the real
 * button can slide in at the same moment. The arrow tween is kept in a field so it can be replaced
 * or killed.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;

namespace CellWar
{
    /// <summary>
    /// 编辑阵型的动态效果
    /// </summary>
    public class EditorDynamicEffectView
    {
        /// <summary>
        /// 用于修改卡牌位置动态效果的数据/动态值
        /// </summary>
        float changeDisY;
        /// <summary>
        /// changeTarY is tweened from 0 up to changeDisY, and on every update the content's
        /// anchored y becomes contentOriY minus changeTarY.
        /// </summary>
        float changeTarY;

        /// <summary>
        /// 用于修改卡牌位置的动态效果
        /// </summary>
        float contentOriY;

        /// <summary>
        /// 箭头的浮动范围
        /// </summary>
        private float arrowDynDis = 5;
        /// <summary>
        /// 箭头的动效参数（原始坐标，终止坐标）
        /// </summary>
        float arrowMovPot;
        /// <summary>
        /// arrowMovOriPot and arrowMovEndPot are the arrow's start x minus and plus arrowDynDis;
        /// arrowMovPot is the tweened value copied into the arrow's local x.
        /// </summary>
        float arrowMovOriPot;
        float arrowMovEndPot;

        /// <summary>
        /// 箭头的动效器
        /// </summary>
        Tweener arrowTweener;

        /// <summary>
        /// 卡牌浮动效果
        /// </summary>
        float tweenerTime = 0.2f;

        /// <summary>
        /// 选中卡牌的背景高度
        /// </summary>
        float selectUpPos = 30;
        /// <summary>
        /// 大背景的长度
        /// </summary>
        float selectRightPos = 3;

        /// <summary>
        /// Duration shared by the card offset tween and the use-button slide tweens.
        /// </summary>
        float selectTweenerTime = 0.2f;

        /// <summary>
        /// The decorate transforms form a copy of the use button that animates out for the
        /// previously selected card while the real button animates in for the new one.
        /// </summary>
        Transform decorateUsingBtn;
        Transform decorateUsingTran;
        Transform decorateUseTran;
        Transform decorateUsedTran;
        Transform usingTran;
        Transform useTran;
        Transform usedTran;
        Transform arrowTran;

        /// <summary>
        /// Local y that UsingTran sits at when hidden; its shown position is y = 0.
        /// </summary>
        float hideUseBtnY = 64;

        /// <summary>
        /// 设置卡牌库的滚动时位置
        /// </summary>
        public void SetCardLibPos(RectTransform wareConentTran, ScrollRect scroll, PrewarCardData curSelectLibraryCard)
        {
            // A card whose world y lies strictly between -8.5 and 27 counts as visible, so the
            // scroll is left alone.
            if (curSelectLibraryCard.tran.position.y < 27 &&
                curSelectLibraryCard.tran.position.y > -8.5f) return;

            // World y is scaled by 6 into an anchored-position distance: y = 30 gives 180, so the
            // content tweens from contentOriY to contentOriY − 180 over 0.25 s; y = -10 gives −60,
            // so the content rises by 60.
            changeDisY = curSelectLibraryCard.tran.position.y * 6;
            changeTarY = 0;
            contentOriY = wareConentTran.anchoredPosition.y;
            // Stopping the ScrollRect's inertia keeps it from moving the content while the tween
            // is setting its position.
            scroll.StopMovement();

            DOTween.To(() => changeTarY, x => changeTarY = x, changeDisY, 0.25f)
                .OnUpdate(() => wareConentTran.anchoredPosition = new Vector2(wareConentTran.anchoredPosition.x, contentOriY - changeTarY));
        }
        /// <summary>
        /// 箭头动态效果
        /// </summary>
        public void ArrowDynamic(Transform arrowTran)
        {
            // The bob range is ±5 around the arrow's current local x, so calling this again from a
            // new spot recentres the motion.
            arrowMovOriPot = arrowTran.localPosition.x - arrowDynDis;
            arrowMovEndPot = arrowTran.localPosition.x + arrowDynDis;
            // Killing the previous tween keeps two loops from writing the arrow's x at the same
            // time.
            if (arrowTweener != null) arrowTweener.Kill();
            arrowMovPot = arrowMovOriPot;

            // Loops -1 with Yoyo plays forever: linearly from the left end to the right end in 0.5
            // s, then back.
            arrowTweener = DOTween.To(() => arrowMovPot, x => arrowMovPot = x, arrowMovEndPot, 0.5f)
                .SetLoops(-1, LoopType.Yoyo)
                .SetEase(Ease.Linear)
                .OnUpdate(() => arrowTran.localPosition = new Vector3(arrowMovPot, arrowTran.localPosition.y, arrowTran.localPosition.z));
        }

        /// <summary>
        /// 浮动事件
        /// </summary>
        /// <param name="curCardGroupList"></param>
        /// <returns></returns>
        public IEnumerator FloatEvent(List<PrewarCardFloatData> curCardGroupList, RectTransform addCardTip)
        {
            // Each entry gets its own tween from 0 to 10 over 2 s, yoyo-looped; the delay of index
            // × 0.2 s staggers them, so entry 3 starts 0.6 s after entry 0 and the group moves as
            // a wave.
            for (int index = 0; index < curCardGroupList.Count; index++)
            {
                // The lambdas capture this per-iteration copy, because a for-loop variable is
                // shared across iterations and would read as Count by the time the tweens run.
                int finalIndex = index;

                //浮动效果属性/值
                curCardGroupList[finalIndex].tweenerValue = 0;

                //浮动动效生成，通过改变特定物体的浮动值来实现浮动效果
                curCardGroupList[finalIndex].floatTweener = DOTween.To(() => curCardGroupList[finalIndex].tweenerValue, x => curCardGroupList[finalIndex].tweenerValue = x, 10, 2)
                    .SetDelay(finalIndex * tweenerTime)
                    .SetLoops(-1, LoopType.Yoyo)
                    .SetEase(Ease.Linear);
            }

            // After each pass this holds the index of the last active entry.
            int listId = 0;

            //动效动作的实际执行，通过不断修改特定物体的浮动值来实现动效
            while (true)
            {
                // Runs once per frame with no exit; the loop ends only when the coroutine is
                // stopped.
                listId = 0;
                for (int index = 0; index < curCardGroupList.Count; index++)
                {
                    if (curCardGroupList[index].tran.gameObject.activeSelf)
                    {
                        // Only y takes the tween value; x and z are kept, so the horizontal layout
                        // is untouched.
                        curCardGroupList[index].tran.localPosition = new Vector3(curCardGroupList[index].tran.localPosition.x,
                                                                            curCardGroupList[index].tweenerValue,
                                                                            curCardGroupList[index].tran.localPosition.z);
                        listId = index;
                    }
                }
                // The add-card tip takes the tween value of the entry just after the last active
                // card, so it floats in phase as if it were the next card.
                if (addCardTip.gameObject.activeSelf)
                {
                    addCardTip.localPosition = new Vector3(addCardTip.localPosition.x,
                                                                                       curCardGroupList[listId + 1].tweenerValue,
                                                                                       addCardTip.localPosition.z);
                }
                yield return null;
            }
        }

        /// <summary>
        /// 是否在阵型中
        /// </summary>
        public bool IsInCardGroup(CardGroupInfo cardGroup, int cardId)
        {
            // The monster list is searched first and then the magic list; an id found in either
            // returns true.
            int index = -1;

            index = cardGroup.monsterIdList.FindIndex(a => a == cardId);
            if (index < 0)
            {
                index = cardGroup.magicIdList.FindIndex(a => a == cardId);
            }

            //如果不在当前阵型中
            if (index < 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Must be called before the other button and arrow methods. It leaves the decorate button
        /// hidden and the arrow shown.
        /// </summary>
        public void InitUseBtnInfo(Transform tran)
        {
            usingTran = tran.Find("UsingBtn/UsingTran");
            useTran = usingTran.Find("Use");
            usedTran = usingTran.Find("Used");
            decorateUsingBtn = tran.Find("DecorateUsingBtn");
            decorateUsingTran = tran.Find("DecorateUsingBtn/UsingTran");
            decorateUseTran = decorateUsingTran.Find("Use");
            decorateUsedTran = decorateUsingTran.Find("Used");
            decorateUsingBtn.gameObject.SetActive(false);
            arrowTran = tran.Find("Arrow");
            arrowTran.gameObject.SetActive(true);
        }

        /// <summary>
        /// With changeTweener true, the arrow is offset from vct by (-107, 45) and the button by
        /// (-20, -100), and the arrow bob restarts around its new x. Otherwise only y follows vct:
        /// the arrow is then raised by 15 and the button lowered by 130, and the running bob keeps
        /// its x.
        /// </summary>
        public void RefreshSelectedTip(Vector3 vct, bool changeTweener, Transform usingBtn)
        {
            if (changeTweener)
            {
                arrowTran.position = vct;
                arrowTran.localPosition += new Vector3(selectRightPos - 110, selectUpPos + selectUpPos * 0.5f, 0);
                usingBtn.transform.position = vct;
                usingBtn.transform.localPosition += new Vector3(selectRightPos - 23, selectUpPos - 130, 0);
                ArrowDynamic(arrowTran);
            }
            else
            {
                arrowTran.position = new Vector3(arrowTran.position.x, vct.y, arrowTran.position.z);
                arrowTran.localPosition -= new Vector3(0, selectUpPos * -0.5f, 0);
                usingBtn.transform.position = new Vector3(usingBtn.transform.position.x, vct.y, usingBtn.transform.position.z);
                usingBtn.transform.localPosition -= new Vector3(0, 130, 0);
            }
        }
        /// <summary>
        /// 左面板卡牌选中效果，偏移且出特效
        /// </summary>
        public void SelectWareCard(bool isUsed, PrewarCardData oldCard, PrewarCardData curCard, Transform btnTran)
        {
            Vector3 oldPos;
            Vector3 newPos;
            bool isSameCard;

            // Cards are compared by transform; reselecting the same card only refreshes the
            // Use/Used markers.
            isSameCard = oldCard != null && curCard != null && oldCard.tran.Equals(curCard.tran);
            if (isSameCard)
            {
                SetUseBtnShow(isUsed);
                return;
            }

            // The old card moves back by (3, 30), undoing the offset it got when it was selected.
            if (oldCard != null)
            {
                oldPos = oldCard.tran.localPosition;
                newPos = oldPos - new Vector3(selectRightPos, selectUpPos, 0.0f);
                oldCard.tran.DOLocalMove(newPos, selectTweenerTime);

                // The decorate copy takes on the real button's active state, position and Use/Used
                // markers, then slides up to 64 and hides itself, which plays the exit.
                decorateUsingBtn.gameObject.SetActive(btnTran.gameObject.activeSelf);
                decorateUsingBtn.transform.localPosition = btnTran.localPosition;
                decorateUseTran.gameObject.SetActive(useTran.gameObject.activeSelf);
                decorateUsedTran.gameObject.SetActive(usedTran.gameObject.activeSelf);

                decorateUsingTran.localPosition = Vector3.zero;
                decorateUsingTran.DOLocalMoveY(hideUseBtnY, selectTweenerTime)
                    .OnComplete(() => decorateUsingBtn.gameObject.SetActive(false));
            }

            // The newly selected card moves out by (+3, +30) from where it is now.
            newPos = curCard.tran.localPosition;
            newPos = newPos + new Vector3(selectRightPos, selectUpPos, 0.0f);
            curCard.tran.DOLocalMove(newPos, selectTweenerTime);
            SetUseBtnShow(isUsed);
            // The real button snaps to the hidden y of 64, then slides down to 0 with an OutBack
            // overshoot.
            usingTran.localPosition = new Vector3(0, hideUseBtnY, 0);
            usingTran.DOLocalMoveY(0, selectTweenerTime).SetEase(Ease.OutBack);
        }
        /// <summary>
        /// Exactly one of the Use and Used markers is shown.
        /// </summary>
        public void SetUseBtnShow(bool isUsed)
        {
            useTran.gameObject.SetActive(!isUsed);
            usedTran.gameObject.SetActive(isUsed);
        }

        /// <summary>
        /// Only the arrow tween is stored, so it is the only tween killed here.
        /// </summary>
        public void OnDestroy()
        {
            arrowTweener.Kill();
        }
    }
}
