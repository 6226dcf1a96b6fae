// Stand-in for the game engine's UnityEngine.EventSystems: pointer, drag, drop, select and submit handler interfaces, event data and the current EventSystem.
using System.Linq;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public interface IDropHandler : IEventSystemHandler
    {
        void OnDrop(PointerEventData eventData);
    }

    public interface ISelectHandler : IEventSystemHandler
    {
        void OnSelect(BaseEventData eventData);
    }

    public interface IDeselectHandler : IEventSystemHandler
    {
        void OnDeselect(BaseEventData eventData);
    }

    public interface ISubmitHandler : IEventSystemHandler
    {
        void OnSubmit(BaseEventData eventData);
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) => currentInputModule = eventSystem;

        /// <summary>
        /// Holds the EventSystem here; in Unity this is the input module.
        /// </summary>
        public EventSystem currentInputModule { get; }

        public GameObject selectedObject => currentInputModule?.currentSelectedGameObject;
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 position;
        public Vector2 delta;
        public GameObject pointerEnter;
        public GameObject pointerDrag;
        public GameObject pointerPress;
        public bool dragging;
        public InputButton button;

        public enum InputButton
        {
            Left,
            Right,
            Middle
        }
    }

    /// <summary>Keeps the selected object and calls the select and deselect handlers as selection moves.</summary>
    public class EventSystem : MonoBehaviour
    {
        private static EventSystem current_;

        public static EventSystem current
        {
            get
            {
                // Makes an EventSystem when none exists; in Unity, current is simply null then.
                if (!current_) current_ = new GameObject("EventSystem").AddComponent<EventSystem>();
                return current_;
            }
            set => current_ = value;
        }

        public GameObject currentSelectedGameObject { get; private set; }

        public bool alreadySelecting { get; private set; }

        public void SetSelectedGameObject(GameObject selected)
        {
            if (alreadySelecting || selected == currentSelectedGameObject) return;
            alreadySelecting = true;
            try
            {
                var data = new BaseEventData(this);
                GameObject previous = currentSelectedGameObject;
                if (previous) foreach (IDeselectHandler h in previous.GetComponents<IDeselectHandler>().ToList()) h.OnDeselect(data);
                currentSelectedGameObject = selected;
                if (selected) foreach (ISelectHandler h in selected.GetComponents<ISelectHandler>().ToList()) h.OnSelect(data);
            }
            finally
            {
                alreadySelecting = false;
            }
        }
    }
}
