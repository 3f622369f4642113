/*
 * Root component for the matching screen: on Awake it stretches its RectTransform to fill the
 * parent, then builds PrewarMatchContext with itself as the view.
 */
using UnityEngine;
using BelriLix;
using strange.extensions.context.api;

namespace CellWar
{
    public class PrewarMatchEntry : ContextRoot
    {
        void Awake()
        {
			RectTransform rt = transform.GetComponent<RectTransform>();
			rt.sizeDelta = new Vector2(0, 0);
			rt.anchorMin = new Vector2(0, 0);
			rt.anchorMax = new Vector2(1, 1);
			context = new PrewarMatchContext(this);
        }
    }
}
