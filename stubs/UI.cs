// Stand-in for the Unity engine (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events):
// UI components and their events, and the event system (nothing is drawn).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    // A listener's exception is logged and the others still run.
    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                try { call(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray())
            {
                try { call(arg0); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }

    // The value is always kept in [minValue, maxValue]; onValueChanged is raised whenever it changes.
    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        float min, max = 1, current;

        public SliderEvent onValueChanged { get; } = new SliderEvent();
        public float minValue { get { return min; } set { if (min == value) return; min = value; Set(current); } }
        public float maxValue { get { return max; } set { if (max == value) return; max = value; Set(current); } }
        public float value { get { return current; } set { Set(value); } }

        void Set(float input)
        {
            float clamped = Mathf.Clamp(input, min, max);
            if (clamped == current) return;
            current = clamped;
            onValueChanged.Invoke(current);
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }

        bool on = true;

        public ToggleEvent onValueChanged { get; } = new ToggleEvent();
        public bool isOn { get { return on; } set { if (on == value) return; on = value; onValueChanged.Invoke(on); } }
    }

    // Setting text raises nothing; the player raises onEndEdit.
    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string> { }

        public string text { get; set; } = "";
        public SubmitEvent onEndEdit { get; } = new SubmitEvent();
    }

    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        float fill = 1f;

        public Sprite sprite { get; set; }
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }

        // Stand-in only, not Unity's: the UI object under the pointer, set by the player's commands.
        public GameObject pointerObject;

        /// <summary>
        /// Here current is set once in Awake and never cleared; Unity's EventSystem makes itself
        /// current when enabled and gives that up when disabled.
        /// </summary>
        void Awake() { current = this; }

        public bool IsPointerOverGameObject() { return pointerObject != null && pointerObject.activeInHierarchy; }
    }

    public class PointerEventData
    {
        /// <summary>
        /// This stub drops the event system argument and holds no pointer data, while Unity's event
        /// data keeps the event system it was created for.
        /// </summary>
        public PointerEventData(EventSystem eventSystem) { }
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }
}
