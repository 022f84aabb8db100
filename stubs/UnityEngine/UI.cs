// Stand-in for the Unity engine's UI (not served by any registry): buttons, texts, events and
// pointer handlers, plain and written for this project. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => _listeners.Add(call);
        public void RemoveListener(UnityAction call) => _listeners.Remove(call);
        public void Invoke() => _listeners.ToArray().ForEach(l => l());
    }

    internal static class ArrayExtensions
    {
        public static void ForEach<T>(this T[] items, Action<T> action) => Array.ForEach(items, action);
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        [NonSerialized] private Events.UnityEvent _onClick = new Events.UnityEvent();
        public Events.UnityEvent onClick => _onClick;
    }

    public class Text : MonoBehaviour
    {
        public string text = "";
    }
}
