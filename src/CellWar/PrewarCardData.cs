/*
 * Plain holders for the UI parts of one pre-battle card prefab; the float variant adds a tween
 * value, a selection flag and a tweener, and the tween variant plays a bounce when a card appears.
 */
using UnityEngine;
using UnityEngine.UI;
using MonoEngine;
using DG.Tweening;

namespace CellWar
{
    public class PrewarCardData
    {
        public RectTransform tran;
        public int id;
        public EventTriggerBase btn;
        public Image cardImage;
        public Image mask;
        public Text name;
        public Text cost;
        public Text pop;
    }

    public class PrewarCardFloatData : PrewarCardData
    {
        public float tweenerValue;
        public bool selecting;
        public Tweener floatTweener;
    }

    public class PrewarCardDataTween : PrewarCardData
    {
        private Tweener tweener;

        /// <summary>
        /// 出生时播放的弹跳缩放
        /// </summary>
        public virtual void BirthTween()
        {
            // Scales to 1.05 over 0.04 s, down to 0.95 over 0.08 s, then back to 1 over 0.04 s.
            var scaleValue = 0.05f;
            var scaleTime = 0.04f;
            // A replay stops the stored tween without completing it first.
            if (tweener != null)
            {
                tweener.Kill(false);
            }
            tweener = tran.DOScale(1 + scaleValue, scaleTime).OnComplete(() =>
            {
                tran.DOScale(1 - scaleValue, scaleTime * 2).OnComplete(() =>
                {
                    tran.DOScale(1, scaleTime);
                });
            });
        }
    }
}
