// Stand-in for UnityEngine.EventSystems: the event system, pointer event data, the UI raycast and the
// pointer handler interfaces. There is no screen: the host moves the pointer by object (Pointer.Enter,
// Exit, Click), and the raycast hits the pointed object and its parents that show a raycast-target Graphic.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    /// <summary>The base of the UI components: a MonoBehaviour, so it lives in the lifecycle.</summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        /// <summary>The object that last received the pointer's enter.</summary>
        public GameObject pointerEnter { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
        public override string ToString() => "Name: " + (gameObject ? gameObject.name : "");
    }

    /// <summary>The scene's event system: the first enabled one is current; each frame it lets the pointer go of what it can no longer hit.</summary>
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();
        static EventSystem() { Engine.Resetting += () => systems.Clear(); }

        public static EventSystem current
        {
            get { systems.RemoveAll(s => !s); return systems.Count > 0 ? systems[0] : null; }
        }

        protected virtual void OnEnable() { if (!systems.Contains(this)) systems.Add(this); }
        protected virtual void OnDisable() => systems.Remove(this);
        protected virtual void Update() { if (current == this) Pointer.Track(); }

        /// <summary>The UI under the pointer, nearest first; the position is not used (the pointer is on an object).</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            Pointer.Raycast(raycastResults);
        }
    }

    /// <summary>
    /// Host: the mouse or gaze pointer, placed on objects by name rather than on screen positions. Enter and
    /// exit go, as the event system sends them, to the object and its parents up to the one they share with the
    /// previous object; a click goes to the nearest object, from the pointed one up, with a click handler. Each
    /// needs an enabled EventSystem and an active object under no disabled Canvas. The pointer stays on its
    /// object until it is moved or the object can no longer be hit (then the exits are sent); it does not come
    /// back on its own.
    /// </summary>
    public static class Pointer
    {
        static GameObject target;            // what the host pointed at
        static GameObject pointerEnter;      // the object that received the last enter
        static readonly List<GameObject> hovered = new List<GameObject>();

        static Pointer() { Engine.Resetting += () => { target = pointerEnter = null; hovered.Clear(); }; }

        /// <summary>The object the pointer is on, or null.</summary>
        public static GameObject Hovered => Reachable(target) ? target : null;

        /// <summary>The pointer enters go (leaving the previous object). False if go cannot be hit.</summary>
        public static bool Enter(GameObject go)
        {
            if (EventSystem.current == null || !Reachable(go)) return false;
            target = go;
            MoveTo(go);
            return true;
        }

        /// <summary>The pointer leaves go (or the object it is on below go) for nothing. False if it was not there.</summary>
        public static bool Exit(GameObject go)
        {
            if (go is null || !(target == go || hovered.Contains(go))) return false;
            target = null;
            MoveTo(null);
            return true;
        }

        /// <summary>A left click on go (the host presses the mouse button a frame before): the click handler nearest go gets the click. False if none did.</summary>
        public static bool Click(GameObject go)
        {
            if (EventSystem.current == null || !Reachable(go)) return false;
            var data = Data(go);
            for (Transform t = go.transform; t != null; t = t.parent)
                if (Execute<IPointerClickHandler>(t.gameObject, data, (h, d) => h.OnPointerClick(d))) return true;
            return false;
        }

        /// <summary>Can the UI raycast hit go: alive, active, and under no disabled Canvas?</summary>
        public static bool Reachable(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return false;
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                var canvas = t.GetComponent<Canvas>();
                if (canvas != null && !canvas.enabled) return false;
            }
            return true;
        }

        internal static void Track()
        {
            if (target is null || Reachable(target)) return;
            target = null;
            MoveTo(null);
        }

        internal static void Raycast(List<RaycastResult> results)
        {
            var go = Hovered;
            if (go == null) return;
            results.Add(new RaycastResult { gameObject = go });
            for (Transform t = go.transform.parent; t != null; t = t.parent)
                if (t.GetComponents<Graphic>().Any(g => g.raycastTarget && g.isActiveAndEnabled))
                    results.Add(new RaycastResult { gameObject = t.gameObject });
        }

        static PointerEventData Data(GameObject hit) => new PointerEventData(EventSystem.current)
        {
            position = Input.mousePosition,
            pointerEnter = pointerEnter,
            pointerCurrentRaycast = new RaycastResult { gameObject = hit },
        };

        // As the event system's pointer exit and enter: exits from the old object up to the shared parent, enters from the new one up.
        static void MoveTo(GameObject next)
        {
            var data = Data(next);
            if (next == null || pointerEnter == null)
            {
                foreach (var h in hovered.ToArray()) Execute<IPointerExitHandler>(h, data, (x, d) => x.OnPointerExit(d));
                hovered.Clear();
                if (next == null) { pointerEnter = null; return; }
            }
            if (pointerEnter == next) return;
            GameObject common = CommonRoot(pointerEnter, next);
            if (pointerEnter != null)
                for (Transform t = pointerEnter.transform; t != null && (common == null || t != common.transform); t = t.parent)
                {
                    Execute<IPointerExitHandler>(t.gameObject, data, (x, d) => x.OnPointerExit(d));
                    hovered.Remove(t.gameObject);
                }
            pointerEnter = next;
            data.pointerEnter = next;
            for (Transform t = next.transform; t != null && (common == null || t != common.transform); t = t.parent)
            {
                Execute<IPointerEnterHandler>(t.gameObject, data, (x, d) => x.OnPointerEnter(d));
                hovered.Add(t.gameObject);
            }
        }

        static GameObject CommonRoot(GameObject a, GameObject b)
        {
            if (a == null || b == null) return null;
            for (Transform x = a.transform; x != null; x = x.parent)
                for (Transform y = b.transform; y != null; y = y.parent)
                    if (x == y) return x.gameObject;
            return null;
        }

        /// <summary>Sends the event to the active and enabled handlers on go; an exception is logged. True if go had a handler.</summary>
        static bool Execute<T>(GameObject go, PointerEventData data, Action<T, PointerEventData> send) where T : IEventSystemHandler
        {
            if (go == null) return false;
            var handlers = go.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToArray();
            foreach (var h in handlers)
            {
                try { send(h, data); }
                catch (Exception e) { Debug.LogException(e); }
            }
            return handlers.Length > 0;
        }
    }
}
