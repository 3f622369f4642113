/*
 * Root object of the ranking screen: stretches its RectTransform to fill the parent and creates
 * the RankingContext that builds the screen.
 */
using UnityEngine;
using strange.extensions.context.api;
using BelriLix;
using Network;

namespace CellWar
{
    public class RankingEntry : ContextRoot
    {
        private void Awake()
        {
            RectTransform rect = this.transform.GetComponent<RectTransform>();
            rect.sizeDelta = new Vector2(0, 0);
            rect.anchorMin = new Vector2(0, 0);
            rect.anchorMax = new Vector2(1, 1);

            context = new RankingContext(this);
        }

    }
}
