// Stand-in for Unity's serializer: the plain JSON form of scenes, prefabs and assets, the
// "serialized fields are never null" rule, the deep copy behind Instantiate, and JsonUtility.
//
// A scene file is {"roots": [node, ...]}; a prefab file (.prefab) is one node:
//   {"name": "Play", "active": false, "tag": "MainCamera",
//    "components": {"RectTransform": {"sizeDelta": [300, 120]}, "Image": {"sprite": "res:UI/blank"},
//                   "Button": {"onClick": [["Canvas/Panel", "MainMenuPanel.PlayPanel"]]}},
//    "children": [node, ...]}
// Field values: numbers, strings, bools, enums by name or number, vectors and colours as arrays,
// objects for plain classes, arrays for lists. A reference is "res:Path" for a resource, or a path of
// names: from the prefab's root ("." is the root itself) or from a scene's roots. An event is a list
// of [target path, "Component.Method", optional argument].
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Serializer
    {
        static Dictionary<string, Type> types;

        internal static Type FindType(string name)
        {
            if (types == null)
            {
                types = new Dictionary<string, Type>();
                foreach (var a in Engine.ScriptAssemblies().Append(typeof(Object).Assembly))
                    foreach (var t in a.GetTypes().Where(t => typeof(Object).IsAssignableFrom(t)))
                        types[t.Name] = t;
            }
            return types.TryGetValue(name, out var type) ? type : throw new InvalidDataException("No component type " + name);
        }

        // ---------- which fields Unity serializes ----------

        static bool IsStub(Type t) => t.Assembly == typeof(Object).Assembly;

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            // Nested collections, such as a list of lists or an array of lists, pass this check,
            // while Unity's serializer skips fields of such types.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (IsStub(t) && t.IsValueType) return true;
            return t.IsSerializable && !t.IsAbstract && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t) && !typeof(IEnumerable).IsAssignableFrom(t);
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var f)) return f;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var fi in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!fi.IsNotSerialized && !fi.IsInitOnly && (IsStub(t) || fi.IsPublic || fi.IsDefined(typeof(SerializeField))) && IsSerializableType(fi.FieldType))
                        list.Add(fi);
            return fieldCache[type] = list.ToArray();
        }

        static object Create(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
            ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        /// <summary>Gives every null serialized string, list, array, event and plain class a value, as Unity's serializer does.</summary>
        internal static void FillNulls(object obj, int depth = 0)
        {
            // Filling stops after eight levels of nesting, while Unity's serializer goes down ten
            // levels.
            if (depth > 7) return;
            foreach (var f in SerializedFields(obj.GetType()))
            {
                var t = f.FieldType;
                if (f.GetValue(obj) != null || typeof(Object).IsAssignableFrom(t) || t.IsValueType) continue;
                object value = t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : Create(t);
                if (!(value is string) && !(value is IList) && !(value is UnityEventBase)) FillNulls(value, depth + 1);
                f.SetValue(obj, value);
            }
        }

        // ---------- Instantiate ----------

        internal static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            var pairs = new List<(Component, Component)>();
            var copy = CloneObjects(source, map, pairs);
            foreach (var (from, to) in pairs)
            {
                foreach (var f in SerializedFields(from.GetType())) f.SetValue(to, CloneValue(f.GetValue(from), map));
                FillNulls(to);
            }
            return copy;
        }

        static GameObject CloneObjects(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var g = new GameObject(source.name, source.transform is RectTransform) { activeSelfValue = source.activeSelf, tag = source.tag, isAsset = true };
            map[source] = g;
            map[source.transform] = g.transform;
            pairs.Add((source.transform, g.transform));
            foreach (var c in source.components.Skip(1))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObjectValue = g;
                g.components.Add(n);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (var child in source.transform.children)
            {
                var cc = CloneObjects(child.gameObject, map, pairs);
                cc.transform.parentValue = g.transform;
                g.transform.children.Add(cc.transform);
            }
            return g;
        }

        internal static object CloneValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case UnityEventBase e: return e.CloneWith(map);
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CloneValue(a.GetValue(i), map), i);
                    return arr;
                case IList l:
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var item in l) list.Add(CloneValue(item, map));
                    return list;
            }
            if (v.GetType().IsValueType) return v;
            var copy = Create(v.GetType());
            foreach (var f in SerializedFields(v.GetType())) f.SetValue(copy, CloneValue(f.GetValue(v), map));
            return copy;
        }

        // ---------- scene, prefab and asset files ----------

        sealed class Reader
        {
            public GameObject prefabRoot;
            public List<GameObject> sceneRoots;
            public readonly List<(object target, JObject values)> pending = new List<(object, JObject)>();

            public GameObject Build(JObject node)
            {
                var comps = (JObject)node["components"] ?? new JObject();
                var g = new GameObject((string)node["name"] ?? "GameObject", comps["RectTransform"] != null)
                {
                    activeSelfValue = (bool?)node["active"] ?? true, tag = (string)node["tag"] ?? "Untagged", isAsset = true
                };
                foreach (var p in comps.Properties())
                {
                    var typeName = p.Name.Split('#')[0];
                    Component c = typeName == "Transform" || typeName == "RectTransform" ? g.transform : null;
                    if (c == null)
                    {
                        c = (Component)Activator.CreateInstance(FindType(typeName), true);
                        c.gameObjectValue = g;
                        g.components.Add(c);
                    }
                    pending.Add((c, (JObject)p.Value));
                }
                foreach (JObject child in (JArray)node["children"] ?? new JArray())
                {
                    var cg = Build(child);
                    cg.transform.parentValue = g.transform;
                    g.transform.children.Add(cg.transform);
                }
                return g;
            }

            public void Finish()
            {
                foreach (var (target, values) in pending) Assign(target, values, this);
                foreach (var (target, _) in pending) FillNulls(target);
            }

            public GameObject Find(string path)
            {
                if (path == "." && prefabRoot != null) return prefabRoot;
                Transform t = null;
                var parts = path.Split('/');
                if (prefabRoot != null) t = prefabRoot.transform.Find(path);
                else
                {
                    t = sceneRoots.FirstOrDefault(r => r.name == parts[0])?.transform;
                    if (t != null && parts.Length > 1) t = t.Find(string.Join("/", parts.Skip(1)));
                }
                return t?.gameObject ?? throw new InvalidDataException("No object at " + path);
            }
        }

        internal static List<GameObject> ReadScene(string file)
        {
            var r = new Reader { sceneRoots = new List<GameObject>() };
            foreach (JObject node in (JArray)JObject.Parse(File.ReadAllText(file))["roots"]) r.sceneRoots.Add(r.Build(node));
            r.Finish();
            return r.sceneRoots;
        }

        internal static GameObject ReadPrefab(string json)
        {
            var r = new Reader();
            r.prefabRoot = r.Build(JObject.Parse(json));
            r.Finish();
            return r.prefabRoot;
        }

        internal static object ReadAsset(string json, Type type)
        {
            var asset = Create(type);
            Assign(asset, JObject.Parse(json), null);
            FillNulls(asset);
            return asset;
        }

        static void Assign(object target, JObject values, Reader r)
        {
            var type = target.GetType();
            foreach (var p in values.Properties())
            {
                var field = SerializedFields(type).FirstOrDefault(f => f.Name == p.Name);
                // Public properties with setters are filled here too, while Unity's serializer
                // reads and writes only fields.
                var prop = field == null ? type.GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public) : null;
                // A name that matches no field or settable property throws here, while Unity
                // quietly drops saved data for fields a class lacks.
                if (field == null && prop?.SetMethod == null) throw new InvalidDataException($"{type.Name} has no field {p.Name}");
                var value = Convert(p.Value, field?.FieldType ?? prop.PropertyType, r);
                if (field != null) field.SetValue(target, value);
                else prop.SetValue(target, value);
            }
        }

        static object Convert(JToken tok, Type t, Reader r)
        {
            if (tok.Type == JTokenType.Null) return null;
            if (t.IsEnum) return tok.Type == JTokenType.String ? Enum.Parse(t, (string)tok) : Enum.ToObject(t, (int)tok);
            if (t.IsPrimitive || t == typeof(string)) return tok.ToObject(t);
            if (typeof(Object).IsAssignableFrom(t)) return Reference((string)tok, t, r);
            if (typeof(UnityEventBase).IsAssignableFrom(t))
            {
                var e = (UnityEventBase)Activator.CreateInstance(t);
                foreach (JArray call in (JArray)tok)
                {
                    var parts = ((string)call[1]).Split('.');
                    e.persistent.Add(new PersistentCall
                    {
                        target = (Object)Reference((string)call[0], FindType(parts[0]), r),
                        method = parts[1],
                        argument = call.Count > 2 ? call[2].ToString() : null
                    });
                }
                return e;
            }
            if (tok is JArray arr)
            {
                if (t.IsArray)
                {
                    var a = Array.CreateInstance(t.GetElementType(), arr.Count);
                    for (int i = 0; i < arr.Count; i++) a.SetValue(Convert(arr[i], t.GetElementType(), r), i);
                    return a;
                }
                if (typeof(IList).IsAssignableFrom(t))
                {
                    var list = (IList)Activator.CreateInstance(t);
                    foreach (var item in arr) list.Add(Convert(item, t.GetGenericArguments()[0], r));
                    return list;
                }
                var f = arr.Select(x => (float)x).ToArray();
                if (t == typeof(Vector2)) return new Vector2(f[0], f[1]);
                if (t == typeof(Vector3)) return new Vector3(f[0], f[1], f.Length > 2 ? f[2] : 0);
                if (t == typeof(Color)) return new Color(f[0], f[1], f[2], f.Length > 3 ? f[3] : 1);
                if (t == typeof(Quaternion)) return Quaternion.Euler(f[0], f[1], f[2]);
                if (t == typeof(Rect)) return new Rect(f[0], f[1], f[2], f[3]);
                throw new InvalidDataException("Cannot read an array as " + t.Name);
            }
            var obj = Create(t);
            Assign(obj, (JObject)tok, r);
            return obj;
        }

        static object Reference(string path, Type t, Reader r)
        {
            if (path.StartsWith("res:"))
            {
                var asset = Resources.Load(path.Substring(4), typeof(Component).IsAssignableFrom(t) ? typeof(GameObject) : t);
                if (asset == null) throw new InvalidDataException("No resource " + path);
                return typeof(Component).IsAssignableFrom(t) ? ((GameObject)asset).GetComponent(t) : asset;
            }
            var g = r.Find(path);
            return t == typeof(GameObject) || t == typeof(Object) ? g : g.GetComponent(t) ?? throw new InvalidDataException($"No {t.Name} on {path}");
        }

        // ---------- JsonUtility ----------

        internal sealed class UnityContract : DefaultContractResolver
        {
            protected override JsonContract CreateContract(Type t)
            {
                if (typeof(IDictionary).IsAssignableFrom(t)) return new JsonObjectContract(t);
                var c = base.CreateContract(t);
                if (c is JsonObjectContract && typeof(ISerializationCallbackReceiver).IsAssignableFrom(t))
                {
                    c.OnDeserializedCallbacks.Add((o, _) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
                    c.OnSerializingCallbacks.Add((o, _) => ((ISerializationCallbackReceiver)o).OnBeforeSerialize());
                }
                return c;
            }

            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization ms) =>
                SerializedFields(type).Select(f =>
                {
                    var p = CreateProperty(f, ms);
                    p.Readable = p.Writable = true;
                    return p;
                }).ToList();
        }

        internal static readonly JsonSerializerSettings jsonSettings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContract(),
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    /// <summary>Fields only (public or [SerializeField]), enums as numbers, no dictionaries.</summary>
    public static class JsonUtility
    {
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type) => JsonConvert.DeserializeObject(json, type, Serializer.jsonSettings);
        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj, Serializer.jsonSettings);
    }
}
