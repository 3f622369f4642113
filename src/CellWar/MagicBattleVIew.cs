/*
 * Builds pooled magic cards from a list of magic ids, slides each one up into place, and turns
 * pointer down, drag and up on a card into signals and shared selection state on rootView
 * (curMagicId, curRaceId, selectMagicDraging, isUIClicking). A press selects the card and clears
 * any race selection. A drag marks the press as a drag and shows the card mask once. Release fires
 * MagicFireSignal only when a drag happened. ShowTime moves the cards along x when the number of
 * race cards in front of them changes. FloatEvent runs for as long as the coroutine lives, bobbing
 * every card whose tweenerable flag is set.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using strange.extensions.signal.impl;
using MonoEngine;
using DG.Tweening;
using BelriLix;
using ConfigData;

namespace CellWar
{
    public class MagicBattleVIew
    {

        /// <summary>
        /// Carries the id of the pressed magic card.
        /// </summary>
        public Signal<int> MagicDownSignal = new Signal<int>();
        public Signal MagicTouchDownSignal = new Signal();
        public Signal MagicDragSignal = new Signal();
        public Signal MagicFireSignal = new Signal();

        public BattleView rootView;
        public Transform magicRoot;

        /// <summary>
        /// One entry per id given to InitMagicData, in that order; lookups by id use Find, so with
        /// duplicate ids only the first entry is reached.
        /// </summary>
        private List<BattleMagicData> magicDataList = new List<BattleMagicData>();
        /// <summary>
        /// Resting y of a card; RaceTween starts each card hidePos lower, e.g. -330 + -210 = -540,
        /// and slides it up to -330.
        /// </summary>
        private float magicOriginalY = -330;
        private float hidePos = -210;

        /// <summary>
        /// Set on the first drag callback of a press so the mask is switched on only once;
        /// MagicClickUp resets it.
        /// </summary>
        private bool isDragTrigger = false;

        /// <summary>
        /// Card count from the previous ShowTime call; a call with the same count moves nothing.
        /// </summary>
        private int preCardCount;

        public void InitMagicData(List<int> magicList)
        {
            magicRoot = rootView.transform.Find("Magic");
            if(magicList.Count> 0)
            {
                // The pool is created only when there is at least one card and no pool of that
                // name exists yet, sized one above the card count.
                if(!PoolManager.Has("BattleMagicCard"))
                {
                    PoolManager.CreatePool("prefab/battle", "BattleMagicCard", magicList.Count + 1); 
                }
            }
            for (int i = 0; i < magicList.Count; i++)
            {
                MagicConfigData config = rootView.magicConfig.GetConfigData(magicList[i]);
                BattleMagicData magic = new BattleMagicData();
                magic.id = magicList[i];

                // Cards are parented under magicRoot, and the child paths below must match the
                // prefab layout.
                magic.tran = PoolManager.TakeOut("BattleMagicCard", magicRoot).GetComponent<RectTransform>();
                magic.cardImage = magic.tran.Find("Card/Monster").GetComponent<Image>();
                magic.cost = magic.tran.Find("Card/CostImage/Value").GetComponent<Text>();
                magic.name = magic.tran.Find("Card/Name/Text").GetComponent<Text>();
                magic.progressImage = magic.tran.Find("Card/Progress").GetComponent<Image>();
                magic.mask = magic.tran.Find("Card/Mask").GetComponent<Image>();
                magic.cardImage.sprite = Singleton<BundleManager>.Instance.LoadAsset<Sprite>("sprite/monster", config.Avatar);
                magic.cost.text = config.DeployCost.ToString();
                magic.name.text = config.Name;
                magic.progressImage.gameObject.SetActive(false);
                magic.mask.gameObject.SetActive(false);

                // The handlers capture this iteration's magic, so each card reports its own data;
                // a press also dispatches RaceClickUpSignal after the magic selection.
                magic.btn = EventTriggerBase.Get(magic.tran);
                magic.btn.onDown = (a, b) =>
                {
                    MagicClickDown(magic);
                    Singleton<BattleSignal>.Instance.RaceClickUpSignal.Dispatch();
                };
                magic.btn.onDrag = (a, b) =>
                {
                    MagicClickDrag(magic);
                };
                magic.btn.onUp = (a, b) =>
                {
                    MagicClickUp(magic);
                };

                magicDataList.Add(magic);

                // CardPosIndex is shared on rootView and advances once per card, so cards are
                // staggered, e.g. delay 0.2, interval 0.1 and index 3 start after 0.5 s.
                RaceTween(magic.tran, rootView.CardBirthDelay + rootView.CardPosIndex * rootView.CardBirthIntervel, rootView.CardTransTime, rootView.CardPosIndex);
                rootView.CardPosIndex++;
            }
            // CardPosIndex now points past the last card, so this delay ends 0.1 s after the last
            // slide finishes; floating starts only then.
            rootView.StartCoroutine(FloatEvent(rootView.CardBirthDelay + rootView.CardBirthIntervel * rootView.CardPosIndex + rootView.CardTransTime + 0.1f));
        }


        /// <summary>
        /// In Normal layout, magic cards sit after the race cards plus a gap, e.g. RaceInitPos 0,
        /// width 100, interval 10 and RaceCount 3 give 320 + gap for posIndex 3. In AllMagic layout
        /// they start at RaceInitPos. Any other type leaves x at 0.
        /// </summary>
        void RaceTween(Transform tran, float delay, float transTime, int posIndex)
        {
            Vector3 pos = tran.localPosition;
            float xPos = 0f;
            switch (rootView.CardType)
            {
                case CardSortType.Normal:
                    float magicInitPos = rootView.RaceInitPos + (rootView.CardWidth + rootView.CardIntervel) * (rootView.RaceCount - 1) + rootView.CardWidth + rootView.MonsterMagicCardIntervel;
                    xPos = magicInitPos + (rootView.CardWidth + rootView.CardIntervel) * (posIndex - rootView.RaceCount);
                    break;
                case CardSortType.AllMagic:
                    xPos = rootView.RaceInitPos + (rootView.CardWidth + rootView.CardIntervel) * (posIndex);
                    break;
            }

            pos = new Vector3(xPos, magicOriginalY, pos.z);
            // Places the card hidePos below its target and then tweens it up after the delay.
            tran.localPosition = pos + Vector3.up * hidePos;

            tran.gameObject.SetActive(true);
            tran.DOLocalMove(pos, transTime, false).SetDelay(delay);
        }

        #region point down

        /// <summary>
        /// MagicSelectDisplay(false) runs before curMagicId is replaced, so it scales the
        /// previously selected card back to 1 before the new id is stored.
        /// </summary>
        public void MagicClickDown(BattleMagicData data = null)
        {
            int magicId = data.id;

            MagicDownSignal.Dispatch(magicId);

            MagicSelectDisplay(false);

            rootView.curMagicId = magicId;

            rootView.raceView.RaceSelectDisplay(false);
            rootView.curRaceId = 0;

            rootView.isUIClicking = true;
        }

        public void MagicSelectDisplay(bool isShow)
        {
            // Does nothing when no magic is selected (id 0 or below).
            if (rootView.curMagicId <= 0)
            {
                return;
            }

            BattleMagicData magicData = magicDataList.Find(p => p.id == rootView.curMagicId);
            if (isShow)
            {
                // The selected card grows to 1.1 and returns to 1 otherwise, both over changYTime.
                magicData.tran.DOScale(1.1f, rootView.changYTime);
            }
            else
            {
                magicData.tran.DOScale(1f, rootView.changYTime);
            }
        }
     
        #endregion

        #region point drag

        public void MagicClickDrag(BattleMagicData data = null)
        {
            // A null argument falls back to the card matching the current curMagicId.
            if (data == null)
            {
                data = magicDataList.Find(p => p.id == rootView.curMagicId);
            }
            // Set on every drag event; MagicClickUp reads it to decide whether to fire.
            rootView.selectMagicDraging = true;

            MagicDragSignal.Dispatch();

            if (!isDragTrigger)
            {
                isDragTrigger = true;
                data.mask.gameObject.SetActive(true);
            }
        }

        #endregion

        #region pointer up

        public void MagicClickUp(BattleMagicData data = null)
        {
            if (data == null)
            {
                data = magicDataList.Find(p => p.id == rootView.curMagicId);
            }
            // This runs before curMagicId is cleared, so a tapped card stays at 1.1 as the
            // selection. A dragged card also scales up, and its id is then cleared after firing.
            MagicSelectDisplay(true);

            data.mask.gameObject.SetActive(false);

            if (rootView.selectMagicDraging)
            {
                MagicFireSignal.Dispatch();

                rootView.curMagicId = 0;
            }

            // These resets always run, so the next press starts with no drag state and UI clicking
            // off.
            rootView.selectMagicDraging = false;

            rootView.isUIClicking = false;

            isDragTrigger = false;
        }

        #endregion

        /// <summary>
        /// Hides the current card's mask and scales it back to 1.
        /// </summary>
        public void PlayMagicEnd()
        {
            BattleMagicData data = magicDataList.Find(p => p.id == rootView.curMagicId);

            data.mask.gameObject.SetActive(false);

            MagicSelectDisplay(false);
        }

        /// <summary>
        /// cardCount is the number of cards in front of the magic cards, and the first magic card
        /// starts after them using the same formula as the Normal layout. Nothing moves when
        /// cardCount is 0 or unchanged.
        /// </summary>
        public IEnumerator ShowTime(int cardCount, float delay = 0, float initPos = 0)
        {
            int cardIndex = 0;
            float x;
            float magicInitPos = initPos + (rootView.CardWidth + rootView.CardIntervel) * (cardCount - 1) + rootView.CardWidth + rootView.MonsterMagicCardIntervel;

            foreach (BattleMagicData magicData in magicDataList)
            {
                if (cardCount > 0 && preCardCount != cardCount)
                {
                    x = magicInitPos + (rootView.CardWidth + rootView.CardIntervel) * cardIndex;
                    // The bob loop stops writing y for this card until its x move completes.
                    magicData.tweenerable = false;
                    magicData.tran.DOLocalMoveX(x, rootView.changYTime, false).SetDelay(delay).OnComplete(() =>
                    {
                        magicData.tweenerable = true;

                    });

                    cardIndex++;
                    // Waiting here staggers the moves card by card.
                    yield return rootView.waitTime;
                }
            }

            // Recorded even when nothing moved, including a count of 0.
            preCardCount = cardCount;
        }

        IEnumerator FloatEvent(float delay)
        {
            // After the wait, each card gets an endless linear yoyo tween of a float between
            // magicOriginalY and magicOriginalY + 10 over 2 s. Starts are offset by index times
            // tweenerTime, e.g. 0.6 s for card 3 with tweenerTime 0.2.
            yield return new WaitForSeconds(delay);
            for (int i = 0; i < magicDataList.Count; i++)
            {
                // A per-iteration copy, so each lambda reads its own index.
                int dataId = i;
                magicDataList[dataId].tweenerValue = magicOriginalY;
                magicDataList[dataId].tweenerable = true;
                magicDataList[dataId].floatTweener = DOTween.To(() => magicDataList[dataId].tweenerValue, x => magicDataList[dataId].tweenerValue = x, magicOriginalY + 10, 2)
               .SetDelay(dataId * rootView.tweenerTime)
               .SetLoops(-1, LoopType.Yoyo)
               .SetEase(Ease.Linear);
            }

            // Every frame copies the tweened value into the y of floating cards; x and z are kept.
            while (true)
            {
                for (int i = 0; i < magicDataList.Count; i++)
                {
                    int dataId = i;
                    if (magicDataList[dataId].tweenerable)
                    {
                        magicDataList[dataId].tran.localPosition = new Vector3(magicDataList[dataId].tran.localPosition.x, magicDataList[dataId].tweenerValue, magicDataList[dataId].tran.localPosition.z);
                    }
                }

                yield return null;
            }
        }
    }
}
