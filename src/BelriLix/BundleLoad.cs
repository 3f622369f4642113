/*
 * Loads Unity asset bundles from a per-platform folder and keeps a reference count for each. Init
 * reads the platform's AssetBundleManifest, which later loads use to find each bundle's
 * dependencies. Loads add a reference to the bundle and its dependencies in m_bundles, and cache
 * loaded assets by name in that bundle's BundleData. ReleaseAsset takes one reference off the same
 * set and unloads a bundle once its count reaches zero. Init has to run before any load.
 */
namespace BelriLix
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using System.IO;
    using DG.Tweening;
    using CellWar;

    /// <summary>
    /// One loaded bundle: the AssetBundle, a cache of its assets keyed by asset name, and Count,
    /// the number of references not yet released.
    /// </summary>
    public class BundleData
    {
        public AssetBundle AB;
        public Dictionary<string, Object> Assets = new Dictionary<string, Object>();
        public int Count;
    }

    public class BundleManager : Singleton<BundleManager>
    {
        /// <summary>
        /// Set only by Init; while it is null, LoadBundle returns null.
        /// </summary>
        private AssetBundleManifest m_manifest;
        public AssetBundleManifest Manifest { get { return m_manifest; } }

        /// <summary>
        /// When true, Init reads bundles from a Resource/Assets folder two directories above
        /// Application.dataPath, not from persistentDataPath.
        /// </summary>
        public bool IsLoadInEditor = false;
        private string m_platformTag = string.Empty;
        private string m_platformBundlePath = string.Empty;
        private string m_bundlePath = string.Empty;
        public string BundlePath { get { return m_bundlePath; } }
        /// <summary>
        /// Maps a bundle name to its loaded data; a name stays here only while its Count is above
        /// zero.
        /// </summary>
        Dictionary<string, BundleData> m_bundles = new Dictionary<string, BundleData>();

        /// <summary>
        /// The manifest bundle file is named by the platform tag and sits in the bundle folder.
        /// Unload(false) frees that bundle but keeps the loaded manifest object usable.
        /// </summary>
        public void Init()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    m_platformBundlePath = AssetPath.DebugABAndroidPath;
                    m_platformTag = AssetPath.Android;
                    break;
                case RuntimePlatform.IPhonePlayer:
                    m_platformBundlePath = AssetPath.DebugABIOSPath;
                    m_platformTag = AssetPath.IOS;
                    break;
                default:
                    m_platformBundlePath = AssetPath.DebugABStandalonePath;
                    m_platformTag = AssetPath.Standalone;
                    break;
            }

            if (IsLoadInEditor)
            {
                // Two parents up: from the Assets folder to the project folder, then to the folder
                // above it.
                string ms_dataPath = Directory.GetParent(Application.dataPath).FullName;
                ms_dataPath = Directory.GetParent(ms_dataPath).FullName;
                m_bundlePath = ms_dataPath + "/Resource/Assets/" + m_platformBundlePath;
            }
            else
            {
                m_bundlePath = Application.persistentDataPath + "/" + AssetPath.ABDesPath;
            }
            AssetBundle ab = AssetBundle.LoadFromFile(m_bundlePath + m_platformTag);
            m_manifest = ab.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
            ab.Unload(false);
        }

        /// <summary>
        /// Each call adds one reference to the bundle and to every dependency the manifest lists
        /// for it at any depth, loading any that are missing. Example: if A depends on B, two calls
        /// leave both at Count 2, and ReleaseAsset("A") must run twice before either is unloaded.
        /// </summary>
        public AssetBundle LoadBundle(string name)
        {
            if (Manifest == null)
            {
                return null;
            }

            foreach (string dependent in Manifest.GetAllDependencies(name))
            {
                if (!m_bundles.ContainsKey(dependent))
                {
                    AddBundle(dependent);
                }
                else
                {
                    m_bundles[dependent].Count++;
                }
            }

            if (!m_bundles.ContainsKey(name))
            {
                AddBundle(name);
            }
            else
            {
                m_bundles[name].Count++;
            }
            return m_bundles[name].AB;
        }

        /// <summary>
        /// Loads synchronously from BundlePath plus the name, and the new entry starts at Count 1.
        /// Callers check first that the name is absent, because Dictionary.Add throws on a
        /// duplicate key.
        /// </summary>
        private void AddBundle(string name)
        {
            AssetBundle ab = AssetBundle.LoadFromFile(BundlePath + name);
            BundleData bd = new BundleData();
            bd.AB = ab;
            bd.Count++;
            m_bundles.Add(name, bd);
        }

        void AssetTempTest<T>(T asset)
        {
        }

        /// <summary>
        /// Both branches go through LoadBundle, so every call adds a reference that ReleaseAsset
        /// must balance. The asset is cached under assetName in the bundle's entry. Later calls
        /// return the cached object cast to T without reloading it. A null result is cached as well
        /// and logged as a warning.
        /// </summary>
        public T LoadAsset<T>(string bundleName, string assetName)
            where T : Object
        {
            T asset;
            if (!m_bundles.ContainsKey(bundleName))
            {
                LoadBundle(bundleName);
                BundleData bd = m_bundles[bundleName];
                asset = bd.AB.LoadAsset<T>(assetName);
                bd.Assets.Add(assetName, asset);
            }
            else
            {
                LoadBundle(bundleName);
                BundleData bd = m_bundles[bundleName];
                if (!bd.Assets.ContainsKey(assetName))
                {
                    asset = bd.AB.LoadAsset<T>(assetName);
                    bd.Assets.Add(assetName, asset);
                }
            }

            asset = (T)m_bundles[bundleName].Assets[assetName];

            if (asset == null)
            {
                Debug.LogWarning("------------- asset null at bundleName " + bundleName + " assetName " + assetName);
            }

            AssetTempTest(asset);

            return asset;
        }

        /// <summary>
        /// Goes through LoadBundle on every call, so the bundle gains a reference to release.
        /// </summary>
        public T[] LoadAllAsset<T>(string bundleName)
            where T : Object
        {
            // Each call returns a fresh array from the bundle. The cache only gains names it does
            // not already hold, so when two assets share a name, the first one stays cached.
            T[] arr;
            if (!m_bundles.ContainsKey(bundleName))
            {
                LoadBundle(bundleName);
                BundleData bd = m_bundles[bundleName];
                arr = bd.AB.LoadAllAssets<T>();
                if (arr != null)
                {
                    for (int i = 0; i < arr.Length; i++)
                    {
                        T asset = arr[i];
                        if (!bd.Assets.ContainsKey(asset.name))
                        {
                            bd.Assets.Add(asset.name, asset);
                        }
                        AssetTempTest(asset);
                    }
                }
            }
            else
            {
                LoadBundle(bundleName);
                BundleData bd = m_bundles[bundleName];
                arr = bd.AB.LoadAllAssets<T>();
                if (arr != null)
                {
                    for (int i = 0; i < arr.Length; i++)
                    {
                        T asset = arr[i];
                        if (!bd.Assets.ContainsKey(asset.name))
                        {
                            bd.Assets.Add(asset.name, asset);
                            AssetTempTest(asset);
                        }
                    }
                }
            }
            return arr;
        }

        /// <summary>
        /// Does nothing, and never calls back, if the bundle is already loaded; present
        /// dependencies get one more reference.
        /// </summary>
        public IEnumerator LoadBundleAsync(string name, System.Action<AssetBundle> callback)
        {
            if (!m_bundles.ContainsKey(name))
            {
                foreach (string dependency in Manifest.GetAllDependencies(name))
                {
                    if (!m_bundles.ContainsKey(dependency))
                    {
                    	yield return AddBundleAsync(dependency);
                    }
                    else
                    {
                        m_bundles[dependency].Count++;
                    }
                }
                yield return AddBundleAsync(name);

                if (callback != null)
                {
                    callback(m_bundles[name].AB);
                }
            }
        }

        /// <summary>
        /// The name is checked before the load starts and again after it finishes, because another
        /// coroutine may add the same bundle during the wait. In that case this load only adds a
        /// reference to the existing entry; otherwise a new entry starts at Count 1.
        /// </summary>
        private IEnumerator AddBundleAsync(string name)
        {
            if (!m_bundles.ContainsKey(name))
            {
                AssetBundleCreateRequest ab = AssetBundle.LoadFromFileAsync(BundlePath + name);
                yield return ab;
                if (m_bundles.ContainsKey(name))
                {
                    m_bundles[name].Count++;
                    yield break;
                }
                BundleData bd = new BundleData();
                bd.AB = ab.assetBundle;
                bd.Count++;
                m_bundles.Add(name, bd);
            }
        }

        /// <summary>
        /// If the bundle is absent, LoadBundleAsync loads it and its dependencies and supplies the
        /// single reference. If it is present, the synchronous LoadBundle adds the reference. An
        /// asset already cached under assetName is returned without a new request, and the callback
        /// always receives the cached object.
        /// </summary>
        public IEnumerator LoadAssetAsync<T>(string bundleName, string assetName, System.Action<T> callback)
            where T : Object
        {
            T asset;
            if (!m_bundles.ContainsKey(bundleName))
            {
                yield return LoadBundleAsync(bundleName, null);
                BundleData bd = m_bundles[bundleName];
                AssetBundleRequest ar = bd.AB.LoadAssetAsync(assetName);
                yield return ar;
                asset = (T)ar.asset;
                bd.Assets.Add(assetName, asset);
            }
            else
            {
                LoadBundle(bundleName);
                BundleData bd = m_bundles[bundleName];
                if (!bd.Assets.ContainsKey(assetName))
                {
                    AssetBundleRequest ar = bd.AB.LoadAssetAsync(assetName);
                    yield return ar;
                    asset = (T)ar.asset;
                    bd.Assets.Add(assetName, asset);
                }
            }

            asset = (T)m_bundles[bundleName].Assets[assetName];

            AssetTempTest(asset);

            if (callback != null)
            {
                callback(asset);
            }
        }

        /// <summary>
        /// Every asset of type T in the bundle is loaded; the callback receives null if nothing came
        /// back.
        /// </summary>
        public IEnumerator LoadAllAssetAsync<T>(string bundleName, System.Action<T[]> callback)
            where T : Object
        {
            T[] asset = null;
            if (!m_bundles.ContainsKey(bundleName))
            {
                yield return LoadBundleAsync(bundleName, null);
                BundleData bd = m_bundles[bundleName];
                AssetBundleRequest ar = bd.AB.LoadAllAssetsAsync<T>();
                yield return ar;
                if (ar.allAssets != null)
                {
                    // The array keeps the request's order and also includes assets whose names
                    // were already cached.
                    asset = new T[ar.allAssets.Length];
                    for (int i = 0; i < ar.allAssets.Length; i++)
                    {
                        T obj = (T)ar.allAssets[i];
                        if (!bd.Assets.ContainsKey(obj.name))
                        {
                            bd.Assets.Add(obj.name, obj);
                        }
                        AssetTempTest(obj);
                        asset[i] = obj;
                    }
                }
            }
            else
            {
                LoadBundle(bundleName);
                BundleData bd = m_bundles[bundleName];
                AssetBundleRequest ar = bd.AB.LoadAllAssetsAsync<T>();
                yield return ar;
                if (ar.allAssets != null)
                {
                    asset = new T[ar.allAssets.Length];
                    for (int i = 0; i < ar.allAssets.Length; i++)
                    {
                        T obj = (T)ar.allAssets[i];
                        if (!bd.Assets.ContainsKey(obj.name))
                        {
                            bd.Assets.Add(obj.name, obj);
                            AssetTempTest(obj);
                        }
                        asset[i] = obj;
                    }
                }
            }
            if (callback != null)
            {
                callback(asset);
            }
        }

        /// <summary>
        /// Adds a bundle reference through LoadBundle. Each path is cut to its file name without
        /// extension; for example, a path ending in ui/icon.png gives icon.
        /// </summary>
        public List<string> GetAllAssetNames(string bundleName)
        {
            AssetBundle ab = LoadBundle(bundleName);
            string[] names = ab.GetAllAssetNames();
            List<string> fillenames = new List<string>();
            for (int i = 0; i < names.Length; i++)
            {
                fillenames.Add(Path.GetFileNameWithoutExtension(names[i]));
            }
            return fillenames;
        }

        /// <summary>
        /// Takes one reference off each dependency and then off the bundle, which matches one
        /// LoadBundle call. A bundle that is not loaded is ignored, and so are its dependencies.
        /// </summary>
        public void ReleaseAsset(string bundleName)
        {
            if (m_bundles.ContainsKey(bundleName))
            {
                foreach (string dependency in Manifest.GetAllDependencies(bundleName))
                {
                    ReleaseBundle(dependency);
                }
                ReleaseBundle(bundleName);
            }
        }

        /// <summary>
        /// At zero, Unload(true) also destroys every object loaded from the bundle, so anything
        /// still using those assets loses them. The entry is removed, so a later load starts fresh.
        /// </summary>
        private void ReleaseBundle(string bundleName)
        {
            if (m_bundles.ContainsKey(bundleName))
            {
                BundleData bd = m_bundles[bundleName];
                bd.Count--;
                if (bd.Count <= 0)
                {
                    bd.Assets.Clear();
                    bd.AB.Unload(true);
                    m_bundles.Remove(bundleName);
                    bd = null;
                }
            }
        }
        /// <summary>
        /// 卸载未使用的AB资源
        /// </summary>
        public void UnloadUnusedAssets()
        {
            // Starts Unity's sweep of unused assets without waiting for it to finish, then forces
            // a managed garbage collection.
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }
    }

}
