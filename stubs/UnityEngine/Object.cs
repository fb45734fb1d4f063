// Stand-in for UnityEngine.Object, GameObject and Component: destroyed objects, and components made
// with new (on no GameObject), compare equal to null,
// Destroy takes effect at the end of the frame, Instantiate deep-copies a hierarchy.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal string objectName = "";
        [NonSerialized] internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        static bool IsNull(Object o) => o is null || o.destroyed || o is Component { gameObjectValue: null };

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o == null);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => $"{name} ({GetType().Name})";

        public static void Destroy(Object obj) => Engine.QueueDestroy(obj);
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object target) => Engine.KeepOnLoad(target);

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original, null, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            (T)Instantiate((Object)original, parent, worldPositionStays);

        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = Serializer.CloneHierarchy(source, map);
            copy.name = source.name + "(Clone)";
            if (parent == null) Engine.AddRoot(copy);
            else copy.transform.SetParent(parent, worldPositionStays);
            Engine.Activate(copy);
            return map[original];
        }

        /// <summary>Every live object of this type (arrays typed by it, as Unity returns them).</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = Engine.AllObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => type == typeof(GameObject) ? new Object[] { g } : g.components.Where(type.IsInstanceOfType).ToArray()).ToArray();
            var arr = Array.CreateInstance(type, found.Length);
            Array.Copy(found, arr, found.Length);
            return (Object[])arr;
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeSelfValue = true;
        [NonSerialized] internal bool isAsset;
        [NonSerialized] internal bool keepOnLoad;
        /// <summary>
        /// This stub accepts any string as a tag, while Unity throws when a tag that is not defined
        /// in the project is assigned.
        /// </summary>
        public string tag = "Untagged";

        public GameObject(string name) : this(name, false) { Engine.AddRoot(this); }

        internal GameObject(string name, bool rect)
        {
            objectName = name;
            var t = rect ? new RectTransform() : new Transform();
            t.gameObjectValue = this;
            components.Add(t);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => !isAsset && !destroyed && activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool CompareTag(string t) => tag == t;

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            var before = Engine.ActiveSet(this);
            activeSelfValue = value;
            Engine.ActivationChanged(this, before);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObjectValue = this;
            components.Add(c);
            Serializer.FillNulls(c);
            if (activeInHierarchy) Engine.Wake(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy && !isAsset) return default;
            var c = GetComponent<T>();
            if (c != null) return c;
            foreach (Transform child in transform)
            {
                if (!child.gameObject.activeSelf) continue;
                var found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }

        public T GetComponentInParent<T>()
        {
            // Parents are searched whether or not they are active, while Unity's
            // GetComponentInParent without includeInactive only returns a component found on an
            // active object.
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        /// <summary>The active object with this name, or at this path of names joined by '/'.</summary>
        public static GameObject Find(string name)
        {
            foreach (var g in Engine.AllObjects())
                if (g.activeInHierarchy && (name.Contains('/') ? Engine.PathOf(g).EndsWith(name.TrimStart('/')) : g.name == name))
                    return g;
            return null;
        }

        /// <summary>Calls the named method on every behaviour of this object that has it.</summary>
        internal void SendMessage(string methodName, object value)
        {
            // If no component has the method, this stub does nothing, while Unity's SendMessage
            // logs an error by default when nothing receives the message.
            foreach (var c in components.ToArray())
            {
                var m = c.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                if (m != null) Engine.Call(() => m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value }), c);
            }
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject gameObjectValue;
        public GameObject gameObject => gameObjectValue;
        public Transform transform => gameObjectValue?.transform;
        public override string name { get => gameObjectValue?.name; set => gameObjectValue.name = value; }
        public T GetComponent<T>() => gameObjectValue.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObjectValue.GetComponentInChildren<T>();
        public T GetComponentInParent<T>() => gameObjectValue.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        [SerializeField] internal bool enabledValue = true;

        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (gameObjectValue != null && gameObjectValue.activeInHierarchy && this is MonoBehaviour mb)
                    Engine.EnabledChanged(mb, value);
            }
        }

        public bool isActiveAndEnabled => enabledValue && gameObjectValue != null && gameObjectValue.activeInHierarchy;
    }
}
