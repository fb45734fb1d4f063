// The stand-in engine's core: the object registry, lifecycle messages, the frame loop with fixed
// steps, coroutines, Invoke timers, end-of-frame destruction, scene loading and the main-thread
// SynchronizationContext that async/await continuations come back on.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, float at, float repeat)> invokes = new List<(MonoBehaviour, string, float, float)>();
        internal static MainThreadContext context = new MainThreadContext();
        internal static string[] buildList = new string[0];
        internal static string pendingScene;
        internal static AsyncOperation pendingSceneOperation;
        internal static event Action BeforeUpdate;
        internal static int mainThreadId;

        internal static void Reset()
        {
            foreach (var root in roots.ToArray()) DestroyNow(root);
            context = new MainThreadContext();
            roots.Clear(); destroyQueue.Clear(); coroutines.Clear(); invokes.Clear();
            pendingScene = null; pendingSceneOperation = null;
            BeforeUpdate = null;
            DG.Tweening.DOTween.Reset();
            Android.ADsManager.Reset();
            KKSDK.Analytics.Calls.Clear();
            Time.Reset();
            mainThreadId = Environment.CurrentManagedThreadId;
            SynchronizationContext.SetSynchronizationContext(context);
        }

        // ---------- registry ----------

        internal static void AddRoot(GameObject g) { if (!roots.Contains(g)) roots.Add(g); }
        internal static void RemoveRoot(GameObject g) => roots.Remove(g);

        internal static IEnumerable<GameObject> Subtree(GameObject g)
        {
            yield return g;
            foreach (var child in g.transform.children.ToArray())
                foreach (var d in Subtree(child.gameObject)) yield return d;
        }

        internal static IEnumerable<GameObject> AllObjects() => roots.ToArray().SelectMany(Subtree);

        /// <summary>The game's script assemblies: those built against the stand-ins.</summary>
        internal static IEnumerable<System.Reflection.Assembly> ScriptAssemblies() =>
            AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetReferencedAssemblies().Any(r => r.Name == "Stubs"));

        internal static string PathOf(GameObject g) => g.transform.parent == null ? g.name : PathOf(g.transform.parent.gameObject) + "/" + g.name;

        internal static void KeepOnLoad(Object target)
        {
            var g = target as GameObject ?? (target as Component)?.gameObject;
            if (g != null) { while (g.transform.parent != null) g = g.transform.parent.gameObject; g.keepOnLoad = true; }
        }

        // ---------- lifecycle ----------

        internal static void Call(Action a, Object context)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e is System.Reflection.TargetInvocationException t && t.InnerException != null ? t.InnerException : e, context); }
        }

        static void Send(MonoBehaviour mb, string message)
        {
            var a = mb.Message(message);
            if (a != null) Call(a, mb);
        }

        /// <summary>Awake (once), then OnEnable if enabled, for a component of an active object.</summary>
        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.destroyed) return;
            if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
            if (mb.enabledValue && !mb.enableSent && mb.gameObject.activeInHierarchy) { mb.enableSent = true; Send(mb, "OnEnable"); }
        }

        static void Disable(MonoBehaviour mb)
        {
            if (!mb.enableSent) return;
            mb.enableSent = false;
            Send(mb, "OnDisable");
        }

        internal static HashSet<GameObject> ActiveSet(GameObject g) => new HashSet<GameObject>(Subtree(g).Where(o => o.activeInHierarchy));

        internal static void ActivationChanged(GameObject g, HashSet<GameObject> before)
        {
            foreach (var o in Subtree(g).ToArray())
            {
                bool now = o.activeInHierarchy;
                if (now && !before.Contains(o)) foreach (var c in o.components.ToArray()) Wake(c);
                if (!now && before.Contains(o))
                {
                    coroutines.RemoveAll(co => co.owner.gameObject == o);
                    foreach (var c in o.components.OfType<MonoBehaviour>().ToArray()) Disable(c);
                }
            }
        }

        internal static void EnabledChanged(MonoBehaviour mb, bool value)
        {
            if (value) Wake(mb);
            else Disable(mb);
        }

        /// <summary>Makes a built hierarchy live: Awake and OnEnable on each active object in order.</summary>
        internal static void Activate(params GameObject[] built)
        {
            foreach (var o in built.SelectMany(Subtree)) o.isAsset = false;
            foreach (var o in built.SelectMany(Subtree).ToArray())
                if (o.activeInHierarchy) foreach (var c in o.components.ToArray()) Wake(c);
        }

        internal static void QueueDestroy(Object obj)
        {
            if (obj != null && !destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject g)
            {
                var all = Subtree(g).ToArray();
                foreach (var o in all.Where(o => o.activeInHierarchy)) foreach (var mb in o.components.OfType<MonoBehaviour>()) Disable(mb);
                foreach (var o in all) foreach (var mb in o.components.OfType<MonoBehaviour>().Where(m => m.awoken)) Send(mb, "OnDestroy");
                foreach (var o in all) { o.destroyed = true; foreach (var c in o.components) c.destroyed = true; }
                if (g.transform.parentValue != null) g.transform.parentValue.children.Remove(g.transform);
                else roots.Remove(g);
                coroutines.RemoveAll(co => co.owner.destroyed);
                invokes.RemoveAll(i => i.owner.destroyed);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb) { Disable(mb); if (mb.awoken) Send(mb, "OnDestroy"); }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        // ---------- coroutines and Invoke ----------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            co.waiting = null;
            while (co.stack.Count > 0)
            {
                var top = co.stack.Peek();
                bool more = false;
                Call(() => more = top.MoveNext(), co.owner);
                if (!more) { co.stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waiting = y;
                co.frame = Time.frameCount;
                if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
                return;
            }
            co.done = true;
            coroutines.Remove(co);
        }

        /// <summary>
        /// Any other yielded value, null included, resumes in the coroutine pass after Update on a
        /// later frame. Unity instead resumes WaitForEndOfFrame at the end of the same frame and
        /// WaitForFixedUpdate after the next fixed step.
        /// </summary>
        static bool Ready(Coroutine co) => co.waiting switch
        {
            WaitForSeconds _ => Time.time >= co.resumeAt - 1e-5f,
            Coroutine other => other.done,
            AsyncOperation op => op.isDone,
            _ => Time.frameCount > co.frame,
        };

        static void RunCoroutines()
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done || !coroutines.Contains(co)) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { coroutines.Remove(co); continue; }
                if (Ready(co)) Advance(co);
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat) =>
            invokes.Add((owner, method, Time.time + time, repeat));

        internal static void CancelInvoke(MonoBehaviour owner, string method) =>
            invokes.RemoveAll(i => i.owner == (object)owner && i.method == method);

        static void RunInvokes()
        {
            foreach (var inv in invokes.ToArray())
            {
                if (Time.time < inv.at - 1e-5f || !invokes.Contains(inv)) continue;
                invokes.Remove(inv);
                if (inv.owner.destroyed) continue;
                if (inv.repeat >= 0) invokes.Add((inv.owner, inv.method, inv.at + Math.Max(inv.repeat, 0.0001f), inv.repeat));
                var m = MonoBehaviour.FindMethod(inv.owner.GetType(), inv.method);
                if (m == null) Debug.LogError($"Trying to Invoke method: {inv.owner.GetType().Name}.{inv.method} couldn't be called.");
                else Call(() => m.Invoke(inv.owner, null), inv.owner);
            }
        }

        // ---------- the frame ----------

        static List<MonoBehaviour> Live(bool startedOnly) => AllObjects().Where(o => o.activeInHierarchy)
            .SelectMany(o => o.components.OfType<MonoBehaviour>())
            .Where(m => m.enabledValue && m.awoken && (!startedOnly || m.started)).ToList();

        static void Broadcast(string message)
        {
            foreach (var mb in Live(true))
                if (!mb.destroyed && mb.isActiveAndEnabled) Send(mb, message);
        }

        static void RunStarts()
        {
            foreach (var mb in Live(false))
                if (!mb.started && !mb.destroyed && mb.isActiveAndEnabled) { mb.started = true; Send(mb, "Start"); }
        }

        /// <summary>Runs one frame of deltaTime seconds.</summary>
        internal static void Frame(float deltaTime)
        {
            SynchronizationContext.SetSynchronizationContext(context);
            Time.BeginFrame(deltaTime);
            context.Pump();
            RunStarts();
            Time.fixedAccumulator += deltaTime;
            // The number of steps has no cap. After a 1-second frame with a fixed step of 0.02,
            // all 50 steps run in this frame, whereas Unity limits that catch-up by
            // Time.maximumDeltaTime.
            while (Time.fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                Time.fixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                foreach (var rb in AllObjects().Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Rigidbody2D>()).Where(r => r != null))
                    rb.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = deltaTime;
            BeforeUpdate?.Invoke();
            RunStarts();
            Broadcast("Update");
            context.Pump();
            RunCoroutines();
            RunInvokes();
            DG.Tweening.DOTween.Update();
            Broadcast("LateUpdate");
            GUI.BeginFrame();
            // OnGUI is sent once a frame here. Unity sends it several times a frame: for layout,
            // for repaint and for each input event.
            Broadcast("OnGUI");
            EndOfFrame();
            Input.EndFrame();
        }

        static void EndOfFrame()
        {
            do
            {
                while (destroyQueue.Count > 0)
                {
                    var obj = destroyQueue[0];
                    destroyQueue.RemoveAt(0);
                    DestroyNow(obj);
                }
                if (pendingScene != null) LoadPendingScene();
            } while (destroyQueue.Count > 0 || pendingScene != null);
        }

        static void LoadPendingScene()
        {
            var path = pendingScene;
            var op = pendingSceneOperation;
            pendingScene = null;
            foreach (var root in roots.ToArray().Where(r => !r.keepOnLoad)) DestroyNow(root);
            var built = Serializer.ReadScene(path);
            built.ForEach(AddRoot);
            Activate(built.ToArray());
            // An asynchronous load finishes here at the end of the frame that asked for it, with
            // none of Unity's frames of progress between. The new objects' Awake and OnEnable have
            // already run when the operation turns done.
            if (op != null) op.done = true;
        }
    }

    /// <summary>Posts from any thread are run on the game loop when it pumps, once a frame.</summary>
    internal sealed class MainThreadContext : SynchronizationContext
    {
        readonly ConcurrentQueue<(SendOrPostCallback, object)> queue = new ConcurrentQueue<(SendOrPostCallback, object)>();
        public override void Post(SendOrPostCallback d, object state) => queue.Enqueue((d, state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Environment.CurrentManagedThreadId == Engine.mainThreadId) d(state);
            else { using var done = new ManualResetEventSlim(); Post(s => { d(s); done.Set(); }, state); done.Wait(); }
        }

        public override SynchronizationContext CreateCopy() => this;
        internal int Pending => queue.Count;

        internal void Pump()
        {
            for (int n = queue.Count; n > 0 && queue.TryDequeue(out var item); n--)
                Engine.Call(() => item.Item1(item.Item2), null);
        }
    }
}
