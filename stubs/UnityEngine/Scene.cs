// Stand-ins for the scene's engine components: orthographic cameras, canvases, sprite renderers,
// light 2D physics (collider bounds from the sprite, forces integrated each fixed step), the Animator
// and immediate-mode GUI (labels drawn this frame are kept, the headless screen of OnGUI; a window
// moves with a mouse drag begun on its DragWindow area).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>The active camera tagged MainCamera.</summary>
        public static Camera main => Engine.AllObjects().Where(g => g.activeInHierarchy && g.CompareTag("MainCamera"))
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * orthographicSize * aspect, c.y + (p.y / Screen.height * 2 - 1) * orthographicSize, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var c = transform.position;
            return new Vector3(((w.x - c.x) / (orthographicSize * aspect) + 1) / 2 * Screen.width, ((w.y - c.y) / orthographicSize + 1) / 2 * Screen.height, w.z - c.z);
        }
    }

    /// <summary>A root canvas covers the screen: its centre at the screen's, one unit a pixel.</summary>
    public class Canvas : MonoBehaviour
    {
        public Camera worldCamera;

        void Awake()
        {
            if (transform.parent == null && transform is RectTransform rt)
            {
                rt.localPosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
                rt.sizeDelta = new Vector2(Screen.width, Screen.height);
                rt.localScale = Vector3.one;
            }
        }
    }

    public class Renderer : Component
    {
        [SerializeField] Material materialValue;
        public int sortingOrder;
        public Material material { get => materialValue ??= new Material("Sprites-Default"); set => materialValue = value; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Collider2D : Behaviour
    {
        /// <summary>World bounds of the object's sprite, centred on its position.</summary>
        public Bounds bounds
        {
            get
            {
                var sprite = GetComponent<SpriteRenderer>()?.sprite;
                var size = sprite == null ? Vector3.zero : Vector3.Scale(sprite.size, transform.lossyScale);
                return new Bounds(transform.position, new Vector3(Math.Abs(size.x), Math.Abs(size.y), 0));
            }
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        public bool autoTiling;
    }

    public class Rigidbody2D : Component
    {
        [NonSerialized] Vector2 velocity;
        [NonSerialized] Vector2 force;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        public void AddForce(Vector2 f) => force += f;

        internal void Step(float dt)
        {
            velocity += force * dt;
            force = Vector2.zero;
            position += velocity * dt;
        }
    }

    public class Animator : Behaviour { }

    public enum TextAnchor { MiddleCenter = 4 }

    public class GUIStyleState
    {
        public Color textColor;
        public Texture2D background;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public TextAnchor alignment;
        public int fontSize;
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);
        internal static readonly List<string> labels = new List<string>();
        public static Color color { get; set; } = Color.white;

        internal static void BeginFrame() => labels.Clear();

        static Rect? dragArea;
        static int draggedWindow = -1;
        static Vector2 dragFrom;

        /// <summary>Draws the window's contents now and gives its rectangle back, moved with the mouse while
        /// button 0, pressed on the area that its contents gave DragWindow, is held.</summary>
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            dragArea = null;
            func(id);
            var mouse = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
            if (dragArea is Rect area && Input.GetMouseButtonDown(0) && clientRect.Contains(mouse)
                && new Rect(clientRect.x + area.x, clientRect.y + area.y, area.width, area.height).Contains(mouse))
                (draggedWindow, dragFrom) = (id, mouse);
            if (draggedWindow != id) return clientRect;
            if (!Input.GetMouseButton(0)) { draggedWindow = -1; return clientRect; }
            (clientRect.x, clientRect.y, dragFrom) = (clientRect.x + mouse.x - dragFrom.x, clientRect.y + mouse.y - dragFrom.y, mouse);
            return clientRect;
        }

        /// <summary>Inside a window's contents: a press on this area (window coordinates) drags the window.</summary>
        public static void DragWindow(Rect position) => dragArea = position;

        public static void Label(Rect position, string text, GUIStyle style) => labels.Add(text);
    }
}
