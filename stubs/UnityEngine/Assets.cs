// Stand-in for Unity's engine (UnityEngine.dll): Resources.Load over the files of src/Resources (the
// extension gives the asset's kind), the prefab file format, and Instantiate's deep copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class Texture : Object { }

    public class Texture2D : Texture { }

    public class Material : Object { }

    public sealed class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public static class Resources
    {
        internal static string s_Root = string.Empty;
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        internal static void Reset()
        {
            s_Cache.Clear();
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        /// <summary>The asset at path (no extension) if it is of the type asked, else null.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            // The file is looked up on disk under s_Root, and the first file whose name without
            // extension matches is taken whatever its kind, so a same-named asset of another type
            // makes the load give null, where Unity would return the asset of the asked type.
            string file = FindFile(path);
            if (file == null)
            {
                return null;
            }
            if (!s_Cache.TryGetValue(file, out Object asset))
            {
                asset = LoadFile(file);
                s_Cache[file] = asset;
            }
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        static string FindFile(string path)
        {
            string full = Path.Combine(s_Root, path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir))
            {
                return null;
            }
            string name = Path.GetFileName(full);
            foreach (string f in Directory.GetFiles(dir))
            {
                if (Path.GetFileNameWithoutExtension(f) == name)
                {
                    return f;
                }
            }
            return null;
        }

        static Object LoadFile(string file)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".prefab":
                    return Prefab.Load(file);
                case ".mat":
                    return new Material { name = name };
                case ".wav":
                    return new AudioClip { name = name, length = WavLength(file) };
                // Every extension other than .prefab, .mat and .wav gives an empty Sprite named
                // after the file; Unity picks the asset type by the file's importer, for example a
                // TextAsset for a .txt file.
                default:
                    return new Sprite { name = name };
            }
        }

        static float WavLength(string file)
        {
            byte[] b = File.ReadAllBytes(file);
            if (b.Length < 44)
            {
                return 0;
            }
            // The clip length comes from the WAV header alone: the bytes after a 44-byte header
            // divided by the byte rate at offset 28, so 88244 bytes at 88200 bytes a second give 1
            // second; Unity decodes the audio itself.
            int byteRate = BitConverter.ToInt32(b, 28);
            return byteRate > 0 ? (b.Length - 44) / (float)byteRate : 0;
        }
    }

    /// <summary>Reads prefab files: JSON objects with name, active, tag, layer, position, rotation,
    /// scale, components (type plus field values) and children.</summary>
    internal static class Prefab
    {
        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

        internal static GameObject Load(string file)
        {
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
            {
                List<KeyValuePair<Component, JsonElement>> fields = new List<KeyValuePair<Component, JsonElement>>();
                GameObject root = Build(doc.RootElement, null, fields, file);
                foreach (KeyValuePair<Component, JsonElement> f in fields)
                {
                    foreach (JsonProperty p in f.Value.EnumerateObject())
                    {
                        if (p.Name != "type")
                        {
                            SetMember(f.Key, p.Name, p.Value, root, file);
                        }
                    }
                }
                return root;
            }
        }

        static GameObject Build(JsonElement e, Transform parent, List<KeyValuePair<Component, JsonElement>> fields, string file)
        {
            bool rect = false;
            if (e.TryGetProperty("components", out JsonElement comps))
            {
                foreach (JsonElement c in comps.EnumerateArray())
                {
                    rect |= c.GetProperty("type").GetString() == "RectTransform";
                }
            }
            string name = e.TryGetProperty("name", out JsonElement n) ? n.GetString() : Path.GetFileNameWithoutExtension(file);
            GameObject go = new GameObject(name, true, rect);
            if (parent != null)
            {
                go.m_Transform.m_Parent = parent;
                parent.m_Children.Add(go.m_Transform);
            }
            if (e.TryGetProperty("active", out JsonElement active)) go.m_ActiveSelf = active.GetBoolean();
            if (e.TryGetProperty("tag", out JsonElement tag))
            {
                go.tag = tag.GetString();
                if (!LayerMask.s_Tags.Contains(go.tag)) Debug.LogError("Tag: " + go.tag + " is not defined.");
            }
            if (e.TryGetProperty("layer", out JsonElement layer))
            {
                go.layer = layer.ValueKind == JsonValueKind.Number ? layer.GetInt32() : LayerMask.NameToLayer(layer.GetString());
            }
            if (e.TryGetProperty("position", out JsonElement pos)) go.m_Transform.m_LocalPosition = (Vector3)Convert(pos, typeof(Vector3), null, null);
            if (e.TryGetProperty("rotation", out JsonElement rot)) go.m_Transform.m_LocalRotation = Quaternion.Euler((Vector3)Convert(rot, typeof(Vector3), null, null));
            if (e.TryGetProperty("scale", out JsonElement scale)) go.m_Transform.m_LocalScale = (Vector3)Convert(scale, typeof(Vector3), null, null);
            if (e.TryGetProperty("components", out comps))
            {
                foreach (JsonElement c in comps.EnumerateArray())
                {
                    string typeName = c.GetProperty("type").GetString();
                    Component comp;
                    if (typeName == "RectTransform" || typeName == "Transform")
                    {
                        comp = go.m_Transform;
                    }
                    else
                    {
                        Type t = FindType(typeName);
                        if (t == null)
                        {
                            Debug.LogError("The referenced script (" + typeName + ") on " + name + " is missing!");
                            continue;
                        }
                        comp = (Component)Activator.CreateInstance(t, true);
                        comp.m_GameObject = go;
                        go.m_Components.Add(comp);
                    }
                    fields.Add(new KeyValuePair<Component, JsonElement>(comp, c));
                }
            }
            if (e.TryGetProperty("children", out JsonElement children))
            {
                foreach (JsonElement child in children.EnumerateArray())
                {
                    Build(child, go.m_Transform, fields, file);
                }
            }
            return go;
        }

        /// <summary>A component class by name, from the loaded assemblies (the game's and the engine's).</summary>
        internal static Type FindType(string name)
        {
            lock (s_Types)
            {
                if (s_Types.TryGetValue(name, out Type cached))
                {
                    return cached;
                }
                Type found = null;
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try
                    {
                        types = a.GetTypes();
                    }
                    catch (ReflectionTypeLoadException ex)
                    {
                        types = Array.FindAll(ex.Types, t => t != null);
                    }
                    foreach (Type t in types)
                    {
                        if ((t.FullName == name || t.Name == name) && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
                        {
                            found = t;
                            break;
                        }
                    }
                    if (found != null)
                    {
                        break;
                    }
                }
                if (found != null)
                {
                    s_Types[name] = found;
                }
                return found;
            }
        }

        static void SetMember(Component c, string member, JsonElement value, GameObject root, string file)
        {
            for (Type t = c.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                PropertyInfo p = t.GetProperty(member, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public);
                if (p != null && typeof(UnityEventBase).IsAssignableFrom(p.PropertyType))
                {
                    AddPersistentCalls((UnityEventBase)p.GetValue(c), value, root);
                    return;
                }
                if (p != null && p.CanWrite)
                {
                    p.SetValue(c, Convert(value, p.PropertyType, root, file));
                    return;
                }
                FieldInfo f = t.GetField(member, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f != null)
                {
                    f.SetValue(c, Convert(value, f.FieldType, root, file));
                    return;
                }
            }
            Debug.LogError(file + ": " + c.GetType().Name + " has no member " + member);
        }

        static void AddPersistentCalls(UnityEventBase ev, JsonElement calls, GameObject root)
        {
            foreach (JsonElement call in calls.EnumerateArray())
            {
                GameObject target = ResolvePath(root, call.GetProperty("target").GetString());
                string component = call.GetProperty("component").GetString();
                Object obj = component == "GameObject" ? (Object)target : target.GetComponent(FindType(component));
                object arg = null;
                if (call.TryGetProperty("arg", out JsonElement a))
                {
                    arg = a.ValueKind == JsonValueKind.String ? a.GetString()
                        : a.ValueKind == JsonValueKind.Number ? (object)a.GetSingle() : a.GetBoolean();
                }
                ev.m_PersistentCalls.Add(new PersistentCall { target = obj, methodName = call.GetProperty("method").GetString(), argument = arg });
            }
        }

        static GameObject ResolvePath(GameObject root, string path)
        {
            if (path == "." || path == string.Empty)
            {
                return root;
            }
            Transform t = root.transform.Find(path);
            if (t == null)
            {
                throw new ArgumentException("no object " + path + " in prefab " + root.name);
            }
            return t.gameObject;
        }

        static float F(JsonElement e)
        {
            return e.ValueKind == JsonValueKind.String ? float.Parse(e.GetString(), CultureInfo.InvariantCulture) : e.GetSingle();
        }

        internal static object Convert(JsonElement v, Type type, GameObject root, string file)
        {
            if (type == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (type == typeof(int)) return (int)F(v);
            if (type == typeof(float)) return F(v);
            if (type == typeof(double)) return (double)F(v);
            if (type == typeof(bool)) return v.GetBoolean();
            if (type.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString()) : Enum.ToObject(type, v.GetInt32());
            if (type == typeof(Vector2)) return new Vector2(F(v[0]), F(v[1]));
            if (type == typeof(Vector3)) return new Vector3(F(v[0]), F(v[1]), v.GetArrayLength() > 2 ? F(v[2]) : 0);
            if (type == typeof(Color))
            {
                if (v.ValueKind == JsonValueKind.String)
                {
                    string hex = v.GetString().TrimStart('#');
                    Func<int, float> ch = i => int.Parse(hex.Substring(i, 2), NumberStyles.HexNumber) / 255f;
                    return new Color(ch(0), ch(2), ch(4), hex.Length >= 8 ? ch(6) : 1);
                }
                return new Color(F(v[0]), F(v[1]), F(v[2]), v.GetArrayLength() > 3 ? F(v[3]) : 1);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (v.ValueKind == JsonValueKind.Null) return null;
                if (v.ValueKind == JsonValueKind.Object)
                {
                    string asset = v.GetProperty("asset").GetString();
                    Object loaded = Resources.Load(asset, type);
                    if (loaded == null) Debug.LogError(file + ": no asset " + asset);
                    return loaded;
                }
                GameObject go = ResolvePath(root, v.GetString());
                if (type == typeof(GameObject)) return go;
                Component comp = go.GetComponent(type);
                if (comp == null) Debug.LogError(file + ": " + v.GetString() + " has no " + type.Name);
                return comp;
            }
            if (type.IsArray)
            {
                Array arr = Array.CreateInstance(type.GetElementType(), v.GetArrayLength());
                for (int i = 0; i < arr.Length; i++) arr.SetValue(Convert(v[i], type.GetElementType(), root, file), i);
                return arr;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (JsonElement item in v.EnumerateArray()) list.Add(Convert(item, type.GetGenericArguments()[0], root, file));
                return list;
            }
            throw new NotSupportedException(file + ": values of type " + type.Name + " are not read from prefab files");
        }
    }

    /// <summary>Instantiate: copies the object and its children, and each component's serialized
    /// fields; references inside the copied tree point at the copies.</summary>
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool sceneObject)
        {
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            bool wasSuspended = Runtime.s_Suspended;
            Runtime.s_Suspended = true;
            GameObject copy;
            try
            {
                copy = CloneTree(src, null, map);
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Key is Component from)
                    {
                        CopyFields(from, (Component)pair.Value, map);
                    }
                }
                if (!sceneObject)
                {
                    // Unity appends (Clone) to the name of every instantiated object; here a call
                    // with sceneObject set keeps the source's name.
                    copy.name = src.name + "(Clone)";
                }
                if (parent == null && src.transform.parent != null)
                {
                    copy.m_Transform.m_LocalPosition = src.transform.position;
                    copy.m_Transform.m_LocalRotation = src.transform.rotation;
                }
                Runtime.AddRoot(copy);
                if (parent != null)
                {
                    copy.transform.SetParent(parent, false);
                }
            }
            finally
            {
                Runtime.s_Suspended = wasSuspended;
                if (!wasSuspended)
                {
                    Runtime.s_PendingActivation.Clear();
                }
            }
            if (copy.activeInHierarchy)
            {
                Runtime.Activate(copy);
            }
            return original is GameObject ? copy : map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name, true, src.transform is RectTransform);
            go.m_IsAsset = false;
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            map[src] = go;
            map[src.transform] = go.transform;
            if (parent != null)
            {
                go.m_Transform.m_Parent = parent;
                parent.m_Children.Add(go.m_Transform);
            }
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_GameObject = go;
                go.m_Components.Add(copy);
                map[c] = copy;
                Runtime.Register(copy);
            }
            foreach (Transform child in src.transform.m_Children)
            {
                CloneTree(child.gameObject, go.m_Transform, map);
            }
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly)
                    {
                        continue;
                    }
                    if (!engine && ((!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || !Serializable(f.FieldType)))
                    {
                        continue;
                    }
                    f.SetValue(to, CloneValue(f.GetValue(from), map));
                }
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.Namespace == "UnityEngine" && t.IsValueType) return true;
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object CloneValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return value;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            if (value is Array arr)
            {
                Array copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CloneValue(arr.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(CloneValue(item, map));
                return copy;
            }
            if (value is UnityEventBase ev)
            {
                UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(ev.GetType(), true);
                foreach (PersistentCall call in ev.m_PersistentCalls)
                {
                    copy.m_PersistentCalls.Add(new PersistentCall { target = (Object)CloneValue(call.target, map), methodName = call.methodName, argument = call.argument });
                }
                return copy;
            }
            if (value is Delegate)
            {
                return null;
            }
            // Other serializable class values get a shallow MemberwiseClone, so lists and Unity
            // objects inside them stay shared with the source and are not remapped to the copies;
            // Unity's serializer copies such nested values field by field.
            return typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
        }
    }
}
