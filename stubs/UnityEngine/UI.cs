// Stands in for Unity's UI and event system (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events):
// the members the game's scripts use, the picking of UI elements under a screen point (from their world
// rectangles, topmost first) and the pointer press/release dispatch the host calls.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { calls.Add(call); }

        // Removes every listener equal to call (same target and method), as Unity does.
        public void RemoveListener(UnityAction call) { calls.RemoveAll(c => c == call); }

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray())
            {
                // As in Unity, a listener whose target object was destroyed is skipped.
                if (call.Target is UnityEngine.Object target && target == null) continue;
                call();
            }
        }

        // For Instantiate: a copy of the same event type holding only the "persistent" listeners (methods of a
        // component or GameObject, as a scene would wire them), re-bound to remap(target). Lambdas are not copied.
        internal UnityEvent CloneFor(Func<UnityEngine.Object, UnityEngine.Object> remap)
        {
            var copy = (UnityEvent)Activator.CreateInstance(GetType());
            foreach (UnityAction call in calls)
            {
                if (!(call.Target is UnityEngine.Object target) || call.Method.Name.StartsWith("<")) continue;
                UnityEngine.Object newTarget = remap(target);
                if (ReferenceEquals(newTarget, null)) continue;
                copy.calls.Add((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), newTarget, call.Method));
            }
            return copy;
        }
    }
}

namespace UnityEngine
{
    public sealed class Canvas : Behaviour { }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }

    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
        public Vector2 position { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current => Component.All<EventSystem>().FirstOrDefault(e => e.enabled);

        // The GameObjects of the UI elements under a screen point, topmost first.
        internal static List<GameObject> RaycastAllUI(Vector2 screenPx) =>
            Hits(screenPx).Select(h => h.graphic.gameObject).ToList();

        // Every live, active, enabled raycast-target Graphic under a Canvas whose world rectangle holds the point,
        // with the Canvas it belongs to (nearest enabled one above it), topmost first. Draw order is depth-first
        // hierarchy order (later siblings over earlier ones, children over parents), roots in creation order.
        internal static List<(Graphic graphic, Canvas canvas)> Hits(Vector2 screenPx)
        {
            var hits = new List<(Graphic, Canvas)>();
            Camera cam = Camera.main;
            if (cam == null) return hits;
            Vector3 p = cam.ScreenToWorldPoint(new Vector3(screenPx.x, screenPx.y, 0));
            var roots = new List<Transform>();
            foreach (Graphic g in Component.All<Graphic>())
                if (!roots.Contains(g.transform.root)) roots.Add(g.transform.root);
            foreach (Transform root in roots) Collect(root, null, p, hits);
            hits.Reverse();
            return hits;
        }

        static void Collect(Transform t, Canvas canvas, Vector3 p, List<(Graphic, Canvas)> hits)
        {
            if (!t.gameObject.activeSelf) return;
            Canvas own = t.GetComponent<Canvas>();
            if (own != null && own.enabled) canvas = own;
            Graphic g = t.GetComponent<Graphic>();
            if (canvas != null && g != null && g.enabled && g.raycastTarget && g.Contains(p)) hits.Add((g, canvas));
            for (int i = 0; i < t.childCount; i++) Collect(t.GetChild(i), canvas, p, hits);
        }

        static GameObject pressed;

        // Host pointer press: the topmost UI element under the point, or the nearest parent with a handler, gets
        // OnPointerDown (every enabled handler on that object; Buttons, Sliders, InputFields catch it too, as
        // Selectables).
        internal static void HostPointerDown(Vector2 screenPx)
        {
            pressed = null;
            List<GameObject> hits = RaycastAllUI(screenPx);
            if (hits.Count == 0) return;
            var data = new PointerEventData(current) { position = screenPx };
            for (Transform t = hits[0].transform; t != null; t = t.parent)
            {
                List<IPointerDownHandler> handlers = Handlers<IPointerDownHandler>(t.gameObject);
                if (handlers.Count == 0) continue;
                pressed = t.gameObject;
                foreach (IPointerDownHandler h in handlers) h.OnPointerDown(data);
                break;
            }
        }

        // Host pointer release: OnPointerUp to the object that took the press; if the release is over the same
        // Button (the nearest enabled Button above the topmost element there), that Button is pressed.
        internal static void HostPointerUp(Vector2 screenPx)
        {
            GameObject go = pressed;
            pressed = null;
            if (go == null) return;
            List<GameObject> hits = RaycastAllUI(screenPx);
            var data = new PointerEventData(current) { position = screenPx };
            foreach (IPointerUpHandler h in Handlers<IPointerUpHandler>(go)) h.OnPointerUp(data);
            if (go == null || hits.Count == 0 || ClickTarget(hits[0]) != go) return;
            foreach (Button b in go.GetComponents<Button>())
                if (b.isActiveAndEnabled) b.Press();
        }

        static GameObject ClickTarget(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
                if (t.GetComponents<Button>().Any(b => b.isActiveAndEnabled)) return t.gameObject;
            return null;
        }

        static List<T> Handlers<T>(GameObject go) =>
            go.GetComponents<Component>().OfType<T>().Where(c => !(c is Behaviour b) || b.isActiveAndEnabled).ToList();
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        Color m_Color = Color.white;
        bool m_RaycastTarget = true;

        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }

        // Whether the world point lies in this element's world rectangle: position ± sizeDelta * lossyScale / 2.
        internal bool Contains(Vector3 p)
        {
            RectTransform rt = GetComponent<RectTransform>();
            if (rt == null) return false;
            Vector3 c = rt.position, s = rt.lossyScale;
            Vector2 size = rt.sizeDelta;
            return Math.Abs(p.x - c.x) <= Math.Abs(size.x * s.x) / 2 && Math.Abs(p.y - c.y) <= Math.Abs(size.y * s.y) / 2;
        }
    }

    public class Text : Graphic
    {
        string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    public class Image : Graphic
    {
        Sprite m_Sprite;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        bool m_Interactable = true;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        // A click: nothing happens unless the button is active, enabled and interactable.
        internal void Press()
        {
            if (!isActiveAndEnabled || !interactable) return;
            m_OnClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        float m_Value;
        float m_MaxValue = 1;

        // Clamped to 0..maxValue; a new maxValue clamps the current value again.
        public float value { get => m_Value; set => m_Value = value < 0 ? 0 : value > m_MaxValue ? m_MaxValue : value; }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; this.value = m_Value; } }
    }

    public class InputField : Selectable
    {
        string m_Text = "";
        public string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    public class CanvasScaler : UIBehaviour
    {
        float m_MatchWidthOrHeight;
        public float matchWidthOrHeight { get => m_MatchWidthOrHeight; set => m_MatchWidthOrHeight = value; }
    }

    public class GraphicRaycaster : UIBehaviour
    {
        // Appends the elements of this raycaster's Canvas under the pointer, topmost first.
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            Canvas canvas = GetComponent<Canvas>();
            if (canvas == null) return;
            foreach (var h in EventSystem.Hits(eventData.position))
                if (h.canvas == canvas) resultAppendList.Add(new RaycastResult { gameObject = h.graphic.gameObject });
        }
    }
}
