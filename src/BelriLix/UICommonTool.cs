using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace BelriLix
{
    /// <summary>
    /// Small UI helpers: floating tips, world points in canvas space, colour tweens over lists.
    /// </summary>
    public static class UICommonTool
    {
        /// <summary>
        /// Seconds a floating tip rises and fades before it is removed.
        /// </summary>
        private const float TipTime = 1.5f;

        /// <summary>
        /// Canvas units a floating tip rises.
        /// </summary>
        private const float TipRise = 120f;

        /// <summary>
        /// Shows message as a line of text in the middle of parent that rises, fades out and is
        /// then destroyed.
        /// </summary>
        public static void TipEvent(string message, Transform parent)
        {
            GameObject go = new GameObject("TipEvent", typeof(RectTransform));
            RectTransform rect = go.GetComponent<RectTransform>();
            rect.SetParent(parent, false);
            rect.sizeDelta = new Vector2(800f, 80f);
            rect.localPosition = Vector3.zero;
            go.layer = parent.gameObject.layer;
            Text text = go.AddComponent<Text>();
            text.text = message;
            text.fontSize = 40;
            text.color = Color.white;
            text.DOFade(0f, TipTime);
            rect.DOLocalMoveY(TipRise, TipTime).OnComplete(() => Object.Destroy(go));
        }

        /// <summary>
        /// The screen point of a world position, measured from the screen centre and scaled to
        /// canvas units, so it can be set as the localPosition of a child of a full-screen canvas.
        /// </summary>
        public static Vector2 WorldToScreenPoint(Vector3 world, Camera cam)
        {
            Vector3 screen = cam.WorldToScreenPoint(world);
            Vector2 centred = new Vector2(screen.x - Screen.width * 0.5f, screen.y - Screen.height * 0.5f);
            return centred * Singleton<ContextManager>.Instance.ratioToStandard;
        }

        /// <summary>
        /// Sets every image to from, then tweens it to to over duration; one tweener per image.
        /// </summary>
        public static List<Tweener> ImageListTween(List<Image> images, float duration, Color from, Color to)
        {
            List<Tweener> tweeners = new List<Tweener>(images.Count);
            for (int i = 0; i < images.Count; i++)
            {
                images[i].color = from;
                tweeners.Add(images[i].DOColor(to, duration));
            }
            return tweeners;
        }

        /// <summary>
        /// Sets every text to from, then tweens it to to over duration; one tweener per text.
        /// </summary>
        public static List<Tweener> TextListTween(List<Text> texts, float duration, Color from, Color to)
        {
            List<Tweener> tweeners = new List<Tweener>(texts.Count);
            for (int i = 0; i < texts.Count; i++)
            {
                texts[i].color = from;
                tweeners.Add(texts[i].DOColor(to, duration));
            }
            return tweeners;
        }
    }
}
