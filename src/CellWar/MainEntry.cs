/*
 * Root object for the main screen; it stretches its RectTransform over its parent and then creates
 * the main context.
 */
using UnityEngine;

namespace CellWar
{
    /// <summary>
    /// 进入主界面的入口类
    /// </summary>
    public class MainEntry : BelriLix.ContextRoot
    {
        void Awake()
        {
            RectTransform mainRect = transform.GetComponent<RectTransform>();
            // A zero size delta with anchors from 0 to 1 makes the rect match its parent's rect
            // exactly.
            mainRect.sizeDelta = new Vector2(0, 0);
            mainRect.anchorMin = new Vector2(0, 0);
            mainRect.anchorMax = new Vector2(1, 1);

            context = new MainContext(this);
        }
    }
}
