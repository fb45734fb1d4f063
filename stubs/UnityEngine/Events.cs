// Stand-in for UnityEngine.Events: UnityAction and UnityEvent, with the persistent (inspector-wired)
// calls that scenes and prefabs carry and the runtime listeners that code adds.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>An inspector-wired call: a method of a component, with an optional constant argument.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string method;
        public string argument;

        internal void Invoke(object eventArg)
        {
            if (target == null) return;
            var m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).FirstOrDefault(x => x.Name == method && x.GetParameters().Length <= 1)
                ?? throw new MissingMethodException(target.GetType().Name, method);
            var ps = m.GetParameters();
            object arg = ps.Length == 0 ? null
                : argument != null ? Newtonsoft.Json.JsonConvert.DeserializeObject(argument, ps[0].ParameterType)
                : eventArg;
            m.Invoke(target, ps.Length == 0 ? null : new[] { arg });
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] internal List<PersistentCall> persistent = new List<PersistentCall>();

        internal UnityEventBase CloneWith(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (var c in persistent)
                copy.persistent.Add(new PersistentCall { target = (Object)Serializer.CloneValue(c.target, map), method = c.method, argument = c.argument });
            return copy;
        }

        protected void InvokePersistent(object arg)
        {
            foreach (var call in persistent.ToArray())
                Engine.Call(() => call.Invoke(arg), call.target);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        /// <summary>
        /// There is no RemoveListener here, unlike Unity's UnityEvent, so a single listener can
        /// only be dropped along with all the others.
        /// </summary>
        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke()
        {
            InvokePersistent(null);
            foreach (var l in listeners.ToArray()) Engine.Call(() => l(), null);
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        /// <summary>
        /// Only persistent calls run. Unlike Unity's UnityEvent&lt;T0&gt;, this stub offers no
        /// AddListener or RemoveListener for runtime listeners.
        /// </summary>
        public void Invoke(T0 arg0) => InvokePersistent(arg0);
    }
}
