/*
 * Drives the VS intro screen. It plays the view's Start animation, then hides the screen in one of
 * two ways: when the player clicks after that animation ends, or two seconds after it ends if
 * there was no click. Three flags coordinate the paths: isAnimEnd, hasClick and once, and once
 * makes HideVS act a single time. Hiding plays the view's End animation, opens the battle UI and
 * zooms the main camera in. It then closes the VS context and signals that the VS tip is over.
 */
using BelriLix;
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CellWar
{
    public class BattleVSMediator : MediatorBase
    {
        [Inject]
        public BattleVSView View { get; set; }
        /// <summary>
        /// Set once the Start animation has finished; OnClick hides only after this is true.
        /// </summary>
        private bool isAnimEnd;
        /// <summary>
        /// Records that a click arrived, possibly before the Start animation finished.
        /// </summary>
        private bool hasClick;
        /// <summary>
        /// Guards HideVS so that a click and the timer, which can both reach it, act only once.
        /// </summary>
        private bool once;

        public override void OnRegister()
        {
            base.OnRegister();
            View.ClickSignal.AddListener(OnClick);
            View.StartAnimEndSignal.AddListener(StartAnimationEnd);
            View.PlayAnimation(BattleVSStateName.StartState);
        }

        public override void OnRemove()
        {
            base.OnRemove();
            View.ClickSignal.RemoveListener(OnClick);
            View.StartAnimEndSignal.RemoveListener(StartAnimationEnd);
        }

        /// <summary>
        /// A click during the animation leaves hasClick true, so the animation's end hides at once.
        /// With no click, a two-second timer calls OnClick instead, and OnClick then sees isAnimEnd
        /// true and hides.
        /// </summary>
        private void StartAnimationEnd()
        {
            if (!hasClick)
            {
                StartCoroutine(TimeDown());
            }
            else
            {
                HideVS();
            }
            isAnimEnd = true;
        }

        IEnumerator TimeDown()
        {
            yield return new WaitForSeconds(2);
            OnClick();
        }

        /// <summary>
        /// A click after the animation ends hides immediately. When the timer fires later, its
        /// OnClick reaches HideVS, which returns because once is already set.
        /// </summary>
        private void OnClick()
        {
            if (!hasClick)
            {
                hasClick = true;
            }

            if (isAnimEnd)
            {
                HideVS();
            }
        }

        private void HideVS()
        {
            if (once)
            {
                return;
            }
            once = true;

            StartCoroutine(InactiveView());

            Singleton<ContextManager>.Instance.OpenNoCanvasUI<BattleEntry>(string.Empty, UISortType.BottomUI);

            // Puts the camera 50 units behind its current position along its facing, then tweens
            // it back over 0.6 s. For example, a camera at (0,10,-20) facing +z jumps to
            // (0,10,-70) and moves back to (0,10,-20).
            Transform cameraTrans = Camera.main.transform;
            Vector3 toPos = cameraTrans.transform.position;
            cameraTrans.position = toPos - cameraTrans.forward * 50;
            cameraTrans.DOMove(toPos, 0.6f);
        }

        IEnumerator InactiveView()
        {
            // The End animation gets half a second before the context is closed, and the tip-over
            // signal fires only after the close.
            View.Inactive();
            yield return new WaitForSeconds(0.5f);
            Singleton<ContextManager>.Instance.Close<BattleVSEntry>(true);
            Singleton<MapSignal>.Instance.VSTipOverSignal.Dispatch();
        }
    }
}
