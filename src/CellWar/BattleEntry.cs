/*
 * Context root for the battle UI: Awake stretches the RectTransform over its parent (anchors 0 to
 * 1, zero size delta), then creates BattleContext.
 */
using strange.extensions.context.api;
using BelriLix;
using UnityEngine;
namespace CellWar
{
    public class BattleEntry : ContextRoot
    {
        private void Awake()
        {
            RectTransform p_rectTransform = GetComponent<RectTransform>();
            p_rectTransform.sizeDelta = new Vector2(0, 0);
            p_rectTransform.anchorMin = new Vector2(0f, 0f);
            p_rectTransform.anchorMax = new Vector2(1f, 1f);
            context = new BattleContext(this);
        }
    }
}
