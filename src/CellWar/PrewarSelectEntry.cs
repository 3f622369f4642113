/*
 * Stretches this object to fill its parent, using full anchors and a zero size delta, then creates
 * the selection context with itself as the view.
 */
using BelriLix;
using strange.extensions.context.api;
using UnityEngine;

namespace CellWar
{
    public class PrewarSelectEntry : ContextRoot
    {
        void Awake()
        {
            RectTransform rt = transform.GetComponent<RectTransform>();
            rt.sizeDelta = new Vector2(0, 0);
            rt.anchorMin = new Vector2(0, 0);
            rt.anchorMax = new Vector2(1, 1);

            context = new PrewarSelectContext(this);
        }
    }
}
