// Stand-in for Unity's UI and event system (Graphic, Text, Image, Selectable, Button, Toggle, Slider, Dropdown,
// EventSystem, input modules, ExecuteEvents); not a renderer. Elements keep the values set on them; a cross-fade
// keeps its target alpha and duration.
using System;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
        public float crossFadeAlpha { get; private set; } = 1f;
        public float crossFadeDuration { get; private set; }

        /// <summary>
        /// ignoreTimeScale is ignored and nothing fades here, unlike Unity, which tweens the
        /// rendered alpha over the duration; color is left as it was.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            crossFadeAlpha = alpha;
            crossFadeDuration = duration;
        }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable, ISubmitHandler
    {
        public class ButtonClickedEvent
        {
            event Action listeners;
            public void AddListener(Action call) => listeners += call;
            public void Invoke() => listeners?.Invoke();
        }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        public void OnSubmit(BaseEventData eventData)
        {
            if (isActiveAndEnabled && interactable) onClick.Invoke();
        }
    }

    public class Toggle : Selectable
    {
        public bool isOn { get; set; }
    }

    public class Slider : Selectable
    {
        public float value { get; set; }
    }

    public class Dropdown : Selectable
    {
        public int value { get; set; }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }
        void OnEnable() => current = this;
    }

    public class BaseInputModule : MonoBehaviour { }
    public class StandaloneInputModule : BaseInputModule { }
    public class TouchInputModule : BaseInputModule { }

    public class BaseEventData
    {
        public EventSystem eventSystem { get; }
        public BaseEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }
    }

    public interface IEventSystemHandler { }

    public interface ISubmitHandler : IEventSystemHandler
    {
        void OnSubmit(BaseEventData eventData);
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<ISubmitHandler> submitHandler { get; } = (handler, data) => handler.OnSubmit(data);

        /// <summary>Calls the function on every active handler of type T on target; true when one was found.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            var handlers = target.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToList();
            foreach (T handler in handlers) functor(handler, eventData);
            return handlers.Count > 0;
        }
    }
}
