/*
 * Instantiates a GameObject prefab that BundleManager loads by bundle and asset name, optionally
 * parents it, and strips "(Clone)" from its name. One variant also attaches a component of type T;
 * the other returns the instance.
 */
using UnityEngine;

namespace BelriLix
{
    public class LoadBundlePrefabTool : Singleton<LoadBundlePrefabTool>
    {
        /// <summary>
        /// load bundle prefab
        /// </summary>
        public void LoadPrefab<T>(string bundleName, string prefabName, Transform root) where T : MonoBehaviour
        {
            var go = Object.Instantiate(Singleton<BundleManager>.Instance.LoadAsset<GameObject>(bundleName, prefabName));
            // false keeps the prefab's local position, rotation and scale under root instead of
            // preserving its world pose.
            go.transform.SetParent(root, false);
            go.name = go.name.Replace("(Clone)", string.Empty);
            go.AddComponent<T>();
        }

        public GameObject LoadPrefabGameObject(string bundleName, string prefabName, Transform root = null)
        {
            var go = Object.Instantiate(Singleton<BundleManager>.Instance.LoadAsset<GameObject>(bundleName, prefabName));

            if (root != null)
            {
                go.transform.SetParent(root, false);
            }

            go.name = go.name.Replace("(Clone)", string.Empty);
            return go;
        }
    }
}
