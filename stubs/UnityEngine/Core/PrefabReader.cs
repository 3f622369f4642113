// Stand-in for the Unity engine (UnityEngine): reads a prefab description, a plain JSON file:
//   { "name": "X", "position": [x, y, z], "rotation": [x, y, z] (euler degrees),
//     "scale": [x, y, z], "layer": "UI" or 5, "tag": "MainCamera", "active": true,
//     "components": [ { "type": "UnityEngine.BoxCollider", "fields": { "size": [1, 2, 3] } } ],
//     "children": [ { ...the same... } ] }
// Every key is optional. A component type is a full type name looked up in every loaded assembly
// (the game's types live in assembly CellWar; "BoxCollider" alone means UnityEngine.BoxCollider).
// A field (or property) value is a number, bool, string, enum name, an array for a vector, color
// or quaternion, an array for an array or list, or, for a reference to an object, the path of an
// object inside the prefab ("" is the root, "a/b" a descendant), taking the component of the
// field's type there; for an asset (not a component) the string names a blank asset of that
// type. The objects are lenient (see GameObject.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal static class PrefabReader
    {
        private static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

        internal static GameObject Read(string file, string name)
        {
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
            {
                List<KeyValuePair<Component, JsonElement>> fields = new List<KeyValuePair<Component, JsonElement>>();
                GameObject root = Build(doc.RootElement, null, name, fields);
                foreach (KeyValuePair<Component, JsonElement> p in fields)
                {
                    SetFields(p.Key, p.Value, root);
                }
                return root;
            }
        }

        private static GameObject Build(JsonElement e, Transform parent, string defaultName, List<KeyValuePair<Component, JsonElement>> fields)
        {
            JsonElement v;
            string name = e.TryGetProperty("name", out v) ? v.GetString() : defaultName;
            GameObject go = new GameObject(name, false);
            go.m_lenient = true;
            if ((object)parent != null)
            {
                go.m_transform.m_parent = parent;
                parent.m_children.Add(go.m_transform);
            }
            if (e.TryGetProperty("layer", out v))
            {
                go.layer = v.ValueKind == JsonValueKind.Number ? v.GetInt32() : LayerMask.NameToLayer(v.GetString());
            }
            if (e.TryGetProperty("tag", out v))
            {
                go.tag = v.GetString();
            }
            if (e.TryGetProperty("active", out v))
            {
                go.SetActiveSilently(v.GetBoolean());
            }
            if (e.TryGetProperty("components", out v))
            {
                foreach (JsonElement c in v.EnumerateArray())
                {
                    Type t = ResolveType(c.GetProperty("type").GetString());
                    Component comp = go.AddComponent(t);
                    JsonElement f;
                    if (c.TryGetProperty("fields", out f))
                    {
                        fields.Add(new KeyValuePair<Component, JsonElement>(comp, f));
                    }
                }
            }
            // the pose after the components, since a RectTransform replaces the Transform
            Transform tr = go.m_transform;
            if (e.TryGetProperty("position", out v))
            {
                tr.m_localPosition = (Vector3)Convert(v, typeof(Vector3), null);
            }
            if (e.TryGetProperty("rotation", out v))
            {
                tr.m_localRotation = Quaternion.Euler((Vector3)Convert(v, typeof(Vector3), null));
            }
            if (e.TryGetProperty("scale", out v))
            {
                tr.m_localScale = (Vector3)Convert(v, typeof(Vector3), null);
            }
            if (e.TryGetProperty("children", out v))
            {
                foreach (JsonElement c in v.EnumerateArray())
                {
                    Build(c, tr, "GameObject", fields);
                }
            }
            return go;
        }

        internal static Type ResolveType(string name)
        {
            Type t;
            if (s_types.TryGetValue(name, out t))
            {
                return t;
            }
            foreach (string candidate in new[] { name, "UnityEngine." + name })
            {
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    t = a.GetType(candidate, false);
                    if (t != null)
                    {
                        s_types[name] = t;
                        return t;
                    }
                }
            }
            throw new InvalidDataException("prefab description: no component type " + name);
        }

        private static void SetFields(Component comp, JsonElement fields, GameObject root)
        {
            foreach (JsonProperty p in fields.EnumerateObject())
            {
                MemberInfo m = Member(comp.GetType(), p.Name);
                if (m == null)
                {
                    throw new InvalidDataException("prefab description: " + comp.GetType() + " has no field " + p.Name);
                }
                if (m is FieldInfo f)
                {
                    f.SetValue(comp, Convert(p.Value, f.FieldType, root));
                }
                else
                {
                    PropertyInfo pi = (PropertyInfo)m;
                    pi.SetValue(comp, Convert(p.Value, pi.PropertyType, root));
                }
            }
        }

        private static MemberInfo Member(Type type, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, flags);
                if (f != null)
                {
                    return f;
                }
                PropertyInfo p = t.GetProperty(name, flags);
                if (p != null && p.CanWrite)
                {
                    return p;
                }
            }
            return null;
        }

        private static float F(JsonElement a, int i)
        {
            return a.GetArrayLength() > i ? a[i].GetSingle() : 0f;
        }

        private static object Convert(JsonElement v, Type type, GameObject root)
        {
            if (v.ValueKind == JsonValueKind.Null)
            {
                return null;
            }
            if (type == typeof(string)) return v.GetString();
            if (type == typeof(bool)) return v.GetBoolean();
            if (type.IsEnum) return v.ValueKind == JsonValueKind.Number ? Enum.ToObject(type, v.GetInt32()) : Enum.Parse(type, v.GetString());
            if (type.IsPrimitive) return System.Convert.ChangeType(v.GetDouble(), type, CultureInfo.InvariantCulture);
            if (type == typeof(Vector2)) return new Vector2(F(v, 0), F(v, 1));
            if (type == typeof(Vector3)) return new Vector3(F(v, 0), F(v, 1), F(v, 2));
            if (type == typeof(Vector4)) return new Vector4(F(v, 0), F(v, 1), F(v, 2), F(v, 3));
            if (type == typeof(Quaternion)) return Quaternion.Euler(F(v, 0), F(v, 1), F(v, 2));
            if (type == typeof(Color)) return new Color(F(v, 0), F(v, 1), F(v, 2), v.GetArrayLength() > 3 ? F(v, 3) : 1f);
            if (type.IsArray)
            {
                Type et = type.GetElementType();
                Array a = Array.CreateInstance(et, v.GetArrayLength());
                for (int i = 0; i < a.Length; i++)
                {
                    a.SetValue(Convert(v[i], et, root), i);
                }
                return a;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = type.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(type);
                foreach (JsonElement x in v.EnumerateArray())
                {
                    list.Add(Convert(x, et, root));
                }
                return list;
            }
            if (typeof(Object).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
            {
                // an asset the prefab refers to (an animator controller...): a blank one of that name
                Object asset = (Object)Activator.CreateInstance(type);
                asset.name = v.GetString();
                return asset;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                Transform t = root.m_transform.FindNoCreate(v.GetString()) ?? root.m_transform.Find(v.GetString());
                if (type == typeof(GameObject))
                {
                    return t.gameObject;
                }
                return t.gameObject.GetComponent(type);
            }
            return JsonSerializer.Deserialize(v.GetRawText(), type, new JsonSerializerOptions { IncludeFields = true });
        }
    }
}
