// Stand-in for the Unity engine (UnityEngine): PlayerPrefs, kept in memory and written (as JSON)
// to Application.persistentDataPath + "/PlayerPrefs.json" on every Set, DeleteKey and Save.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Keeps each key as a pair of type name and invariant-culture text in a dictionary that is
    /// read lazily from a JSON file on first use. A Get returns the stored text only when the
    /// stored type matches the requested one, and otherwise returns the default.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string[]> s_values;

        private static string FilePath { get { return Application.persistentDataPath + "/PlayerPrefs.json"; } }

        private static Dictionary<string, string[]> Values
        {
            get
            {
                if (s_values == null)
                {
                    s_values = new Dictionary<string, string[]>();
                    string path = FilePath;
                    if (File.Exists(path))
                    {
                        try
                        {
                            s_values = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(path)) ?? s_values;
                        }
                        catch (JsonException e)
                        {
                            Debug.LogWarning("PlayerPrefs: unreadable " + path + ": " + e.Message);
                        }
                    }
                }
                return s_values;
            }
        }

        private static void Set(string key, string type, string value)
        {
            Values[key] = new[] { type, value };
            // Rewrites the whole file on every Set, unlike Unity, which holds changes in memory
            // until Save is called or the application quits.
            Save();
        }

        private static string Get(string key, string type)
        {
            string[] v;
            return Values.TryGetValue(key, out v) && v.Length == 2 && v[0] == type ? v[1] : null;
        }

        public static void SetInt(string key, int value) { Set(key, "int", value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, "string", value ?? string.Empty); }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue)
        {
            string v = Get(key, "int");
            return v != null ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }

        public static float GetFloat(string key, float defaultValue)
        {
            string v = Get(key, "float");
            return v != null ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, string.Empty); }

        public static string GetString(string key, string defaultValue)
        {
            return Get(key, "string") ?? defaultValue;
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key))
            {
                Save();
            }
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            if (s_values != null)
            {
                File.WriteAllText(FilePath, JsonSerializer.Serialize(s_values));
            }
        }

        /// <summary>Forgets the values in memory; the next use reads the file again.</summary>
        internal static void ResetMemory()
        {
            s_values = null;
        }
    }
}
