// Stand-in for the game engine's UnityEngine.UI: graphics and selectables that keep the values the scripts set and draw nothing.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    /// <summary>An event with runtime listeners.</summary>
    [Serializable]
    public class UnityEvent
    {
        private readonly List<Action> listeners = new List<Action>();

        public void AddListener(Action call) => listeners.Add(call);

        public void RemoveListener(Action call) => listeners.Remove(call);

        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke()
        {
            foreach (Action a in listeners.ToArray()) a();
        }
    }

    [Serializable]
    public class UnityEvent<T>
    {
        private readonly List<Action<T>> listeners = new List<Action<T>>();

        public void AddListener(Action<T> call) => listeners.Add(call);

        public void RemoveListener(Action<T> call) => listeners.Remove(call);

        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke(T value)
        {
            foreach (Action<T> a in listeners.ToArray()) a(value);
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;

        public RectTransform rectTransform => transform as RectTransform;
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
        public bool preserveAspect;

        /// <summary>
        /// Does nothing here; Unity sizes the rect to the sprite.
        /// </summary>
        public void SetNativeSize()
        {
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
        public bool overrideSorting;
        public RenderMode renderMode;
        public Camera worldCamera;

        public static void ForceUpdateCanvases()
        {
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public struct Navigation
    {
        public Mode mode;
        public Selectable selectOnUp;
        public Selectable selectOnDown;
        public Selectable selectOnLeft;
        public Selectable selectOnRight;

        public static Navigation defaultNavigation => new Navigation { mode = Mode.Automatic };

        [Flags]
        public enum Mode
        {
            None = 0,
            Horizontal = 1,
            Vertical = 2,
            Automatic = 3,
            Explicit = 4
        }
    }

    public class Selectable : MonoBehaviour, ISelectHandler, IDeselectHandler
    {
        public Navigation navigation = Navigation.defaultNavigation;
        public bool interactable = true;
        public Graphic targetGraphic;

        public Image image => targetGraphic as Image;

        public virtual void Select() => EventSystem.current.SetSelectedGameObject(gameObject);

        public virtual void OnSelect(BaseEventData eventData)
        {
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
        }

        /// <summary>
        /// Only the explicit links are returned, whatever the mode; Unity finds the nearest
        /// selectable under Automatic navigation.
        /// </summary>
        public Selectable FindSelectableOnUp() => navigation.selectOnUp;

        public Selectable FindSelectableOnDown() => navigation.selectOnDown;

        public Selectable FindSelectableOnLeft() => navigation.selectOnLeft;

        public Selectable FindSelectableOnRight() => navigation.selectOnRight;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable && isActiveAndEnabled) onClick.Invoke();
        }

        [Serializable]
        public class ButtonClickedEvent : Events.UnityEvent
        {
        }
    }

    public class Toggle : Selectable
    {
        private bool on;
        public Events.UnityEvent<bool> onValueChanged = new Events.UnityEvent<bool>();

        public bool isOn
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : Selectable
    {
        private float current;
        public float minValue;
        public float maxValue = 1f;
        public bool wholeNumbers;
        public Events.UnityEvent<float> onValueChanged = new Events.UnityEvent<float>();

        public float value
        {
            get => current;
            set
            {
                float v = Mathf.Clamp(wholeNumbers ? Mathf.Round(value) : value, minValue, maxValue);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }

        /// <summary>
        /// Ignores wholeNumbers here; Unity rounds this value as the value setter does.
        /// </summary>
        public void SetValueWithoutNotify(float v) => current = Mathf.Clamp(v, minValue, maxValue);
    }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
        public RectTransform viewport;
        public MovementType movementType = MovementType.Elastic;
        public float verticalNormalizedPosition;
        public float horizontalNormalizedPosition;
        public Vector2 velocity;

        public void StopMovement() => velocity = Vector2.zero;

        public enum MovementType
        {
            Unrestricted,
            Elastic,
            Clamped
        }
    }

    public class LayoutElement : MonoBehaviour
    {
        public bool ignoreLayout;
    }

    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }
}
