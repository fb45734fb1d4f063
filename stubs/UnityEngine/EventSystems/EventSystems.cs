// Stand-in for UnityEngine.EventSystems: the pointer and drag handler interfaces, the event data the
// host's dispatch fills, the EventSystem's current selection and EventTrigger's inspector entries.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class BaseEventData { }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public Camera pressEventCamera;
        public RaycastResult pointerCurrentRaycast;
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }
        /// <summary>
        /// Unity's EventSystem also offers SetSelectedGameObject; here only the host's dispatch
        /// sets the selection.
        /// </summary>
        public GameObject currentSelectedGameObject { get; internal set; }

        void OnEnable() { if (current == null) current = this; }
        void OnDisable() { if (current == this) current = null; }
    }

    public enum EventTriggerType { PointerDown = 2, PointerUp = 3, PointerClick = 4 }

    /// <summary>Calls the inspector-wired callbacks of the entry for each pointer event it receives.</summary>
    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        /// <summary>
        /// Only pointer down, up and click reach the entries here. Unity's EventTrigger also
        /// handles enter, exit, drag, scroll and select events, so entries for those never fire in
        /// this stub.
        /// </summary>
        void Execute(EventTriggerType id, BaseEventData data)
        {
            foreach (var e in triggers.ToArray())
                if (e.eventID == id) e.callback.Invoke(data);
        }

        public void OnPointerDown(PointerEventData eventData) => Execute(EventTriggerType.PointerDown, eventData);
        public void OnPointerUp(PointerEventData eventData) => Execute(EventTriggerType.PointerUp, eventData);
        public void OnPointerClick(PointerEventData eventData) => Execute(EventTriggerType.PointerClick, eventData);
    }
}
