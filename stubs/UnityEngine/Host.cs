// The host's side of the stand-in engine, what Unity's player does: boot with a build list of scene
// files, step frames, deliver typed input (tap, press, release, drag, touch) as the EventSystem would,
// and print the screen (`Show`). The player and the tests both drive the game through this class.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float FrameTime = 1f / 60;
        static readonly Dictionary<FieldInfo, object> initialStatics = new Dictionary<FieldInfo, object>();
        static GameObject pressTarget;

        /// <summary>Every line logged since the boot, and the exceptions among them.</summary>
        public static IReadOnlyList<string> Log => Debug.lines;
        public static IReadOnlyList<Exception> Exceptions => Debug.exceptions;
        /// <summary>Labels drawn by OnGUI in the last frame.</summary>
        public static IReadOnlyList<string> GuiLabels => GUI.labels;

        /// <summary>
        /// Starts the game as a fresh process would: script statics back to their first values, an
        /// empty world, the data folder from PERSISTENT_DATA_PATH, then scene 0 of the build list.
        /// </summary>
        public static void Boot(params string[] buildList)
        {
            Engine.Reset();
            ResetScriptStatics();
            Input.Reset();
            Application.Reset();
            PlayerPrefs.Reset();
            Debug.lines.Clear();
            Debug.exceptions.Clear();
            pressTarget = null;
            Engine.buildList = buildList.Select(p => Path.Combine(AppContext.BaseDirectory, p)).ToArray();
            Engine.pendingScene = Engine.buildList[0];
            Engine.Frame(0);
        }

        /// <summary>
        /// Puts the script assemblies' static fields back to their first values; the first boot loads the
        /// assemblies beside the program and takes those values.
        /// </summary>
        static void ResetScriptStatics()
        {
            if (initialStatics.Count > 0)
            {
                foreach (var kv in initialStatics) kv.Key.SetValue(null, kv.Value);
                return;
            }
            foreach (var dll in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                try
                {
                    var name = AssemblyName.GetAssemblyName(dll);
                    if (!AppDomain.CurrentDomain.GetAssemblies().Any(a => a.GetName().Name == name.Name))
                        System.Runtime.Loader.AssemblyLoadContext.Default.LoadFromAssemblyName(name);
                }
                catch (BadImageFormatException) { }
                catch (FileLoadException) { }
            }
            var types = Engine.ScriptAssemblies().SelectMany(a => a.GetTypes()).Where(t => !t.IsGenericTypeDefinition).ToList();
            foreach (var t in types.ToArray())
                for (var b = t.BaseType; b != null; b = b.BaseType)
                    if (b.IsConstructedGenericType && !types.Contains(b)) types.Add(b);
            foreach (var type in types)
            {
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral && !f.IsInitOnly))
                    initialStatics[f] = f.GetValue(null);
            }
        }

        /// <summary>Runs frames for this many seconds of game time; in real time, as a device would, when asked.</summary>
        public static void Wait(float seconds, bool realTime = false)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 1; i <= frames; i++)
            {
                Engine.Frame(FrameTime);
                if (realTime)
                {
                    var ahead = TimeSpan.FromSeconds(i * FrameTime) - clock.Elapsed;
                    if (ahead > TimeSpan.Zero) Thread.Sleep(ahead);
                }
            }
        }

        /// <summary>Runs frames until the condition holds, waiting in real time for work such as downloads.</summary>
        public static bool WaitUntil(Func<bool> condition, float timeoutSeconds = 10)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (!condition())
            {
                if (clock.Elapsed.TotalSeconds > timeoutSeconds) return false;
                Engine.Frame(FrameTime);
                Thread.Sleep(1);
            }
            return true;
        }

        // ---------- finding objects ----------

        /// <summary>The last active object (the one drawn on top) whose path ends with this path; "PATH#N" is the N-th (from 0) of them.</summary>
        public static GameObject Find(string path)
        {
            int hash = path.LastIndexOf('#');
            if (hash > 0 && int.TryParse(path.Substring(hash + 1), out var n))
                return Engine.AllObjects().Where(g => Matches(g, path.Substring(0, hash))).ElementAtOrDefault(n);
            return Engine.AllObjects().LastOrDefault(g => Matches(g, path));
        }

        static bool Matches(GameObject g, string path) => g.activeInHierarchy && (Engine.PathOf(g) == path || Engine.PathOf(g).EndsWith("/" + path));

        /// <summary>The screen point of an object: a UI object's rectangle centre, else its position through the main camera.</summary>
        public static Vector2 ScreenPoint(GameObject g)
        {
            if (g.GetComponentInParent<Canvas>() != null && g.transform is RectTransform rt)
            {
                var r = rt.rect;
                return rt.TransformPoint(new Vector3(r.x + r.width / 2, r.y + r.height / 2, 0));
            }
            var cam = Camera.main;
            return cam == null ? Vector2.zero : (Vector2)cam.WorldToScreenPoint(g.transform.position);
        }

        // ---------- pointer input, as the EventSystem delivers it ----------

        static GameObject Handler<T>(GameObject g)
        {
            for (var t = g?.transform; t != null; t = t.parent)
                if (t.gameObject.components.Any(c => c is T && (!(c is Behaviour b) || b.isActiveAndEnabled))) return t.gameObject;
            return null;
        }

        static void Execute<T>(GameObject target, PointerEventData data, Action<T, PointerEventData> call)
        {
            var handler = Handler<T>(target);
            if (handler == null) return;
            foreach (var c in handler.components.OfType<T>().ToArray())
                if (!(c is Behaviour b) || b.isActiveAndEnabled) Engine.Call(() => call(c, data), c as Object);
        }

        /// <summary>A full-screen overlay catches the touch instead: one with a raycast filter that takes the point (a guidance mask),
        /// or a plain raycast target drawn after the object (a dialogue's clear backdrop).</summary>
        static GameObject HitAt(GameObject target, Vector2 point)
        {
            bool after = false;
            foreach (var g in Engine.AllObjects().Where(o => o.activeInHierarchy))
            {
                after |= g == target;
                var filters = g.components.OfType<ICanvasRaycastFilter>().ToArray();
                var graphic = g.GetComponent<Graphic>();
                if (graphic == null || !graphic.raycastTarget || !graphic.isActiveAndEnabled) continue;
                if (filters.Length == 0 && !(after && FullScreen(g))) continue;
                if (target.transform.IsChildOf(g.transform) || !RectTransformUtility.RectangleContainsScreenPoint((RectTransform)g.transform, point, null)) continue;
                if (filters.All(f => f.IsRaycastLocationValid(point, null))) return g;
            }
            return target;
        }

        static bool FullScreen(GameObject g)
        {
            if (!(g.transform is RectTransform rt)) return false;
            var r = rt.rect;
            Vector3 min = rt.TransformPoint(new Vector3(r.x, r.y, 0)), max = rt.TransformPoint(new Vector3(r.x + r.width, r.y + r.height, 0));
            return min.x <= 0 && min.y <= 0 && max.x >= Screen.width && max.y >= Screen.height;
        }

        static PointerEventData EventAt(GameObject hit, Vector2 point) =>
            new PointerEventData { position = point, pointerCurrentRaycast = new RaycastResult { gameObject = hit } };

        static GameObject Resolve(string path)
        {
            var g = Find(path);
            if (g == null) Console.WriteLine("no active object " + path);
            return g;
        }

        /// <summary>Touch down on the object: pointer down (and the selection), the mouse button held.</summary>
        public static bool Press(string path)
        {
            var target = Resolve(path);
            if (target == null) return false;
            var point = ScreenPoint(target);
            var hit = HitAt(target, point);
            Input.mouse = point; Input.held = Input.down = true;
            Step(() =>
            {
                pressTarget = hit;
                if (EventSystem.current != null)
                    EventSystem.current.currentSelectedGameObject = Handler<IPointerDownHandler>(hit) ?? Handler<IPointerClickHandler>(hit);
                Execute<IPointerDownHandler>(hit, EventAt(hit, point), (h, d) => h.OnPointerDown(d));
            });
            return true;
        }

        /// <summary>Lifts the touch over the object: pointer up to what was pressed, and a click when it is the same object.</summary>
        public static bool Release(string path)
        {
            var target = Resolve(path);
            if (target == null) return false;
            var point = ScreenPoint(target);
            var hit = HitAt(target, point);
            Input.mouse = point; Input.held = false; Input.up = true;
            Step(() =>
            {
                var data = EventAt(hit, point);
                if (pressTarget != null) Execute<IPointerUpHandler>(pressTarget, data, (h, d) => h.OnPointerUp(d));
                var clickHandler = Handler<IPointerClickHandler>(hit);
                if (clickHandler != null && clickHandler == Handler<IPointerClickHandler>(pressTarget))
                    Execute<IPointerClickHandler>(hit, data, (h, d) => h.OnPointerClick(d));
                pressTarget = null;
            });
            return true;
        }

        public static bool Tap(string path) => Press(path) && Release(path);

        /// <summary>Press, begin-drag, drag over a few frames by (dx, dy) screen pixels, end-drag and release.</summary>
        public static bool Drag(string path, float dx, float dy)
        {
            var target = Resolve(path);
            if (target == null) return false;
            var start = ScreenPoint(target);
            var hit = HitAt(target, start);
            var dragged = Handler<IDragHandler>(hit) ?? Handler<IBeginDragHandler>(hit);
            Input.mouse = start; Input.held = Input.down = true;
            Step(() => Execute<IPointerDownHandler>(hit, EventAt(hit, start), (h, d) => h.OnPointerDown(d)));
            if (dragged != null && dragged != Handler<IPointerDownHandler>(hit))
                Step(() => Execute<IPointerUpHandler>(hit, EventAt(hit, start), (h, d) => h.OnPointerUp(d)));
            const int steps = 10;
            for (int i = 0; i <= steps + 1; i++)
            {
                var p = start + new Vector2(dx, dy) * Math.Min(i, steps) / steps;
                var data = EventAt(hit, p);
                Input.mouse = p;
                if (i == 0) Step(() => Execute<IBeginDragHandler>(hit, data, (h, d) => h.OnBeginDrag(d)));
                else if (i <= steps) Step(() => Execute<IDragHandler>(hit, data, (h, d) => h.OnDrag(d)));
                else
                {
                    Input.held = false; Input.up = true;
                    Step(() =>
                    {
                        Execute<IEndDragHandler>(hit, data, (h, d) => h.OnEndDrag(d));
                        if (dragged == null || dragged == Handler<IPointerDownHandler>(hit)) Execute<IPointerUpHandler>(hit, data, (h, d) => h.OnPointerUp(d));
                    });
                }
            }
            return true;
        }

        static void Step(Action beforeUpdate)
        {
            void Once() { Engine.BeforeUpdate -= Once; beforeUpdate(); }
            Engine.BeforeUpdate += Once;
            Engine.Frame(FrameTime);
        }

        /// <summary>Holds fingers at these screen points (moved when called again); none lifts them.</summary>
        public static void Touch(params Vector2[] points)
        {
            var old = Input.touchList;
            var list = new List<Touch>();
            for (int i = 0; i < points.Length; i++)
            {
                var t = new Touch { position = points[i], phase = TouchPhase.Began };
                if (i < old.Length)
                {
                    t.deltaPosition = points[i] - old[i].position;
                    t.phase = t.deltaPosition == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved;
                }
                list.Add(t);
            }
            for (int i = points.Length; i < old.Length; i++)
                list.Add(new Touch { position = old[i].position, phase = TouchPhase.Ended });
            Input.touchList = list.ToArray();
            if (points.Length > 0) { Input.mouse = points[0]; Input.down = old.Length == 0; Input.held = true; }
            else if (old.Length > 0) { Input.held = false; Input.up = true; }
            Engine.Frame(FrameTime);
        }

        /// <summary>Sets the mouse scroll wheel for the next frame.</summary>
        public static void Scroll(float amount)
        {
            Input.scroll = amount;
            Engine.Frame(FrameTime);
            Input.scroll = 0;
        }

        // ---------- the screen ----------

        /// <summary>The active objects below the path (all when null), one a line, indented, with texts and sprite names.</summary>
        public static string Show(string path = null)
        {
            var sb = new StringBuilder();
            var start = path == null ? Engine.roots.ToArray() : new[] { Find(path) };
            if (start[0] == null) return "no active object " + path + "\n";
            foreach (var root in start) Write(root, 0, sb);
            return sb.ToString();
        }

        static void Write(GameObject g, int depth, StringBuilder sb)
        {
            if (!g.activeInHierarchy) return;
            sb.Append(' ', depth * 2).Append(g.name);
            foreach (var c in g.components)
            {
                var text = (c as Text)?.text ?? (c as TMPro.TextMeshPro)?.text;
                var sprite = (c as Image)?.sprite ?? (c as SpriteRenderer)?.sprite;
                if (text != null) sb.Append(" \"").Append(text.Replace("\n", "\\n")).Append('"');
                if (sprite != null) sb.Append(" [").Append(sprite.name).Append(']');
            }
            sb.Append('\n');
            foreach (Transform child in g.transform) Write(child.gameObject, depth + 1, sb);
        }
    }
}
