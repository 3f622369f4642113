using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace BelriLix
{
    /// <summary>
    /// A full-screen fade between scenes, on a "TransitionCanvas" object that outlives scene
    /// loads. Input is off while it runs (EVENT_SYSTEM_CONTROL false, then true);
    /// SCENE_TRANSITION_BEGIN fires once the screen is covered, just before the load, so the
    /// screens of the old scene close then.
    /// </summary>
    public class SceneTransitionEffect : MonoBehaviour
    {
        private static SceneTransitionEffect m_instance;

        private Image m_mask;

        /// <summary>
        /// Fades to color over half of duration, loads sceneName, fades back over the other
        /// half, then calls onCompleted.
        /// </summary>
        public static void LoadLevel(string sceneName, float duration, Color color, Action onCompleted)
        {
            if (m_instance == null)
            {
                GameObject go = new GameObject("TransitionCanvas");
                DontDestroyOnLoad(go);
                Canvas canvas = go.AddComponent<Canvas>();
                canvas.renderMode = RenderMode.ScreenSpaceOverlay;
                canvas.sortingOrder = short.MaxValue;
                m_instance = go.AddComponent<SceneTransitionEffect>();

                GameObject mask = new GameObject("Mask");
                RectTransform rect = mask.AddComponent<RectTransform>();
                rect.SetParent(go.transform, false);
                rect.anchorMin = Vector2.zero;
                rect.anchorMax = Vector2.one;
                rect.sizeDelta = Vector2.zero;
                m_instance.m_mask = mask.AddComponent<Image>();
            }
            m_instance.StartCoroutine(m_instance.Transition(sceneName, duration, color, onCompleted));
        }

        private IEnumerator Transition(string sceneName, float duration, Color color, Action onCompleted)
        {
            EventID.EVENT_SYSTEM_CONTROL.gameEventNotifyAll(false);
            m_mask.gameObject.SetActive(true);
            float half = duration * 0.5f;
            for (float t = 0f; t < half; t += Time.deltaTime)
            {
                SetAlpha(color, t / half);
                yield return null;
            }
            SetAlpha(color, 1f);

            EventID.SCENE_TRANSITION_BEGIN.gameEventNotifyAll();
            SceneManager.LoadScene(sceneName);
            // The new scene's objects start on the next frame.
            yield return null;

            for (float t = 0f; t < half; t += Time.deltaTime)
            {
                SetAlpha(color, 1f - t / half);
                yield return null;
            }
            m_mask.gameObject.SetActive(false);
            EventID.EVENT_SYSTEM_CONTROL.gameEventNotifyAll(true);
            if (onCompleted != null)
            {
                onCompleted();
            }
        }

        private void SetAlpha(Color color, float alpha)
        {
            m_mask.color = new Color(color.r, color.g, color.b, alpha);
        }
    }
}
