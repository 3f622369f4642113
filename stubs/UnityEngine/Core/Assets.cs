// Stand-in for the Unity engine (UnityEngine): assets. Resources.Load reads under
// Application.dataPath + "/Resources"; AssetBundle.LoadFromFile takes a FOLDER as a bundle.
// In either place an asset is a file found by its name without extension (case-insensitive):
//   - "<name>.prefab": a prefab description in plain JSON, loaded as a GameObject (PrefabReader.cs);
//   - any other file: a TextAsset (text, bytes), or, when another type is asked for (Sprite,
//     Material, AudioClip...), a blank object of that type named after the file;
//   - a missing bundle, file or manifest: a blank placeholder of the asked type (a blank lenient
//     GameObject for GameObject; see GameObject.cs), never null.
// A bundle's manifest is the asset "AssetBundleManifest" in the manifest bundle folder: a JSON
// object mapping a bundle name to the array of its dependencies; a missing one lists none.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] m_bytes;

        public TextAsset() : this(string.Empty)
        {
        }

        public TextAsset(string text)
        {
            m_bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
        }

        internal TextAsset(byte[] bytes)
        {
            m_bytes = bytes;
        }

        public byte[] bytes { get { return m_bytes; } }

        public string text
        {
            get
            {
                int skip = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_bytes, skip, m_bytes.Length - skip);
            }
        }

        public override string ToString()
        {
            return text;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)AssetFiles.Blank(typeof(T), typeof(T).Name);
        }
    }

    /// <summary>Finding and loading asset files in a folder.</summary>
    internal static class AssetFiles
    {
        internal const string PrefabExtension = ".prefab";

        internal static IEnumerable<string> All(string folder)
        {
            if (!Directory.Exists(folder))
            {
                return Enumerable.Empty<string>();
            }
            return Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal);
        }

        internal static string AssetName(string file)
        {
            return Path.GetFileNameWithoutExtension(file);
        }

        private static bool IsPrefab(string file)
        {
            return string.Equals(Path.GetExtension(file), PrefabExtension, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The file for the asset name that can give a T (null if none).</summary>
        internal static string Find(IEnumerable<string> files, string name, Type type)
        {
            foreach (string f in files)
            {
                if (string.Equals(AssetName(f), name, StringComparison.OrdinalIgnoreCase) && Gives(f, type))
                {
                    return f;
                }
            }
            return null;
        }

        private static bool Gives(string file, Type type)
        {
            if (IsPrefab(file))
            {
                return type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type);
            }
            return type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type);
        }

        /// <summary>Loads a file as its natural kind (prefab: GameObject, else TextAsset) or as a blank T.</summary>
        internal static Object Load(string file, Type type)
        {
            string name = AssetName(file);
            if (IsPrefab(file))
            {
                GameObject go = PrefabReader.Read(file, name);
                return typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : go;
            }
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                return new TextAsset(File.ReadAllBytes(file)) { name = name };
            }
            return Blank(type, name);
        }

        /// <summary>A blank placeholder of the type: a lenient asset GameObject, or a new object.</summary>
        internal static Object Blank(Type type, string name)
        {
            if (type == typeof(GameObject) || type == typeof(Object) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = new GameObject(name, false);
                go.m_lenient = true;
                go.AddComponent(typeof(RectTransform));
                return type == typeof(GameObject) || type == typeof(Object) ? (Object)go : go.GetComponent(type);
            }
            if (type == typeof(TextAsset))
            {
                return new TextAsset(string.Empty) { name = name };
            }
            Object o;
            if (type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                o = (Object)Activator.CreateInstance(type, true);
            }
            else
            {
                o = (Object)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                o.NewInstanceId();
            }
            o.name = name;
            return o;
        }

        internal static bool IsBlankable(Type type)
        {
            return !type.IsAbstract && !type.IsInterface && typeof(Object).IsAssignableFrom(type);
        }
    }

    public static class Resources
    {
        private static string Root { get { return Application.dataPath + "/Resources"; } }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string dir = Path.GetDirectoryName(path.Replace('\\', '/'));
            string name = Path.GetFileName(path);
            string folder = string.IsNullOrEmpty(dir) ? Root : Root + "/" + dir;
            string[] files = Directory.Exists(folder) ? Directory.GetFiles(folder) : new string[0];
            string file = AssetFiles.Find(files.OrderBy(f => f, StringComparer.Ordinal), name, systemTypeInstance);
            if (file != null)
            {
                return AssetFiles.Load(file, systemTypeInstance);
            }
            return AssetFiles.IsBlankable(systemTypeInstance) || systemTypeInstance == typeof(Object) ? AssetFiles.Blank(systemTypeInstance, name) : null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return Array.ConvertAll(LoadAll(path, typeof(T)), o => (T)o);
        }

        /// <summary>
        /// Every asset under the folder path that can give the type (MoonSharp's script loader
        /// asks for the TextAssets this way when it finds the engine).
        /// </summary>
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            List<Object> list = new List<Object>();
            foreach (string f in AssetFiles.All(Root + "/" + path))
            {
                if (AssetFiles.Find(new[] { f }, AssetFiles.AssetName(f), systemTypeInstance) != null)
                {
                    list.Add(AssetFiles.Load(f, systemTypeInstance));
                }
            }
            return list.ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation { m_isDone = true };
        }
    }

    public class AssetBundleManifest : Object
    {
        internal Dictionary<string, string[]> m_dependencies = new Dictionary<string, string[]>();

        public string[] GetAllDependencies(string assetBundleName)
        {
            string[] deps;
            return m_dependencies.TryGetValue(assetBundleName, out deps) ? (string[])deps.Clone() : new string[0];
        }
    }

    public sealed class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public sealed class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }

        public Object[] allAssets { get; internal set; }
    }

    /// <summary>A folder taken as a bundle (see the file comment).</summary>
    public sealed class AssetBundle : Object
    {
        private string m_folder;
        private readonly Dictionary<string, Object> m_loaded = new Dictionary<string, Object>();

        private AssetBundle()
        {
        }

        public static AssetBundle LoadFromFile(string path)
        {
            string folder = Path.GetFullPath(path);
            if (!Directory.Exists(folder))
            {
                Debug.LogWarning("AssetBundle stand-in: no bundle folder " + path + "; its assets are blank");
            }
            return new AssetBundle { m_folder = folder, name = Path.GetFileName(folder.TrimEnd('/', '\\')) };
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            return new AssetBundleCreateRequest { assetBundle = LoadFromFile(path), m_isDone = true };
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return (T)LoadAsset(name, typeof(T));
        }

        public Object LoadAsset(string name)
        {
            return LoadAsset(name, typeof(Object));
        }

        public Object LoadAsset(string name, Type type)
        {
            string key = type.FullName + "|" + name.ToLowerInvariant();
            Object o;
            if (m_loaded.TryGetValue(key, out o) && o)
            {
                return o;
            }
            if (type == typeof(AssetBundleManifest))
            {
                o = ReadManifest(name);
            }
            else
            {
                string file = AssetFiles.Find(AssetFiles.All(m_folder), Path.GetFileName(name), type);
                o = file != null ? AssetFiles.Load(file, type) : AssetFiles.Blank(type, Path.GetFileName(name));
            }
            m_loaded[key] = o;
            return o;
        }

        private AssetBundleManifest ReadManifest(string name)
        {
            AssetBundleManifest m = new AssetBundleManifest { name = name };
            string file = AssetFiles.Find(AssetFiles.All(m_folder), name, typeof(TextAsset));
            if (file != null)
            {
                m.m_dependencies = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(file)) ?? m.m_dependencies;
            }
            return m;
        }

        public AssetBundleRequest LoadAssetAsync(string name)
        {
            return new AssetBundleRequest { asset = LoadAsset(name), m_isDone = true };
        }

        public T[] LoadAllAssets<T>() where T : Object
        {
            List<T> list = new List<T>();
            foreach (Object o in LoadAll(typeof(T)))
            {
                list.Add((T)o);
            }
            return list.ToArray();
        }

        private List<Object> LoadAll(Type type)
        {
            List<Object> list = new List<Object>();
            foreach (string f in AssetFiles.All(m_folder))
            {
                string n = AssetFiles.AssetName(f);
                if (AssetFiles.Find(new[] { f }, n, type) != null)
                {
                    list.Add(LoadAsset(n, type));
                }
            }
            return list;
        }

        public AssetBundleRequest LoadAllAssetsAsync<T>() where T : Object
        {
            return new AssetBundleRequest { allAssets = LoadAll(typeof(T)).ToArray(), m_isDone = true };
        }

        /// <summary>Asset paths as Unity gives them: lower case, under "assets/".</summary>
        public string[] GetAllAssetNames()
        {
            List<string> names = new List<string>();
            foreach (string f in AssetFiles.All(m_folder))
            {
                names.Add(("assets/" + Path.GetRelativePath(m_folder, f).Replace('\\', '/')).ToLowerInvariant());
            }
            return names.ToArray();
        }

        /// <summary>Frees the bundle; with true the objects loaded from it are destroyed too.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (Object o in m_loaded.Values)
                {
                    if (o)
                    {
                        DestroyImmediate(o);
                    }
                }
            }
            m_loaded.Clear();
            m_destroyed = true;
        }
    }
}
