// Stand-in for MonoBehaviour with coroutines and Invoke by method name, and for the yield
// instructions the game waits on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started, enableSent;
        [NonSerialized] Dictionary<string, Action> messages;

        internal Action Message(string name)
        {
            messages ??= new Dictionary<string, Action>();
            if (!messages.TryGetValue(name, out var a))
            {
                var m = FindMethod(GetType(), name);
                a = m == null || m.GetParameters().Length != 0 ? null : (Action)Delegate.CreateDelegate(typeof(Action), this, m);
                messages[name] = a;
            }
            return a;
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == 0) return m;
            }
            return null;
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // This stub throws when the object is inactive, while Unity logs this message as an
            // error and returns null.
            if (!gameObject.activeInHierarchy)
                throw new InvalidOperationException($"Coroutine couldn't be started because the game object '{name}' is inactive!");
            return Engine.StartCoroutine(this, routine);
        }

        public Coroutine StartCoroutine(string methodName) =>
            StartCoroutine((IEnumerator)FindMethod(GetType(), methodName).Invoke(this, null));

        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, -1);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke(string methodName) => Engine.CancelInvoke(this, methodName);
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waiting;
        internal float resumeAt;
        internal int frame;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    /// <summary>A job that finishes later (a scene load, a web request); coroutines wait on isDone.</summary>
    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        public virtual bool isDone => done;
    }
}
