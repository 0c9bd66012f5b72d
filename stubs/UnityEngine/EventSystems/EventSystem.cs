// Stand-in for UnityEngine.EventSystems: EventSystem, the pointer event data and handler
// interfaces, plus PointerHost, the host's way to deliver pointer events to a GameObject (there is
// no input module or raycaster).
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
    }

    public class EventSystem : MonoBehaviour
    {
        static EventSystem s_Current;

        // The scene's EventSystem, created on first use when the scene has none.
        public static EventSystem current
        {
            get
            {
                if (s_Current == null) s_Current = FindObjectOfType<EventSystem>();
                if (s_Current == null) s_Current = new GameObject("EventSystem").AddComponent<EventSystem>();
                return s_Current;
            }
        }

        public int pixelDragThreshold { get; set; } = 5;

        // True while a pointer pressed through PointerHost.Down is held (until PointerHost.Up).
        public bool IsPointerOverGameObject() { return PointerHost.IsPressed; }
        public bool IsPointerOverGameObject(int pointerId) { return PointerHost.IsPressed; }
    }

    // Host API: each call builds a PointerEventData and calls the matching handler on the
    // components of the GameObject (active and enabled ones), going up to the parents until an
    // object handles it, like Unity's ExecuteEvents.ExecuteHierarchy. It also moves Input's mouse.
    public static class PointerHost
    {
        static GameObject s_Pressed;
        static bool s_HookAdded;

        internal static bool IsPressed { get { return s_Pressed != null; } }

        public static GameObject Down(GameObject go, Vector2 pos)
        {
            Hook();
            s_Pressed = go;
            Host.SetMouse(pos, true);
            return Execute<IPointerDownHandler>(go, Data(pos, Vector2.zero), (h, d) => h.OnPointerDown(d));
        }

        public static GameObject Up(GameObject go, Vector2 pos)
        {
            Hook();
            Host.SetMouse(pos, false);
            GameObject handled = Execute<IPointerUpHandler>(go, Data(pos, Vector2.zero), (h, d) => h.OnPointerUp(d));
            s_Pressed = null;
            return handled;
        }

        public static GameObject Click(GameObject go, Vector2 pos)
        {
            Hook();
            return Execute<IPointerClickHandler>(go, Data(pos, Vector2.zero), (h, d) => h.OnPointerClick(d));
        }

        public static GameObject BeginDrag(GameObject go, Vector2 pos)
        {
            Hook();
            Host.SetMouse(pos, true);
            return Execute<IBeginDragHandler>(go, Data(pos, Vector2.zero), (h, d) => h.OnBeginDrag(d));
        }

        public static GameObject Drag(GameObject go, Vector2 pos, Vector2 delta)
        {
            Hook();
            Host.SetMouse(pos, true);
            return Execute<IDragHandler>(go, Data(pos, delta), (h, d) => h.OnDrag(d));
        }

        public static GameObject EndDrag(GameObject go, Vector2 pos)
        {
            Hook();
            return Execute<IEndDragHandler>(go, Data(pos, Vector2.zero), (h, d) => h.OnEndDrag(d));
        }

        // The pointer leaves the object.
        public static GameObject Exit(GameObject go, Vector2 pos)
        {
            Hook();
            return Execute<IPointerExitHandler>(go, Data(pos, Vector2.zero), (h, d) => h.OnPointerExit(d));
        }

        static PointerEventData Data(Vector2 pos, Vector2 delta)
        {
            return new PointerEventData(EventSystem.current) { position = pos, delta = delta };
        }

        // Returns the object whose handlers ran, or null when no object up the hierarchy handles it.
        static GameObject Execute<T>(GameObject go, PointerEventData data, Action<T, PointerEventData> call) where T : class, IEventSystemHandler
        {
            for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
            {
                var handlers = new List<T>();
                foreach (T h in t.gameObject.GetComponents<T>())
                {
                    Behaviour b = h as Behaviour;
                    if (ReferenceEquals(b, null) || b.isActiveAndEnabled) handlers.Add(h);
                }
                if (handlers.Count == 0) continue;
                foreach (T h in handlers) call(h, data);
                return t.gameObject;
            }
            return null;
        }

        static void Hook()
        {
            if (s_HookAdded) return;
            s_HookAdded = true;
            Host.ResetHooks.Add(() => s_Pressed = null);
        }
    }
}
