/*
 * Drives six fixed monster card slots under the "Monsters" child of rootView.
 * DisplayCurMonsterInfo fills them from the selected race's current monster list: it locks cards
 * whose unlock round has not come, wires clicks on unlocked cards to the race's generator, and
 * hides unused slots. CountLimit writes per-monster count text from the local player's limit data.
 * ShowUICDEvent fills one card's progress image, based on rootView.selectRaceCountId and
 * selectProgressMonsterId. ShowTime slides slots in or hides them and sets showCD. FloatEvent bobs
 * cards whose tweenerable flag is set, which happens only after a show slide completes.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using strange.extensions.signal.impl;
using UnityEngine.UI;
using ConfigData;
using MonoEngine;
using DG.Tweening;
using BelriLix;

namespace CellWar
{
    public class MonsterBattleView
    {
        public BattleView rootView;
        public Transform monsterRoot;

        /// <summary>
        /// Set by ShowTime; while false, ShowUICDEvent does not switch which card receives the
        /// progress fill.
        /// </summary>
        bool showCD;

        /// <summary>
        /// Six entries in slot order Monster_1 to Monster_6; slot i shows entry i of the race's
        /// CurMonsterList.
        /// </summary>
        List<PanelMonsterData> monsterDataList = new List<PanelMonsterData>();
        private float monsterOriginalY = -330;
        private float hidePos = -210;
        string CDName = "_CD";

        /// <summary>
        /// The card currently receiving CD fill; ShowTime clears it when hiding.
        /// </summary>
        PanelMonsterData selectProgressMonsterPanel;

        #region Data initialization


        public void InitMonsterData()
        {
            // Expects children named Monster_1 to Monster_6 with the sub-paths used below.
            monsterRoot = rootView.transform.Find("Monsters");
            for (int i = 1; i <= 6; i++)
            {
                PanelMonsterData monsterData = new PanelMonsterData();
                monsterData.tran = monsterRoot.Find("Monster_" + i);
                monsterData.progress = monsterData.tran.Find("Card/Progress");
                monsterData.progressImage = monsterData.progress.GetComponent<Image>();
                monsterData.btn = EventTriggerListener.Get(monsterData.tran);
                rootView.SetUIBtnIdentify(monsterData.btn);
                monsterData.image = monsterData.tran.Find("Card/Monster").GetComponent<Image>();
                monsterData.countLimitTran = monsterData.tran.Find("Card/Limit");
                monsterData.countLimit = monsterData.tran.Find("Card/Limit").GetComponent<Text>();
                monsterData.countLimitBackGround = monsterData.tran.Find("Card/LimitBackGround");
                monsterData.popTran = monsterData.tran.Find("Card/Pop");
                monsterData.popCost = monsterData.tran.Find("Card/Pop").GetComponent<Text>();
                monsterData.nameText = monsterData.tran.Find("Card/Name/Text").GetComponent<Text>();
                monsterData.mask = monsterData.tran.Find("Card/CardMask");
                monsterData.lockTip = monsterData.mask.Find("Lock");
                monsterData.limitText = monsterData.lockTip.Find("Text").GetComponent<Text>();
                monsterData.mask.gameObject.SetActive(false);
                monsterData.rotateTran = monsterData.tran.Find("Card/Rotate");
                monsterDataList.Add(monsterData);
            }
            // Floating starts with every tweenerable false, so no card bobs until a ShowTime slide
            // completes.
            rootView.StartCoroutine(FloatEvent());
        }

        public void DisplayCurMonsterInfo(int raceCountId, int raceId, RaceSession race)
        {
            // Returns early, changing nothing, when the race has no generator component.
            GeneratorMonsterComponent monsterComponent = Singleton<BattleData>.Instance.RaceDic[raceCountId].GetElement<GeneratorMonsterComponent>();
            if (monsterComponent == null)
            {
                return;
            }
            for (int i = 0; i < race.SessionData.CurMonsterList.Count; i++)
            {
                int dataId = i;
                monsterDataList[dataId].typeId = race.SessionData.CurMonsterList[dataId];
                MonsterConfigData monsterConfig = rootView.monsterConfig.GetConfigData(race.SessionData.CurMonsterList[dataId]);
                monsterDataList[dataId].image.sprite = Singleton<BundleManager>.Instance.LoadAsset<Sprite>("sprite/monster", monsterConfig.Avatar1);

                // A card unlocks when the current round reaches its UnlockLevel, e.g. with
                // UnlockLevel 3 it is locked in round 2 and open from round 3.
                if (Singleton<BattleData>.Instance.CurGameRounds >= monsterConfig.UnlockLevel)
                {
                    ClearMaskTip(monsterDataList[dataId]);
                    CountLimit(monsterDataList[dataId].typeId);
                    // The click captures this slot's index, the generator and the race. It is
                    // ignored while RaceSystem.IsGenerateBuilder holds; otherwise it selects the
                    // slot's monster and shows its icon.
                    monsterDataList[dataId].btn.onClick = (a, b) =>
                    {
                        if (RaceSystem.IsGenerateBuilder(raceCountId))
                        {
                            return;
                        }
                        monsterComponent.CurSelectMonsterId = monsterDataList[dataId].typeId;
                        race.ShowSelectmonster(monsterConfig.AvatarIcon);
                    };
                    
                    monsterDataList[dataId].countLimitTran.gameObject.SetActive(true);
                    monsterDataList[dataId].popTran.gameObject.SetActive(true);
                    // A population of 0 shows no text.
                    monsterDataList[dataId].popCost.text = monsterConfig.Population == 0 ? string.Empty : monsterConfig.Population.ToString();
                    monsterDataList[dataId].nameText.text = monsterConfig.Name;                

                    monsterDataList[dataId].progress.gameObject.SetActive(true);
                    // The fill resets on every redisplay; ShowUICDEvent sets it afterwards.
                    monsterDataList[dataId].progressImage.fillAmount = 0;
                }
                else
                {
                    // Clearing the handler stops a locked slot from keeping a click set for
                    // another race.
                    monsterDataList[dataId].btn.onClick = null;
                    monsterDataList[dataId].countLimitTran.gameObject.SetActive(false);
                    monsterDataList[dataId].popTran.gameObject.SetActive(false);
                    monsterDataList[dataId].mask.gameObject.SetActive(true);
                    monsterDataList[dataId].lockTip.gameObject.SetActive(true);                   
                    // The lock tip text embeds the unlock round number.
                    monsterDataList[dataId].limitText.text = "第" + monsterConfig.UnlockLevel + "回合解锁";
                    monsterDataList[dataId].progress.gameObject.SetActive(false);
                }
            }

            // Slots past the race's monster count are hidden.
            for (int i = race.SessionData.CurMonsterList.Count; i < monsterDataList.Count; i++)
            {
                monsterDataList[i].tran.gameObject.SetActive(false);
            }
            // Example: counter 3, cd 10 and StartCdPercent 0.1 give 1 - 0.3 - 0.1 = 0.6. The fill
            // is shown only when the interval has not started and the value is below EndCdPercent.
            float progress = 1 - monsterComponent.IntervalCdCounter / monsterComponent.IntervalCd - RaceSystem.StartCdPercent;
            if (!monsterComponent.StarInterval && progress < RaceSystem.EndCdPercent)
            {
                ShowUICDEvent(raceCountId, monsterComponent.CurMonsterId, progress);
            }
        }


        void CountLimit(int monsterId)
        {
            // Only the first slot with this monster id is updated.
            PanelMonsterData panelData = monsterDataList.Find(a => a.typeId == monsterId);
            if(panelData != null)
            {
                MonsterLimitCountData countData = Singleton<GameData>.Instance.SelfSession.CurLimitNum[monsterId];
                panelData.countLimitBackGround.gameObject.SetActive(false);
                // A totalCount of -1 shows no count text.
                if (countData.totalCount == -1)
                {
                    panelData.countLimit.text = string.Empty;
                }
                else
                {
                    string countText;
                    // Reaching the limit shows the count in red with the background, e.g. cur 3
                    // and total 3 give a red "3/3"; below the limit the text is "cur / total".
                    if(countData.curCount >= countData.totalCount)
                    {
                        countText = "<size=24><color=red>" + countData.curCount + "</color></size>" + "/" + countData.totalCount;
                        panelData.countLimitBackGround.gameObject.SetActive(true);
                    }
                    else
                    {
                        countText = "<size=24>" + countData.curCount + "</size> / " + countData.totalCount;
                    }
                    panelData.countLimit.text = countText;
                }
            }
        }

        public void CountLimit(long playerId, int monsterId)
        {
            // Ignores updates for any player other than the local session.
            if(playerId != BelriLix.Singleton<GameData>.Instance.SelfSession.Id)
            {
                return;
            }
            CountLimit(monsterId);

        }

        // the showing of the CD progress of the current monsters. 
        public void ShowUICDEvent(int raceId, int monsterId, float progress)
        {
            // Remaps into 0 to 1 with clamping, e.g. start 0.1, end 0.9 and 0.6 give 0.625.
            progress = Mathf.InverseLerp(RaceSystem.StartCdPercent, RaceSystem.EndCdPercent, progress);
            // Only the race selected in rootView drives the fill.
            if (rootView.selectRaceCountId == raceId)
            {
                if (showCD)
                {
                    // When the monster changes, all fills are reset and the last slot whose typeId
                    // matches becomes the target. Storing the id lets later calls skip this scan.
                    if (rootView.selectProgressMonsterId != monsterId)
                    {
                        rootView.selectProgressMonsterId = monsterId;
                        for (int i = 0; i < monsterDataList.Count; i++)
                        {
                            if (monsterDataList[i].typeId == monsterId)
                            {
                                selectProgressMonsterPanel = monsterDataList[i];
                            }

                            monsterDataList[i].progressImage.fillAmount = 0;
                        }
                    }
                }

                // Fills even while showCD is false, as long as a panel was picked earlier; after a
                // hide the panel is null and nothing fills.
                if (selectProgressMonsterPanel != null)
                {
                    selectProgressMonsterPanel.progressImage.fillAmount = progress;
                }
            }
        }
        #endregion


        void ClearMaskTip(PanelMonsterData monsterData)
        {
            monsterData.mask.gameObject.SetActive(false);
            monsterData.lockTip.gameObject.SetActive(false);
        }

        public void SetCardRot()
        {
            for (int i = 0; i < monsterDataList.Count; i++)
            {
                // Resets every slot's rotation to zero.
                monsterDataList[i].tran.localEulerAngles = Vector3.zero;
            }
        }

        public IEnumerator ShowTime(bool isShow, float initPos = 0, int monsterCount = 6)
        {
            // Showing slides the first monsterCount slots up one by one; hiding drops them all in
            // one frame.
            showCD = isShow;
            if (isShow)
            {

            }
            else
            {
                selectProgressMonsterPanel = null;
            }

            int cardIndex = 0;
            for (int i = 0; i < monsterCount; i++)
            {
                int id = i;
                if (isShow)
                {
                    // Kills any running slide so two tweens never move the same card.
                    monsterDataList[id].moveTweener.Kill();
                    Vector3 localPos = monsterDataList[id].tran.localPosition;
                    // x steps by card width plus interval, e.g. initPos 0, width 100 and interval
                    // 10 put the third card at 220.
                    float x = initPos + (rootView.CardWidth + rootView.CardIntervel) * (cardIndex);
                    localPos = new Vector3(x, monsterOriginalY + hidePos, localPos.z);
                    monsterDataList[id].tran.localPosition = localPos;
                    // Floating is switched on only when the slide completes; a later Kill skips
                    // OnComplete, so a card hidden mid-slide does not float.
                    monsterDataList[id].moveTweener = monsterDataList[id].tran.DOLocalMoveY(monsterOriginalY, rootView.changYTime, false).OnComplete(() =>
                      {
                          monsterDataList[id].tweenerable = isShow;
                      });

                    // Activates the slot even if DisplayCurMonsterInfo hid it, when its index is
                    // below monsterCount.
                    monsterDataList[id].tran.gameObject.SetActive(true);

                    cardIndex++;
                    yield return rootView.waitTime;
                }
                else
                {
                    // Stops floating before the slot is deactivated.
                    monsterDataList[id].tweenerable = isShow;
                    monsterDataList[id].moveTweener.Kill();
                    monsterDataList[id].tran.gameObject.SetActive(false);
                }
                    
            }

        }

        IEnumerator FloatEvent()
        {
            for (int i = 0;  i < monsterDataList.Count; i++)
            {
                int dataId = i;
                // Each card gets an endless linear yoyo tween of a float between monsterOriginalY
                // and monsterOriginalY + 10 over 2 s, offset by index times tweenerTime.
                monsterDataList[dataId].tweenerValue = monsterOriginalY;
                monsterDataList[dataId].tweenerable = false;
                monsterDataList[dataId].floatTweener = DOTween.To(() => monsterDataList[dataId].tweenerValue, x => monsterDataList[dataId].tweenerValue = x, monsterOriginalY + 10, 2)
               .SetDelay(dataId * rootView.tweenerTime)
               .SetLoops(-1, LoopType.Yoyo)
               .SetEase(Ease.Linear);
            }
           
            // Every frame copies the tweened value into the y of floating cards only, so hidden or
            // sliding cards are left alone.
            while (true)
            {
                for (int i = 0; i < monsterDataList.Count; i++)
                {
                    int dataId = i;
                    if (monsterDataList[dataId].tweenerable)
                    {
                        monsterDataList[dataId].tran.localPosition = new Vector3(monsterDataList[dataId].tran.localPosition.x, monsterDataList[dataId].tweenerValue, monsterDataList[dataId].tran.localPosition.z);
                    }
                }

                yield return null;
            }
        }
    }
}
