using UnityEngine;

namespace BelriLix
{
    /// <summary>
    /// Child lookups by name at any depth.
    /// </summary>
    public static class TransformTool
    {
        /// <summary>
        /// The child at this name or path under root, else the first descendant of that name.
        /// </summary>
        public static Transform Find(Transform root, string name)
        {
            Transform child = root.Find(name);
            if (child != null)
            {
                return child;
            }
            return FindTran(root, name);
        }

        /// <summary>
        /// The first descendant named name, depth first; null when there is none.
        /// </summary>
        public static Transform FindTran(Transform root, string name)
        {
            for (int i = 0; i < root.childCount; i++)
            {
                Transform child = root.GetChild(i);
                if (child.name == name)
                {
                    return child;
                }
                Transform found = FindTran(child, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
