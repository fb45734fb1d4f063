// Stand-in for UnityEngine.UI: graphics (Image, RawImage, Text), selectables and Button clicks,
// ScrollRect's normalized position and the layout groups that place their children each frame.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        [SerializeField] Material materialValue;
        /// <summary>
        /// An unset material is made once here and kept in the field; Unity's Graphic returns the
        /// shared default material and leaves the field empty.
        /// </summary>
        public Material material { get => materialValue ??= new Material("Default UI Material"); set => materialValue = value; }
        public virtual Material materialForRendering => material;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        [SerializeField] float fillAmountValue = 1;
        public float fillAmount { get => fillAmountValue; set => fillAmountValue = Mathf.Clamp(value, 0, 1); }

        /// <summary>Sizes the rectangle to the sprite's pixels.</summary>
        public void SetNativeSize()
        {
            if (sprite != null) rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture2D texture;
    }

    public class Text : MaskableGraphic
    {
        public string text;
    }

    public class Selectable : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
    {
        public enum Transition { None, ColorTint }
        public bool interactable = true;
        public Transition transition = Transition.ColorTint;
        /// <summary>
        /// Reads only the field; Unity's Selectable also refuses when a parent CanvasGroup
        /// disallows interaction.
        /// </summary>
        public bool IsInteractable() => interactable;
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Any pointer button clicks here; Unity's Button ignores all but the left one.
            if (isActiveAndEnabled && IsInteractable()) onClick.Invoke();
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;

        /// <summary>0 puts the content's left edge at the view's left edge, 1 its right edge at the view's right edge.</summary>
        public float horizontalNormalizedPosition
        {
            get
            {
                var view = (RectTransform)transform;
                float range = content.sizeDelta.x - view.sizeDelta.x;
                float left = content.localPosition.x - content.pivot.x * content.sizeDelta.x;
                return range <= 0 ? 0 : (-view.pivot.x * view.sizeDelta.x - left) / range;
            }
            set
            {
                var view = (RectTransform)transform;
                float range = Math.Max(0, content.sizeDelta.x - view.sizeDelta.x);
                float left = -view.pivot.x * view.sizeDelta.x - value * range;
                content.anchoredPosition = new Vector2(left + content.pivot.x * content.sizeDelta.x, content.anchoredPosition.y);
            }
        }
    }

    [Serializable]
    public class RectOffset
    {
        public int left, right, top;
    }

    /// <summary>Places the active children in the group's rectangle every frame, as Unity's layout rebuild does.</summary>
    public abstract class LayoutGroup : MonoBehaviour
    {
        public RectOffset padding = new RectOffset();

        void LateUpdate()
        {
            var area = ((RectTransform)transform).rect;
            int i = 0;
            float x = area.x + padding.left;
            foreach (Transform child in transform)
                if (child.gameObject.activeSelf && child is RectTransform rt) x = Place(rt, i++, area, x);
        }

        /// <summary>Places one child; gives the x where the next one starts.</summary>
        protected abstract float Place(RectTransform child, int index, Rect area, float x);
    }

    public class HorizontalLayoutGroup : LayoutGroup
    {
        public float spacing;

        protected override float Place(RectTransform child, int index, Rect area, float x)
        {
            child.localPosition = new Vector3(x + child.pivot.x * child.sizeDelta.x, area.y + area.height / 2 + (child.pivot.y - 0.5f) * child.sizeDelta.y, child.localPosition.z);
            return x + child.sizeDelta.x + spacing;
        }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing;

        protected override float Place(RectTransform child, int index, Rect area, float x)
        {
            int columns = Math.Max(1, (int)((area.width - padding.left - padding.right + spacing.x) / (cellSize.x + spacing.x)));
            child.sizeDelta = cellSize;
            child.localPosition = new Vector3(area.x + padding.left + index % columns * (cellSize.x + spacing.x) + child.pivot.x * cellSize.x,
                area.y + area.height - padding.top - index / columns * (cellSize.y + spacing.y) - (1 - child.pivot.y) * cellSize.y, child.localPosition.z);
            return x;
        }
    }
}
