/*
 * Drives the battle HUD's cost panel for the local player: move time, population, psychic force
 * (mana) and energy counters. InitCostData must run first, because it looks up every Text and
 * Image under the root view's "Cost" child and writes the fixed max-limit labels, and every later
 * call writes through those references. The setters drop updates that belong to another session id
 * or camp, so callers can pass values for every player. DeficiencyEnergyTip and AddWealthExpEvent
 * only run DOTween animations on the same components, keeping each tween in a field so a repeat
 * call can kill the earlier one first.
 */
using DG.Tweening;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;
using ConfigData;
using BelriLix;

namespace CellWar
{
    public class CostBattleView
    {
        /// <summary>
        /// Must be assigned before InitCostData, which searches its transform for the "Cost" panel.
        /// </summary>
        public BattleView rootView;
        public Transform tran;
        Text moveTime;
        Text limitMoveTime;
        Text popValue;
        Text limitPopValue;
        Text manaValue;
        Text energyValue;
        Image energyVirtualImage;
        Image manaVirtualImage;

        /// <summary>
        /// Stored tweens let a new animation kill the previous one on the same component, so two
        /// tweens do not fight over its color or scale.
        /// </summary>
        Tweener changeEnergyTweener;
        Tweener changePsychicForceTweener;
        Tweener tweenerEnergyColor;
        Tweener tweenerEnergyScale;
        Tweener tweenerManaColor;
        Tweener tweenerManaScale;

        /// <summary>
        /// Warning color (200, 42, 69 out of 255, fully opaque) used for exhausted move time, a
        /// full population and the insufficient-resource flash.
        /// </summary>
        Color redColor =new Color(200f/ 255f, 42f/ 255f, 69f/ 255f, 1f);
        /// <summary>
        /// Length in seconds of each step of the four-step red/white flash, so one flash lasts 0.4
        /// s.
        /// </summary>
        float transTime = 0.1f;
        float virtualTime = 0.2f;
        /// <summary>
        /// Final scale of the expanding ghost image relative to its starting scale of one.
        /// </summary>
        float multiple = 1.75f;


        /// <summary>
        /// The max labels are written only here, so a later change to MaxMoveTime or TopPopulation
        /// is not reflected until this runs again.
        /// </summary>
        public void InitCostData()
        {
            tran = rootView.transform.Find("Cost");
            moveTime=tran.Find("MoveTime/Value").GetComponent<Text>();
            limitMoveTime=tran.Find("MoveTime/MaxLimit").GetComponent<Text>();
            limitMoveTime.text = "/"+BattleData.Instance.MaxMoveTime.ToString();
            popValue = tran.Find("Pop/Value").GetComponent<Text>();
            limitPopValue = tran.Find("Pop/MaxLimit").GetComponent<Text>();
            limitPopValue.text = "/" + BattleData.Instance.TopPopulation.ToString();
            manaValue = tran.Find("PsychicForce/Value").GetComponent<Text>();
            manaVirtualImage = tran.Find("PsychicForce/Virtual").GetComponent<Image>();
            energyValue = tran.Find("Energy/Value").GetComponent<Text>();
            energyVirtualImage = tran.Find("Energy/Virtual").GetComponent<Image>();

            manaValue.text = GameData.Instance.SelfSession.CurMana.ToString();
        }

        public void SetMoveTimeValue(long id, int value)
        {
            // Only the local player's session updates the label; values for other ids are ignored.
            if (GameData.Instance.SelfSession.Id == id)
            {
                moveTime.text = value.ToString();
                // Zero or negative remaining move time turns the number red; any positive value
                // restores white.
                if (value <= 0)
                {
                    moveTime.color = redColor;
                }
                else
                {
                    moveTime.color = Color.white;
                }

            }
        }

