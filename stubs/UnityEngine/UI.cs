// Stand-in for UnityEngine.UI, UnityEngine.Events and UnityEngine.EventSystems: the uGUI components
// the game reads and sets, with no renderer. A Text prints its new text.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke() { foreach (var c in calls.ToArray()) c(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void Invoke(T0 arg0) { foreach (var c in calls.ToArray()) c(arg0); }
    }

    public class UnityEvent<T0, T1>
    {
        readonly List<UnityAction<T0, T1>> calls = new List<UnityAction<T0, T1>>();
        public void AddListener(UnityAction<T0, T1> call) => calls.Add(call);
        public void Invoke(T0 arg0, T1 arg1) { foreach (var c in calls.ToArray()) c(arg0, arg1); }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }
    public class PointerEventData : BaseEventData { }

    public class UIBehaviour : MonoBehaviour { }

    public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick }

    public class EventTrigger : MonoBehaviour
    {
        public class TriggerEvent : UnityEvent<BaseEventData> { }
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        /// <summary>
        /// Does nothing in this stub, unlike Unity, which resizes the image's rect to its sprite's
        /// size.
        /// </summary>
        public void SetNativeSize() { }
    }

    public class Text : Graphic
    {
        string value = string.Empty;
        public string text
        {
            get => value;
            set
            {
                if (this.value == value) return;
                this.value = value;
                if (World.Building == null) Loop.Print("text: " + value);
            }
        }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    /// <summary>A tap (OnPointerClick) runs onClick while the button is interactable, enabled and active.</summary>
    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable && isActiveAndEnabled) onClick.Invoke();
        }
    }

    /// <summary>A tap (OnPointerClick) flips isOn and raises onValueChanged while the toggle is interactable, enabled and active.</summary>
    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        /// <summary>
        /// A plain field here, so setting isOn in code raises no onValueChanged, unlike Unity's
        /// isOn property, which raises it on a change.
        /// </summary>
        public bool isOn;

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!interactable || !isActiveAndEnabled) return;
            isOn = !isOn;
            onValueChanged.Invoke(isOn);
        }
    }

    /// <summary>A new value raises onValueChanged.</summary>
    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        float current;
        public float value
        {
            get => current;
            set
            {
                // No clamping to a range here, unlike Unity's Slider, which keeps value between
                // minValue and maxValue (0 to 1 by default).
                if (current == value) return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public float verticalNormalizedPosition { get; set; }
    }
}
