/*
 * Runs the battle view's round countdown, round label, reward popups, camera pull-back and neutral
 * resource point tips. InitExpressionData must run first: it caches the timer and round texts,
 * makes sure a "GetWealth" pool exists and loads the tip prefab whose up and down halves become
 * two CenterAssetTipData records. Reward events turn a monster's world position into a screen
 * position and call GetEnergy, which takes a pooled popup, animates it toward the energy or mana
 * counter, returns it to the pool and dispatches PanelAddWealthSignal. Mercenary rewards are first
 * summed per monster id in killerDic and released one frame later by a coroutine on the root view.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using ConfigData;
using BelriLix;
using strange.extensions.signal.impl;

namespace CellWar
{
    public class ExpressionBattleView
    {
        /// <summary>
        /// Supplies the time and round transforms, the parent for popups and the MonoBehaviour that
        /// runs coroutines.
        /// </summary>
        public BattleView rootView;
        Transform cutDownTran;
        Text cutDownText;
        Transform roundTran;
        Text roundText;

        int minTime;
        float countDownTime;
        /// <summary>
        /// Dispatched by UpdateRoundEvent once the current round number goes past the king stage
        /// round.
        /// </summary>
        public Signal TimeOutSignal = new Signal();

        float minToSecond = 60;
        float baseTime = 1f / 60f;

        Transform centerAssetTran;
        CenterAssetTipData centerAssetUpTip;
        CenterAssetTipData centerAssetDownTip;

        GameObject kingwarAniObj;
        Animator kingwarAni;

        /// <summary>
        /// Seconds for the flip and the jump; each half (up, then down) takes 0.2 s.
        /// </summary>
        float getShowTime = 0.4f;
        float getFlyTime = 1f;
        /// <summary>
        /// Pixels the popup rises above its start before dropping back.
        /// </summary>
        float junpHigh = 20;
        /// <summary>
        /// Local positions the energy and mana popups fly to at the end of their animation.
        /// </summary>
        Vector2 energyTargetPos = new Vector2(550, 315);
        Vector2 manaTargetPos = new Vector2(377, 315);

        /// <summary>
        /// Keyed by monster id; holds rewards gathered in the current frame until
        /// GetEnergyCoroutine shows them as one popup and removes the entry.
        /// </summary>
        Dictionary<int, GetEnergyData> killerDic = new Dictionary<int, GetEnergyData>();

        int targetTime;

        Vector3 camraTarPos;

        /// <summary>
        /// Durations for the resource point tip: 0.5 s for the settle, hold and fade-in, with the
        /// fade-out using three times that.
        /// </summary>
        float time = 0.5f;
        float scaleTime = 0.15f;
        /// <summary>
        /// Start offset of a tip from its original position, and how far it drifts past that
        /// position while fading out.
        /// </summary>
        float dicY = 10;
        float overY = 10;
        Color halfTran =new Color(1,1,1,0.5f);


        #region 倒计时及轮次

        public void InitExpressionData()
        {
            cutDownTran = rootView.timeTran;
            cutDownText = cutDownTran.Find("Text").GetComponent<Text>();
            roundTran = rootView.roundTran;
            roundText = roundTran.Find("Text").GetComponent<Text>();

            // The pool is created only once and holds 10 popups; later calls reuse it.
            if (!PoolManager.Has("GetWealth"))
            {
                PoolManager.CreatePool("prefab/battle", "GetWealth", 10);
            }
            centerAssetTran = Singleton<LoadBundlePrefabTool>.Instance.LoadPrefabGameObject("prefab/battle", "CenterAssetTip", UISystem.MonsterHighPriorityUIRoot).transform;
            centerAssetUpTip = InitCenterAssetTip(centerAssetTran.Find("UpPoint"));
            centerAssetDownTip = InitCenterAssetTip(centerAssetTran.Find("DownPoint"));
        }

        /// <summary>
        /// Collects the child references of one tip half and records its starting local position,
        /// which every later animation returns to or offsets from.
        /// </summary>
        CenterAssetTipData InitCenterAssetTip(Transform tarTran)
        {
            CenterAssetTipData data = new CenterAssetTipData();
            data.tran = tarTran;
            data.originalVct = tarTran.localPosition;
            data.getTran = tarTran.Find("GetPoint");
            data.getText = tarTran.Find("GetPoint/Text").GetComponent<Text>();
            data.getText.text = "资源点占领成功";
            data.loseTran = tarTran.Find("LosePoint");
            data.loseText = tarTran.Find("LosePoint/Text").GetComponent<Text>();
            data.loseText.text = "资源点被敌方占领";
            // Inactive children are included so the lose panel's graphics are faded along with the
            // active get panel.
            data.imageList = new List<Image>(tarTran.GetComponentsInChildren<Image>(true));
            data.textList = new List<Text>(tarTran.GetComponentsInChildren<Text>(true));

            return data;
        }

        public void UpdateRoundTimeEvent(float frameTime)
        {
            // Remaining seconds = this round's configured time minus whole elapsed seconds; e.g.
            // 30 and 12.7 give 30 - 12 = 18. CurGameRounds is 1-based, hence the - 1.
            targetTime = Singleton<GameData>.Instance.GameRoundTimeList[BattleData.Instance.CurGameRounds - 1] - (int)frameTime;

            // Outside the king stage round a zero is not drawn, so the label keeps its previous
            // value while the round switches.
            if (BattleData.Instance.CurGameRounds != BattleData.Instance.KingStageRound)
            {
                if (targetTime == 0)
                    return;
            }

            // Single digits are padded, e.g. 5 shows as "05".
            cutDownText.text = (targetTime).ToString().PadLeft(2, '0');
        }

        public void UpdateRoundEvent()
        {
            // Past the king stage the round is over: the timeout signal fires and the round label
            // is left unchanged.
            if (BattleData.Instance.CurGameRounds > BattleData.Instance.KingStageRound)
            {
                TimeOutSignal.Dispatch();
                return;
            }

            roundText.text = "第" + BattleData.Instance.CurGameRounds + "轮生产：";

            // On the king stage round the king war animation is taken from its one-item pool,
            // played at double speed and handed to FxSystem with a lifetime of KingWarAniFrame
            // lock-step frames times the frame length.
            if (BattleData.Instance.CurGameRounds == BattleData.Instance.KingStageRound)
            {
                if (!PoolManager.Has("UI_shoulingchuzhan"))
                {
                    PoolManager.CreatePool("prefab/battle", "UI_shoulingchuzhan", 1);
                }
                kingwarAniObj = PoolManager.TakeOut("UI_shoulingchuzhan", Singleton<ContextManager>.Instance.MiddleUICanvas);

                kingwarAni = kingwarAniObj.GetComponentInChildren<Animator>();
                kingwarAni.speed = 2;

                FxSystem.AddAutoDestroyComponentByPool(kingwarAniObj, BattleData.Instance.KingWarAniFrame * LockStepManager.Instance.FrameLength);
            }
        }

        #endregion

        #region 各种效果

        public void TipEvent(string str)
        {
            UICommonTool.TipEvent(str, rootView.transform);
        }

        /// <summary>
        /// Summed per monster so several rewards from the same monster in one frame appear as one
        /// popup, e.g. 3 and then 5 give a single "+ 8".
        /// </summary>
        public void MercenaryGetWealthEvent(MonsterSession monster, int value)
        {
            int monsterId = monster.SessionData.Id;

            // Monsters no longer in the battle dictionary, or on the other host/guest side, get no
            // popup.
            if (!BattleData.Instance.MonsterDic.ContainsKey(monsterId))
            {
                return;
            }
            if (BattleData.Instance.MonsterDic[monsterId].SessionData.TheHostGuestType != GameData.Instance.SelfSession.TheHostGuestType)
            {
                return;
            }

            if (killerDic.ContainsKey(monsterId))
            {
                killerDic[monsterId].value += value;
            }
            else
            {
                GetEnergyData data = new GetEnergyData();
                data.value = value;
                // The popup starts above the monster by its BloodHight, using the position at the
                // first reward of the frame.
                Vector2 vtr = UICommonTool.WorldToScreenPoint(monster.SessionData.Position, Camera.main) + new Vector2(0, monster.SessionData.BloodHight);
                data.vtr = vtr;
                // The coroutine waits one frame, which lets further rewards from the same monster
                // in this frame add to data.value before it is shown.
                data.coroutine = rootView.StartCoroutine(GetEnergyCoroutine(monsterId));

                killerDic.Add(monsterId, data);
            }
        }

        public void KillGetWealthEvent(MonsterSession monster, int value)
        {
            if (value <= 0)
            {
                return;
            }
            // Killing a monster of the player's own camp shows no reward.
            if (monster.SessionData.Camp == GameData.Instance.SelfSession.Camp)
            {
                return;//不是自己阵营击杀的不弹出奖励
            }
            Vector2 vtr = UICommonTool.WorldToScreenPoint(monster.SessionData.Position, Camera.main) + new Vector2(0, monster.SessionData.BloodHight);

            GetEnergy(vtr, CurrencyType.Energy, value);
        }

        /// <summary>
        /// Unlike KillGetWealthEvent, this shows a reward only when the monster is in the player's
        /// own camp, and it can carry either currency.
        /// </summary>
        public void CenterAssetGetWealthEvent(MonsterSession monster, CurrencyType type, int value)
        {
            if (monster.SessionData.Camp != GameData.Instance.SelfSession.Camp)
            {
                return;//不是自己得到的不弹出奖励
            }
            Vector2 vtr = UICommonTool.WorldToScreenPoint(monster.SessionData.Position, Camera.main) + new Vector2(0, monster.SessionData.BloodHight);

            GetEnergy(vtr, type, value);
        }

        /// <summary>
        /// Reads and removes the entry after one frame, so a reward arriving later starts a new
        /// entry and a new popup.
        /// </summary>
        IEnumerator GetEnergyCoroutine(int id)
        {
            yield return null;

            GetEnergy(killerDic[id].vtr, CurrencyType.Energy, killerDic[id].value);

            killerDic.Remove(id);
        }

        /// <summary>
        /// Timeline: the icon turns 180 degrees on its Y axis and back over 0.4 s while the popup
        /// jumps up 20 and lands; 0.2 s after landing it flies to the counter over 1 s, while the
        /// icon and text fade out over 0.5 s.
        /// </summary>
        void GetEnergy(Vector2 vtr, CurrencyType type, int value)
        {
            GameObject getWealth = PoolManager.TakeOut("GetWealth", rootView.transform, Vector3.one, Quaternion.identity);
            getWealth.SetActive(true);
            getWealth.transform.localPosition = vtr;

            Image energyImage = getWealth.transform.Find("EnergyImage").GetComponent<Image>();
            Image manaImage = getWealth.transform.Find("ManaImage").GetComponent<Image>();
            Text valueText = getWealth.transform.Find("Value").GetComponent<Text>();

            energyImage.gameObject.SetActive(type == CurrencyType.Energy);
            manaImage.gameObject.SetActive(type == CurrencyType.Mana);

            Image image = type == CurrencyType.Energy ? energyImage : manaImage;
            //动画开始，恢复初始状态
            image.transform.localEulerAngles = Vector3.zero;
            image.color = Color.white;
            image.transform.DOLocalRotate(new Vector3(0, 180, 0), getShowTime * 0.5f).OnComplete(() =>
            {
                image.transform.DOLocalRotate(Vector3.zero, getShowTime * 0.5f);
            });

            // Positive values get a plus sign, e.g. 7 shows as "+ 7".
            valueText.text = (value > 0 ? "+ " : "- ") + value.ToString();
            valueText.color = Color.white;

            float posY = vtr.y;
            getWealth.transform.DOLocalMoveY(posY + junpHigh, getShowTime * 0.5f).OnComplete(() =>
            {
                getWealth.transform.DOLocalMoveY(posY, getShowTime * 0.5f).OnComplete(() =>
                {
                    Vector2 tartetPos = type == CurrencyType.Energy ? energyTargetPos : manaTargetPos;
                    Tweener moveTween = getWealth.transform.DOLocalMove(tartetPos, getFlyTime).SetDelay(getShowTime * 0.5f);
                    image.DOColor(Color.clear, getFlyTime * 0.5f).SetDelay(getShowTime * 0.5f);
                    // The text fade ends 0.7 s after landing, before the 1 s flight is done, so
                    // the flight is killed there; the popup is returned to the pool and the panel
                    // is told which currency was gained.
                    valueText.DOColor(Color.clear, getFlyTime * 0.5f).SetDelay(getShowTime * 0.5f).OnComplete(() =>
                    {
                        moveTween.Kill(false);
                        PoolManager.TakeIn(getWealth);
                        Singleton<BattleSignal>.Instance.PanelAddWealthSignal.Dispatch(type);
                    });
                });
            });
        }

        #endregion

        #region 修罗大战

        public void KingWarEnterEvent()
        {
            Camera mainCamera = Camera.main;
            // Target is 15 units behind the camera along its forward direction, reached over 1
            // second.
            camraTarPos = mainCamera.transform.position - mainCamera.transform.forward * 15f;
            mainCamera.transform.DOMove(camraTarPos, 1);
        }

        #endregion

        #region 中立资源点View

        /// <summary>
        /// Host with plusX false, or Guest with plusX true, counts as the player's own side and
        /// uses the upper tip; every other combination uses the lower tip. hgType decides between
        /// the captured and the lost message.
        /// </summary>
        public void CenterAssetPointTip(HostGuestType hgType, bool plusX)
        {
            bool sameSide = (GameData.Instance.SelfSession.TheHostGuestType == HostGuestType.Host && !plusX ||
                GameData.Instance.SelfSession.TheHostGuestType == HostGuestType.Guest && plusX);

            bool mySide = hgType == GameData.Instance.SelfSession.TheHostGuestType;

            CenterAssetChangeTween(sameSide ? centerAssetUpTip : centerAssetDownTip, sameSide, mySide);
        }

        /// <summary>
        /// The up tip starts 10 above its original position and the down tip 10 below; both settle
        /// back over 0.5 s while scaling from zero with an overshoot (1.1, 0.9, then 1), then hold
        /// for 0.5 s and fade out over 1.5 s while drifting 10 past the original position, then
        /// both panels are hidden.
        /// </summary>
        void CenterAssetChangeTween(CenterAssetTipData tipData, bool isUp, bool mySide)
        {
            tipData.getTran.gameObject.SetActive(mySide);
            tipData.loseTran.gameObject.SetActive(!mySide);


            // A new tip on the same half restarts the animation, so every running tween of the
            // last one is stopped first.
            KillTipTweener(tipData);
            tipData.tran.localPosition = isUp ? tipData.originalVct + new Vector3(0, dicY, 0) : tipData.originalVct - new Vector3(0, dicY, 0);
            float targetY = isUp ? tipData.originalVct.y - overY : tipData.originalVct.y + overY;

            tipData.tran.localScale = Vector3.zero;

            // Each step writes its tween back into scaleTweener, so KillTipTweener always holds
            // the step that is running; killing it without completing skips its OnComplete and
            // ends the chain.
            tipData.scaleTweener = tipData.tran.DOScale(Vector3.one * 1.1f, scaleTime).OnComplete(() =>
            {
                tipData.scaleTweener = tipData.tran.DOScale(Vector3.one * 0.9f, scaleTime * 2f).OnComplete(() =>
                {
                    tipData.scaleTweener = tipData.tran.DOScale(Vector3.one, scaleTime).OnComplete(() =>
                    {
                        // Scaling from one to one acts as a 0.5 s timer before the fade-out
                        // begins.
                        tipData.scaleTweener = tipData.tran.DOScale(Vector3.one, time).OnComplete(() =>
                        {
                            tipData.imageTweenerList = UICommonTool.ImageListTween(tipData.imageList, time * 3f, halfTran, Color.clear);
                            tipData.textTweenerList = UICommonTool.TextListTween(tipData.textList, time * 3f, halfTran, Color.clear);
                            tipData.scaleTweener = tipData.tran.DOLocalMoveY(targetY, time * 3f).OnComplete(() =>
                            {
                                tipData.getTran.gameObject.SetActive(false);
                                tipData.loseTran.gameObject.SetActive(false);
                                tipData.scaleTweener.Kill(false);
                            });
                        });
                    });
                });
            });
            // Runs at the same time as the scale chain, bringing the tip back from its offset
            // start to its original height.
            tipData.moveTweener = tipData.tran.DOLocalMoveY(tipData.originalVct.y, time).OnComplete(() =>
            {
                tipData.moveTweener.Kill(false);
            });

            // The lists are handed to UICommonTool with halfTran and white over 0.5 s; the
            // returned tweeners are kept so a restart can stop them.
            tipData.imageTweenerList = UICommonTool.ImageListTween(tipData.imageList, time, halfTran, Color.white);
            tipData.textTweenerList = UICommonTool.TextListTween(tipData.textList, time, halfTran, Color.white);

        }

        /// <summary>
        /// Null checks cover a tip that has never played, whose tweener fields and lists are still
        /// unset.
        /// </summary>
        void KillTipTweener(CenterAssetTipData tipData)
        {
            if (tipData.scaleTweener != null)
            {
                tipData.scaleTweener.Kill(false);
            }
            if (tipData.moveTweener != null)
            {
                tipData.moveTweener.Kill(false);
            }
            if (tipData.imageTweenerList != null)
            {
                for (int i = 0; i < tipData.imageTweenerList.Count; i++)
                {
                    if (tipData.imageTweenerList[i] != null)
                    {
                        tipData.imageTweenerList[i].Kill(false);
                    }
                }
            }
            if (tipData.textTweenerList != null)
            {
                for (int i = 0; i < tipData.textTweenerList.Count; i++)
                {
                    if (tipData.textTweenerList[i] != null)
                    {
                        tipData.textTweenerList[i].Kill(false);
                    }
                }
            }
        }

        #endregion

    }

    /// <summary>
    /// One pending mercenary reward: the summed value, the screen position of the popup and the
    /// coroutine that will show it.
    /// </summary>
    public class GetEnergyData
    {
        public int value;
        public Vector2 vtr;
        public Coroutine coroutine;
    }

    /// <summary>
    /// References and running tweens for one half of the resource point tip, reused each time that
    /// half plays.
    /// </summary>
    public class CenterAssetTipData
    {
        public Transform tran;
        public Vector3 originalVct;
        public Transform getTran;
        public Text getText;
        public Transform loseTran;
        public Text loseText;
        public List<Image> imageList;
        public List<Text> textList;
        public Tweener scaleTweener;
        public Tweener moveTweener;
        public List<Tweener> imageTweenerList;
        public List<Tweener> textTweenerList;
    }

}