        public void SetPopValue(CampType camp, int value)
        {
            // Population is filtered by camp rather than by session id.
            if (camp == GameData.Instance.SelfSession.Camp)
            {
                popValue.text = value.ToString();
                // Red once the limit is reached, e.g. TopPopulation 50 and value 50 gives red,
                // while 49 stays white.
                if (value >= BattleData.Instance.TopPopulation)
                {
                    popValue.color = redColor;
                }
                else
                {
                    popValue.color = Color.white;
                }

            }
        }

        public void SetPsychicForceValue(long id, int value)
        {
            if (GameData.Instance.SelfSession.Id == id)
            {
                manaValue.text = value.ToString();
            }
        }

        public void SetEnergyValue(long id, int value)
        {
            if (GameData.Instance.SelfSession.Id == id)
            {
                energyValue.text = value.ToString();
            }
        }

        /// <summary>
        /// Flashes one counter red, white, red, white; the first case targets the energy label, the
        /// second the psychic force label, and any other string does nothing.
        /// </summary>
        public void DeficiencyEnergyTip(string str)
        {
            switch (str)
            {
                case "能量不足":
                    // Killing without completing stops the stored color tween so the new flash
                    // starts from the current color.
                    if (changeEnergyTweener != null)
                    {
                        changeEnergyTweener.Kill(false);
                    }
                    // Only the first step's tween is stored; each later step is started from the
                    // previous step's OnComplete.
                    changeEnergyTweener = energyValue.DOColor(redColor, transTime).OnComplete(() =>
                    {
                        energyValue.DOColor(Color.white, transTime).OnComplete(() =>
                        {
                            energyValue.DOColor(redColor, transTime).OnComplete(() =>
                            {
                                energyValue.DOColor(Color.white, transTime);
                            });
                        });
                    });
                    break;
                case "精神力不足":
                    if (changePsychicForceTweener != null)
                    {
                        changePsychicForceTweener.Kill(false);
                    }
                    changePsychicForceTweener = manaValue.DOColor(redColor, transTime).OnComplete(() =>
                    {
                        manaValue.DOColor(Color.white, transTime).OnComplete(() =>
                        {
                            manaValue.DOColor(redColor, transTime).OnComplete(() =>
                            {
                                manaValue.DOColor(Color.white, transTime);
                            });
                        });
                    });
                    break;
            }
        }

        /// <summary>
        /// Plays an expanding, fading copy of the currency icon: the Virtual image resets to opaque
        /// white at scale one, then over 0.2 s fades to clear while growing to 1.75 times its size.
        /// </summary>
        public void AddWealthExpEvent(CurrencyType type)
        {
            if (type == CurrencyType.Energy)
            {
                // Both running tweens are killed first so they cannot overwrite the reset color
                // and scale below.
                if (tweenerEnergyColor != null)
                {
                    tweenerEnergyColor.Kill(false);
                }
                if (tweenerEnergyScale != null)
                {
                    tweenerEnergyScale.Kill(false);
                }
                energyVirtualImage.color = Color.white;
                energyVirtualImage.transform.localScale = Vector3.one;
                tweenerEnergyColor = energyVirtualImage.DOColor(Color.clear, virtualTime);
                tweenerEnergyScale = energyVirtualImage.transform.DOScale(Vector3.one * multiple, virtualTime);
            }
            // Separate if rather than else: Energy and Mana are handled independently, and any
            // other currency type plays nothing.
            if (type == CurrencyType.Mana)
            {
                if (tweenerManaColor != null)
                {
                    tweenerManaColor.Kill(false);
                }
                if (tweenerManaScale != null)
                {
                    tweenerManaScale.Kill(false);
                }
                manaVirtualImage.color = Color.white;
                manaVirtualImage.transform.localScale = Vector3.one;
                tweenerManaColor = manaVirtualImage.DOColor(Color.clear, virtualTime);
                tweenerManaScale = manaVirtualImage.transform.DOScale(Vector3.one * multiple, virtualTime);
            }
        }

    }
}
