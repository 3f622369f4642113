// Stand-in for the Unity engine (UnityEngine): Transform and RectTransform with real hierarchy
// math (local pose relative to the parent, world pose through the parent chain; lossyScale is the
// product of the scales, as for unrotated or uniformly scaled parents).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal List<Transform> m_children = new List<Transform>();
        internal Vector3 m_localPosition = Vector3.zero;
        internal Quaternion m_localRotation = Quaternion.identity;
        internal Vector3 m_localScale = Vector3.one;

        // ---- hierarchy ----

        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while ((object)t.m_parent != null)
                {
                    t = t.m_parent;
                }
                return t;
            }
        }

        public int childCount { get { return m_children.Count; } }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= m_children.Count)
            {
                throw new UnityException("Transform child out of bounds");
            }
            return m_children[index];
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, m_parent) || m_destroyed)
            {
                return;
            }
            for (Transform t = parent; (object)t != null; t = t.m_parent)
            {
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("SetParent: a transform cannot become its own descendant");
                    return;
                }
            }
            GameObject go = m_gameObject;
            bool wasActive = go.activeInHierarchy;
            Vector3 wp = position;
            Quaternion wr = rotation;
            Vector3 ws = lossyScale;
            if ((object)m_parent != null)
            {
                m_parent.m_children.Remove(this);
            }
            m_parent = parent;
            if ((object)parent != null)
            {
                parent.m_children.Add(this);
                GameObject pg = parent.m_gameObject;
                if (pg.m_inWorld && go.m_inWorld && go.m_scene != pg.m_scene)
                {
                    SetScene(go, pg.m_scene);
                }
            }
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                Vector3 ps = (object)parent != null ? parent.lossyScale : Vector3.one;
                m_localScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            bool nowActive = go.activeInHierarchy;
            if (wasActive != nowActive)
            {
                Lifecycle.HierarchyActiveChanged(go, nowActive);
            }
        }

        private static float Div(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        internal static void SetScene(GameObject go, int scene)
        {
            go.m_scene = scene;
            foreach (Transform c in go.m_transform.m_children)
            {
                SetScene(c.m_gameObject, scene);
            }
        }

        public int GetSiblingIndex()
        {
            // A root transform always reports 0 in this stub, whereas Unity gives its index among
            // the scene's root objects.
            return (object)m_parent != null ? m_parent.m_children.IndexOf(this) : 0;
        }

        public void SetSiblingIndex(int index)
        {
            // Without a parent this returns without reordering anything, whereas Unity reorders
            // the scene's root objects. SetAsFirstSibling and SetAsLastSibling are therefore also
            // no-ops on roots here.
            if ((object)m_parent == null)
            {
                return;
            }
            List<Transform> list = m_parent.m_children;
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; (object)t != null; t = t.m_parent)
            {
                if (ReferenceEquals(t, parent))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Finds a descendant by a path of child names separated by '/' (inactive ones too). On a
        /// lenient object (born of a placeholder or prefab description) a missing child is made blank.
        /// </summary>
        public Transform Find(string n)
        {
            Transform t = FindNoCreate(n);
            if ((object)t != null || !m_gameObject.m_lenient || m_destroyed || n == null)
            {
                return t;
            }
            Transform cur = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0)
                {
                    continue;
                }
                Transform next = cur.ChildNamed(part);
                if ((object)next == null)
                {
                    GameObject blank = new GameObject(part, cur.m_gameObject.m_inWorld);
                    blank.m_lenient = true;
                    blank.layer = cur.m_gameObject.layer;
                    // a RectTransform from the start, so that a later GetComponent<RectTransform>
                    // finds it rather than replacing a Transform that callers already hold
                    blank.AddComponent(typeof(RectTransform));
                    blank.transform.SetParent(cur, false);
                    next = blank.transform;
                }
                cur = next;
            }
            return cur;
        }

        internal Transform FindNoCreate(string n)
        {
            if (n == null)
            {
                return null;
            }
            Transform cur = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0)
                {
                    continue;
                }
                cur = cur.ChildNamed(part);
                if ((object)cur == null)
                {
                    return null;
                }
            }
            return cur;
        }

        private Transform ChildNamed(string part)
        {
            foreach (Transform c in m_children)
            {
                if (c.m_gameObject.name == part)
                {
                    return c;
                }
            }
            return null;
        }

        public void DetachChildren()
        {
            foreach (Transform c in m_children.ToArray())
            {
                c.SetParent(null, true);
            }
        }

        /// <summary>Enumerates the children by index, as Unity does.</summary>
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < m_children.Count; i++)
            {
                yield return m_children[i];
            }
        }

        /// <summary>Swaps this Transform for a RectTransform on the same object (AddComponent&lt;RectTransform&gt;).</summary>
        internal void ReplaceWith(RectTransform rt)
        {
            rt.m_parent = m_parent;
            rt.m_children = m_children;
            rt.m_localPosition = m_localPosition;
            rt.m_localRotation = m_localRotation;
            rt.m_localScale = m_localScale;
            if ((object)m_parent != null)
            {
                int i = m_parent.m_children.IndexOf(this);
                m_parent.m_children[i] = rt;
            }
            foreach (Transform c in m_children)
            {
                c.m_parent = rt;
            }
            m_children = new List<Transform>();
            m_parent = null;
            GameObject go = m_gameObject;
            go.m_components[go.m_components.IndexOf(this)] = rt;
            go.m_transform = rt;
            m_destroyed = true;
        }

        // ---- pose ----

        public Vector3 localPosition
        {
            get { return m_localPosition; }
            set { m_localPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_localRotation; }
            set { m_localRotation = Quaternion.Normalize(value); }
        }

        public Vector3 localScale
        {
            get { return m_localScale; }
            set { m_localScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return m_localRotation.eulerAngles; }
            set { m_localRotation = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return (object)m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { m_localPosition = (object)m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return (object)m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set
            {
                Quaternion q = Quaternion.Normalize(value);
                m_localRotation = (object)m_parent == null ? q : Quaternion.Normalize(Quaternion.Inverse(m_parent.rotation) * q);
            }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get { return (object)m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
            set { rotation = Quaternion.FromToRotation(Vector3.right, value); }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
            set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = m_localRotation * Vector3.Scale(m_localScale, p) + m_localPosition;
            return (object)m_parent == null ? local : m_parent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = (object)m_parent == null ? p : m_parent.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(m_localRotation) * (inParent - m_localPosition);
            return new Vector3(Div(v.x, m_localScale.x), Div(v.y, m_localScale.y), Div(v.z, m_localScale.z));
        }

        public Vector3 TransformDirection(Vector3 d)
        {
            return rotation * d;
        }

        public Vector3 InverseTransformDirection(Vector3 d)
        {
            return Quaternion.Inverse(rotation) * d;
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 1e-12f)
            {
                rotation = Quaternion.LookRotation(d);
            }
        }

        public void LookAt(Transform target)
        {
            LookAt(target.position);
        }
    }

    /// <summary>
    /// Plain values: anchoredPosition mirrors localPosition x/y; rect comes from sizeDelta and pivot.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        internal Vector2 m_sizeDelta = new Vector2(100f, 100f);
        internal Vector2 m_anchorMin = new Vector2(0.5f, 0.5f);
        internal Vector2 m_anchorMax = new Vector2(0.5f, 0.5f);
        internal Vector2 m_pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            // This copies localPosition x and y directly. In Unity, anchoredPosition is measured
            // from the anchor reference point, so the two agree only when the anchors sit at the
            // parent's pivot; moving anchors or the parent's size changes nothing here.
            get { return new Vector2(m_localPosition.x, m_localPosition.y); }
            set { m_localPosition = new Vector3(value.x, value.y, m_localPosition.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { return m_localPosition; }
            set { m_localPosition = value; }
        }

        public Vector2 sizeDelta
        {
            get { return m_sizeDelta; }
            set { m_sizeDelta = value; }
        }

        public Vector2 anchorMin
        {
            get { return m_anchorMin; }
            set { m_anchorMin = value; }
        }

        public Vector2 anchorMax
        {
            get { return m_anchorMax; }
            set { m_anchorMax = value; }
        }

        public Vector2 pivot
        {
            get { return m_pivot; }
            set { m_pivot = value; }
        }

        public Rect rect
        {
            // Anchors are ignored: width and height are sizeDelta alone. In Unity, sizeDelta is
            // added to the parent's extent between anchorMin and anchorMax, so stretched anchors
            // give a larger rect there. For example, sizeDelta (100, 100) and pivot (0.5, 0.5)
            // give x = -50, y = -50, width 100, height 100.
            get { return new Rect(-m_pivot.x * m_sizeDelta.x, -m_pivot.y * m_sizeDelta.y, m_sizeDelta.x, m_sizeDelta.y); }
        }
    }
}
