/*
 * Controls the row of race cards in the battle panel. InitRaceData builds one pooled card per race
 * entry and slides each in from an offset with a staggered delay. Once the cards have arrived it
 * starts FloatEvent, which bobs every card whose tweenerable flag is set. Pressing a card selects
 * it; holding it for clickTime without dragging shows its monsters enlarged over a mask until
 * release, while dragging dispatches drag signals instead. Selection state lives on rootView
 * (curRaceId, isUIClicking, selectRaceDraging). tweenerable is cleared whenever another tween owns
 * a card's height, so the bobbing loop does not overwrite it.
 */
using BelriLix;
using ConfigData;
using DG.Tweening;
using MonoEngine;
using strange.extensions.signal.impl;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CellWar
{
    public class RaceBattleView
    {
        public BattleView rootView;

        public Transform raceRoot;
        /// <summary>
        /// Resting local y of the cards, copied from rootView in InitRaceData.
        /// </summary>
        private float originalY;
        /// <summary>
        /// Offset added to originalY while a card is hidden or about to slide in.
        /// </summary>
        private float hidePos;

        public Image mask;
        public List<PanelRaceData> raceDataList = new List<PanelRaceData>();
        private Coroutine ClickCoroutine;
        /// <summary>
        /// Extra height a card rises by while its monsters are shown.
        /// </summary>
        private float selectPosY = 30;
        private ParticleSystem evolutionParticle;
        
        /// <summary>
        /// True while a long press is showing a card's monsters; set by ShowMonsterTime.
        /// </summary>
        private bool longClick;
        private bool evolutionable;

        public Signal RaceLongClickUpSignal = new Signal();
        
        /// <summary>
        /// Deadline for the current long press, clickTime after the press began.
        /// </summary>
        private float runTime;
        private float clickTime = 0.5f;
        /// <summary>
        /// Card whose monsters are on display, or null; MissMonster uses it and then clears it.
        /// </summary>
        private PanelRaceData selectRace;

        public void InitRaceData(Dictionary<int,List<int>> itemDic)
        {
            originalY = rootView.CardOriginalY;
            hidePos = rootView.CardHidePos;
            raceRoot = rootView.transform.Find("Races");
            mask = raceRoot.Find("Mask").GetComponent<Image>();

            // The pool is created only once, with one slot more than the number of races in that
            // first call.
            if (!PoolManager.Has("BattleRaceCard"))
            {
                PoolManager.CreatePool("prefab/battle", "BattleRaceCard", itemDic.Count + 1);
            }

            int cc = 0;
            // raceData is declared inside the loop, so each pointer delegate below refers to its
            // own card. onUp reads raceData.image, which is assigned further down before any event
            // can fire.
            foreach (KeyValuePair<int, List<int>> item in itemDic)
            {
                PanelRaceData raceData = new PanelRaceData();
                raceData.typeId = item.Key;
                raceData.monsterIdList = item.Value;
                raceData.tweenerList = new List<Tweener>();
                raceData.tran = PoolManager.TakeOut("BattleRaceCard", raceRoot).transform;
                raceData.tran.name = "Race_" + (cc + 1);
                raceData.btn = EventTriggerBase.Get(raceData.tran);
                raceData.btn.onDown = delegate (GameObject a, UnityEngine.EventSystems.PointerEventData b)
                {
                    SelectDown(raceData.typeId, raceData.tran);
                };
                raceData.btn.onUp = delegate (GameObject a, UnityEngine.EventSystems.PointerEventData b)
                {
                    // A short press leaves the card enlarged as the current selection; after a
                    // long press, SelectUp clears the selection instead.
                    if (!longClick)
                    {
                        this.RaceSelectDisplay(true);
                    }
                    SelectUp(raceData.image.transform);
                };
                raceData.btn.onDrag = delegate (GameObject a, UnityEngine.EventSystems.PointerEventData b)
                {
                    SelectDrag(raceData.monsterTran);
                };

                raceData.image = raceData.tran.Find("Card/Image").GetComponent<Image>();
                raceData.mask = raceData.tran.Find("Card/Mask").gameObject;
                raceData.image.sprite = Singleton<BundleManager>.Instance.LoadAsset<Sprite>("sprite/monster", rootView.raceConfig.GetConfigData(raceData.typeId).Avatar1);
                raceData.cost = raceData.tran.Find("Card/CostImage/Value").GetComponent<Text>();
                raceData.cost.text = Singleton<GameData>.Instance.SelfSession.CurRaceCostDic[raceData.typeId].ToString();
                raceData.name = raceData.tran.Find("Card/Name/Text").GetComponent<Text>();
                raceData.name.text = rootView.raceConfig.GetConfigData(raceData.typeId).Name;
                raceData.monsterTran = raceData.tran.Find("Card/Monsters");

                // Kept hidden until RaceTween places the card at its starting offset and activates
                // it.
                raceData.tran.gameObject.SetActive(false);
                raceDataList.Add(raceData);
                cc++;
                // Cards are staggered by position index: birth delay 0.2 and interval 0.1 give
                // delays 0.2, 0.3 and 0.4 for indexes 0 to 2. CardPosIndex is not reset here, so
                // positions continue from rootView's current value.
                RaceTween(raceData,rootView.CardBirthDelay+ rootView.CardPosIndex * rootView.CardBirthIntervel,rootView.CardTransTime,rootView.CardPosIndex);
                rootView.CardPosIndex++;
            }

            // The float loop's delay uses the already-advanced index. For three cards from index 0
            // with transit time 0.3, the delay is 0.2 + 0.3 + 0.3 + 0.1 = 0.9 s, while the last
            // card lands at 0.2 + 0.2 + 0.3 = 0.7 s.
            rootView.StartCoroutine(FloatEvent(rootView.CardBirthDelay+ rootView.CardBirthIntervel* rootView.CardPosIndex+ rootView.CardTransTime + 0.1f));
        }

        private void RaceTween(PanelRaceData raceData,float delay, float transTime,int posIndex)
        {
            Vector3 pos = raceData.tran.localPosition;
            // Cards are spaced by card width plus gap; a start of -300, width 100 and gap 20 put
            // index 2 at x = -60.
            float newX = rootView.RaceInitPos + (rootView.CardWidth + rootView.CardIntervel) * posIndex;
            pos = new Vector3(newX, originalY, pos.z);
            // The card starts hidePos away from its resting height and tweens to it after the
            // delay.
            raceData.tran.localPosition = pos + Vector3.up * hidePos;
            raceData.tran.gameObject.SetActive(true);
            raceData.tran.DOLocalMove(pos, transTime).SetDelay(delay);
        }

        public void SelectDown(int id, Transform tran)
        {
            // Marks the pointer as busy on UI and returns any previously selected card to normal
            // scale before curRaceId switches.
            rootView.isUIClicking = true;
            if (rootView.curRaceId > 0)
            {
                RaceSelectDisplay(false);
            }
            rootView.curRaceId = id;
            Singleton<BattleSignal>.Instance.RaceClickDownSignal.Dispatch(id);
            // SelectUp stops this coroutine, so a release before clickTime never shows the
            // monsters.
            ClickCoroutine = rootView.StartCoroutine(LongClick());
            // Choosing a race deselects any magic.
            rootView.magicView.MagicSelectDisplay(false);
            rootView.curMagicId = 0;
        }

        public void SelectUp(Transform tran)
        {
            // A release after a drag is reported as the end of that drag.
            if (rootView.selectRaceDraging)
            {
                Singleton<BattleSignal>.Instance.RaceClickUpSignal.Dispatch();
            }

            if (longClick)
            {
                RaceLongClickUpSignal.Dispatch();
                rootView.curRaceId = 0;
            }
            // Hides the monsters if a long press showed them. ShowMonsterTime sets longClick
            // before its first yield, so longClick is already false when this returns.
            MissMonster();
            
            rootView.selectRaceDraging = false;
            rootView.isUIClicking = false;
            if(ClickCoroutine!=null)
                rootView.StopCoroutine(ClickCoroutine);
        }

        public void SelectDrag(Transform tran)
        {
            // Dragging hides the card's monster list and any long-press display, and this flag
            // makes a running LongClick exit at its next check.
            rootView.selectRaceDraging = true;
            if (tran.gameObject.activeSelf)
            {
                tran.gameObject.SetActive(false);
            }
            Singleton<BattleSignal>.Instance.RaceDragSignal.Dispatch();
            MissMonster();
        }

        public void UpdateEnergy(long id, int value)
        {
            if (Singleton<GameData>.Instance.SelfSession.Id != id)
                return;
        }

        public void UpdateRaceCostEvent(long id, int raceId)
        {
            // Only the local player's cost changes update the cards. The new value is read from
            // SelfSession.CurRaceCostDic rather than passed in.
            if (Singleton<GameData>.Instance.SelfSession.Id != id)
                return;
            for (int i = 0; i < raceDataList.Count; i++)
            {
                if (raceDataList[i].typeId == raceId)
                {
                    raceDataList[i].cost.text = Singleton<GameData>.Instance.SelfSession.CurRaceCostDic[raceId].ToString();
                }
            }
        }

        IEnumerator LongClick()
        {
            runTime = Time.time + clickTime;
            while (runTime > Time.time)
            {
                yield return null;
                // Checked after each frame, so a drag that starts during the wait cancels the
                // display.
                if (rootView.selectRaceDraging)
                    yield break;
            }

            DisplayMonster();
        }

        private void DisplayMonster()
        {
            // Looks up the card for the currently selected race.
            selectRace = raceDataList.Find(a => a.typeId == rootView.curRaceId);
            rootView.StartCoroutine(ShowMonsterTime(selectRace, true));
        }

        private void MissMonster()
        {
            if (selectRace == null)
                return;

            rootView.StartCoroutine(ShowMonsterTime(selectRace, false));
            selectRace = null;
        }

        public IEnumerator ShowTime(bool isShow, float delay = 0)
        {
            // tempUP records whether the cards are up. It starts true, so a show request while the
            // cards are already up does nothing.
            if (tempUP == true && isShow == true)
            {
                yield break;
            }

            tempUP = isShow;

            for (int i = 0; i < raceDataList.Count; i++)
            {
                // Copying the index gives each OnComplete closure its own card rather than the
                // final loop value.
                int id = i;
                if (isShow)
                {
                    raceDataList[id].moveTweener.Kill();
                    Vector3 localPos = raceDataList[id].tran.localPosition;
                    localPos.y = originalY + hidePos;
                    raceDataList[id].tran.localPosition = localPos;
                    // Bobbing is suspended until the slide-in completes, so FloatEvent does not
                    // fight the move tween.
                    raceDataList[id].tweenerable = false;
                    raceDataList[id].moveTweener = raceDataList[id].tran.DOLocalMoveY(originalY, rootView.changYTime).SetDelay(delay).OnComplete(delegate () 
                    {
                        raceDataList[id].tweenerable = isShow;
                    });
                    raceDataList[id].tran.gameObject.SetActive(true);
                    // Waiting rootView.waitTime between cards staggers their entry; hiding has no
                    // wait and removes every card in one pass.
                    yield return rootView.waitTime;
                }
                else
                {
                    raceDataList[id].tweenerable = isShow;
                    raceDataList[id].moveTweener.Kill();
                    raceDataList[id].tran.gameObject.SetActive(false);
                }
            }
        }

        public IEnumerator ShowMonsterTime(PanelRaceData race, bool isShow)
        {
            // Set before the first yield, so the change takes effect as soon as the coroutine is
            // started.
            longClick = isShow;

            yield return null;
            if (isShow)
            {
                race.tweenerList.Clear();
                race.tweenerable = false;
                mask.gameObject.SetActive(true);
                mask.color = Color.clear;
                // The mask moves to the end of the sibling order and the card moves after it, so
                // the card draws above the mask.
                mask.transform.SetAsLastSibling();
                race.tran.SetAsLastSibling();

                // The three tweens are stored so a later hide can kill them; the card grows to 1.2
                // scale and rises by selectPosY.
                Tweener tweener1 = mask.DOColor(Color.white, rootView.changYTime);
                race.tweenerList.Add(tweener1);
                Tweener tweener2 = race.tran.DOScale(Vector3.one * 1.2f, rootView.changYTime);
                race.tweenerList.Add(tweener2);
                Tweener tweener3 = race.tran.DOLocalMoveY(originalY + selectPosY, rootView.changYTime);
                race.tweenerList.Add(tweener3);

                race.monsterTran.gameObject.SetActive(true);
            }
            else
            {
                // Bobbing resumes immediately, while the scale and height tweens below return the
                // card to scale 1 and originalY.
                race.tweenerable = true;
                for (int i = 0; i < race.tweenerList.Count; i++)
                {
                    race.tweenerList[i].Kill();
                }
                mask.DOColor(Color.clear, rootView.changYTime).OnComplete(delegate ()
                {
                    mask.gameObject.SetActive(false);
                });
                race.tran.DOScale(Vector3.one, rootView.changYTime);
                race.tran.DOLocalMoveY(originalY, rootView.changYTime);
                race.monsterTran.gameObject.SetActive(false);
            }
        }

        public void CreatPreviewEvent(bool display)
        {
            // Acts on the card for curRaceId: true shows its overlay mask; false hides the mask,
            // restores the card's scale and clears the selection.
            PanelRaceData previewRace = raceDataList.Find(a => a.typeId == rootView.curRaceId);
            if (display == true)
            {
                previewRace.mask.SetActive(true);
            }
            else
            {
                previewRace.mask.SetActive(false);
                RaceSelectDisplay(false);
                rootView.curRaceId = 0;
            }
        }
        
        IEnumerator FloatEvent(float delay)
        {
            yield return new WaitForSeconds(delay);
            for (int i = 0; i < raceDataList.Count; i++)
            {
                int id = i;
                raceDataList[id].tweenerValue = originalY;
                raceDataList[id].tweenerable = true;
                // Each card's value loops between originalY and originalY + 10, taking 2 s each
                // way. Starts are offset by id × tweenerTime, so the cards bob out of phase.
                raceDataList[id].floatTweener = DOTween.To(() => raceDataList[id].tweenerValue, x => raceDataList[id].tweenerValue = x, originalY + 10, 2).SetDelay(id * rootView.tweenerTime).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
            }

            // Runs for as long as rootView keeps the coroutine alive. Each frame it copies the
            // tweened value into y, but only for cards whose tweenerable is set.
            while (true)
            {
                for (int i = 0; i < raceDataList.Count; i++)
                {
                    int id = i;
                    if (raceDataList[id].tweenerable)
                    {
                        raceDataList[id].tran.localPosition = new Vector3(raceDataList[id].tran.localPosition.x, raceDataList[id].tweenerValue, raceDataList[id].tran.localPosition.z);
                    }
                }
                yield return null;
            }
        }

        public void RaceSelectDisplay(bool isShow)
        {
            if (isShow)
            {
                PanelRaceData temp = raceDataList.Find(a => a.typeId == rootView.curRaceId);
                temp.tran.DOScale(Vector3.one * 1.1f, rootView.changYTime);
            }
            else
            {
                // A curRaceId of 0 means there is no selection, so there is nothing to shrink.
                if (rootView.curRaceId == 0)
                {
                    return;
                }
                PanelRaceData temp = raceDataList.Find(a => a.typeId == rootView.curRaceId);
                temp.tran.DOScale(Vector3.one, rootView.changYTime);
            }
        }

        public void CreatBuildeEvent(int raceId)
        {
            // Hides the race's generator render; DeathMonsterEvent shows it again when a
            // BuilderForce monster of that race dies.
            GeneratorMonsterComponent build = Singleton<BattleData>.Instance.RaceDic[raceId].GetElement<GeneratorMonsterComponent>();
            if (build != null)
            {
                build.CurrentRender.enabled = false;
            }
        }

        public void DeathMonsterEvent(int raceId, int monsterId)
        {
            // Monster ids missing from MonsterDic are ignored.
            if (Singleton<BattleData>.Instance.MonsterDic.ContainsKey(monsterId))
            {
                if (Singleton<BattleData>.Instance.MonsterDic[monsterId].SessionData.ConfigData.BattleTypeEnum == MonsterBattleType.BuilderForce)
                {
                    GeneratorMonsterComponent build = Singleton<BattleData>.Instance.RaceDic[raceId].GetElement<GeneratorMonsterComponent>();
                    if (build != null)
                    {
                        build.CurrentRender.enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// True while the cards are shown; ShowTime reads and updates it.
        /// </summary>
        public bool tempUP = true;
    }
}
