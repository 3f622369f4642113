/*
 * Plays a scene-transition overlay. ChangeEvent shows the In animator and waits until its layer-0
 * state reaches normalized time 1, then runs the callback. A second coroutine then shows Out,
 * waits for it the same way and destroys the overlay.
 */
namespace CellWar
{
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;

    public class ChangeSceneAniEvent : MonoBehaviour
    {
        private Animator aniIn;
        private Animator aniOut;

        void Awake()
        {
            aniIn = transform.Find("In").GetComponent<Animator>();
            aniOut = transform.Find("Out").GetComponent<Animator>();
            // Registers itself in AppSetting so other code can start the transition. Awake needs
            // children named In and Out, each with an Animator.
            AppSetting.Instance.ChangeSceneAni = this;
        }

        public IEnumerator ChangeEvent(System.Action callback)
        {
            AniInOutChange(true);
            while (true)
            {
                AnimatorStateInfo aniInInfo = aniIn.GetCurrentAnimatorStateInfo(0);
                if (aniInInfo.normalizedTime >= 1.0f)
                {
                    break;
                }
                yield return null;
            }

            callback();
            // Started on this component, so the Out phase runs on the overlay's own object.
            this.StartCoroutine(ChangeToNew());
        }
        private IEnumerator ChangeToNew()
        {
            // The one-frame wait moves the switch to Out onto the frame after the callback.
            yield return null;
            AniInOutChange(false);
            while (true)
            {
                AnimatorStateInfo aniOutInfo = aniOut.GetCurrentAnimatorStateInfo(0);
                if (aniOutInfo.normalizedTime >= 1.0f)
                {
                    break;
                }
                yield return null;
            }
            GameObject.Destroy(gameObject);
        }
        void AniInOutChange(bool isIn)
        {
            aniIn.gameObject.SetActive(isIn);
            aniOut.gameObject.SetActive(!isIn);
        }
    }
}
