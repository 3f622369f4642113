// Stand-in for the Unity engine (UnityEngine.UI.ScrollRect): a drag moves the content by the
// pointer's delta (one UI unit per pixel), kept inside the content's range, with no inertia; like
// Unity, onValueChanged is raised in LateUpdate whenever the content has moved or changed size.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        /// <summary>
        /// The moving child; its top edge is at anchoredPosition.y 0 when scrolled to the top.
        /// </summary>
        public RectTransform content;
        public bool horizontal = true;
        public bool vertical = true;

        private ScrollRectEvent m_onValueChanged = new ScrollRectEvent();
        private Vector2 m_velocity;
        private bool m_hasPrev;
        private Vector2 m_prevPosition;
        private Vector2 m_prevContentSize;
        private Vector2 m_prevViewSize;

        public ScrollRectEvent onValueChanged
        {
            get { return m_onValueChanged; }
            set { m_onValueChanged = value; }
        }

        public Vector2 velocity
        {
            get { return m_velocity; }
            set { m_velocity = value; }
        }

        /// <summary>
        /// 0 to 1 on each axis: x 0 at the left end, y 1 at the top.
        /// </summary>
        public Vector2 normalizedPosition
        {
            get
            {
                if (content == null)
                {
                    return Vector2.zero;
                }
                Vector2 range = ScrollRange();
                Vector2 p = content.anchoredPosition;
                float x = range.x > 0f ? -p.x / range.x : 0f;
                float y = range.y > 0f ? 1f - p.y / range.y : 1f;
                return new Vector2(x, y);
            }
        }

        public void StopMovement()
        {
            m_velocity = Vector2.zero;
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
            m_velocity = Vector2.zero;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (content == null || !IsActive())
            {
                return;
            }
            Vector2 range = ScrollRange();
            Vector2 p = content.anchoredPosition;
            if (horizontal)
            {
                p.x = System.Math.Clamp(p.x + eventData.delta.x, -range.x, 0f);
            }
            if (vertical)
            {
                p.y = System.Math.Clamp(p.y + eventData.delta.y, 0f, range.y);
            }
            content.anchoredPosition = p;
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
        }

        private bool IsActive()
        {
            return isActiveAndEnabled;
        }

        /// <summary>
        /// How far the content can move on each axis: its size beyond the view's.
        /// </summary>
        private Vector2 ScrollRange()
        {
            RectTransform view = transform as RectTransform;
            Vector2 viewSize = view != null ? view.sizeDelta : Vector2.zero;
            Vector2 size = content.sizeDelta;
            return new Vector2(System.Math.Max(0f, size.x - viewSize.x), System.Math.Max(0f, size.y - viewSize.y));
        }

        private void LateUpdate()
        {
            if (content == null)
            {
                return;
            }
            RectTransform view = transform as RectTransform;
            Vector2 viewSize = view != null ? view.sizeDelta : Vector2.zero;
            Vector2 position = content.anchoredPosition;
            Vector2 contentSize = content.sizeDelta;
            if (m_hasPrev && position == m_prevPosition && contentSize == m_prevContentSize && viewSize == m_prevViewSize)
            {
                return;
            }
            m_hasPrev = true;
            m_prevPosition = position;
            m_prevContentSize = contentSize;
            m_prevViewSize = viewSize;
            m_onValueChanged.Invoke(normalizedPosition);
        }
    }
}
