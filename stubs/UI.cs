// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events, Canvas, CanvasGroup)
// and a text renderer that prints what a player would see. Not Unity's code; only what the game scripts,
// UniRx and the Player call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 a);
    public delegate void UnityAction<T0, T1>(T0 a, T1 b);
    public delegate void UnityAction<T0, T1, T2>(T0 a, T1 b, T2 c);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 a, T1 b, T2 c, T3 d);

    public class UnityEventBase<TAction> where TAction : Delegate
    {
        protected readonly List<TAction> calls = new List<TAction>();
        public void AddListener(TAction call) => calls.Add(call);
        public void RemoveListener(TAction call) => calls.Remove(call);
    }
    public class UnityEvent : UnityEventBase<UnityAction> { public void Invoke() { foreach (var c in calls.ToArray()) c(); } }
    public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>> { public void Invoke(T0 a) { foreach (var c in calls.ToArray()) c(a); } }
    public class UnityEvent<T0, T1> : UnityEventBase<UnityAction<T0, T1>> { public void Invoke(T0 a, T1 b) { foreach (var c in calls.ToArray()) c(a, b); } }
    public class UnityEvent<T0, T1, T2> : UnityEventBase<UnityAction<T0, T1, T2>> { public void Invoke(T0 a, T1 b, T2 c) { foreach (var x in calls.ToArray()) x(a, b, c); } }
    public class UnityEvent<T0, T1, T2, T3> : UnityEventBase<UnityAction<T0, T1, T2, T3>> { public void Invoke(T0 a, T1 b, T2 c, T3 d) { foreach (var x in calls.ToArray()) x(a, b, c, d); } }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour { }
    public class BaseEventData { public BaseEventData(EventSystem eventSystem) { } }
    public class AxisEventData : BaseEventData { public AxisEventData(EventSystem eventSystem) : base(eventSystem) { } }
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position;
    }
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
    public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }
    public interface IUpdateSelectedHandler : IEventSystemHandler { void OnUpdateSelected(BaseEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface IMoveHandler : IEventSystemHandler { void OnMove(AxisEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
    public interface ICancelHandler : IEventSystemHandler { void OnCancel(BaseEventData eventData); }
    public abstract class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
    }
    public abstract class MaskableGraphic : Graphic { }
    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite;
        public Type type;
    }
    public class RawImage : MaskableGraphic { public Texture texture; }
    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        /// <summary>
        /// Gets the Image on the same object. Unity's Selectable.image returns the target graphic
        /// cast to Image, which may sit on another object.
        /// </summary>
        public Image image => GetComponent<Image>();
    }
    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        /// <summary>
        /// Only the interactable field is checked. Unity's Button also ignores the click when the
        /// object is inactive, when a parent CanvasGroup has interactable off, or when the pointer
        /// button is not the left one.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) { if (interactable) onClick.Invoke(); }
    }
    public class Slider : Selectable
    {
        public class SliderEvent : Events.UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        float _value;
        /// <summary>
        /// Always clamps to 0..1, because this stub has no minValue, maxValue or wholeNumbers.
        /// Unity clamps to the slider's own range.
        /// </summary>
        public float value { get => _value; set { value = Mathf.Clamp01(value); if (_value != value) { _value = value; onValueChanged.Invoke(value); } } }
    }
    // Present for UniRx's extensions only.
    public class Toggle : Selectable { public bool isOn; public Events.UnityEvent<bool> onValueChanged = new Events.UnityEvent<bool>(); }
    /// <summary>
    /// value is a plain field, so setting it neither clamps nor raises onValueChanged, as Unity's
    /// Scrollbar does.
    /// </summary>
    public class Scrollbar : Selectable { public float value; public Events.UnityEvent<float> onValueChanged = new Events.UnityEvent<float>(); }
    public class ScrollRect : UIBehaviour { public Vector2 normalizedPosition; public Events.UnityEvent<Vector2> onValueChanged = new Events.UnityEvent<Vector2>(); }
    public class InputField : Selectable
    {
        /// <summary>
        /// Setting text raises nothing here; Unity's InputField raises onValueChanged when text
        /// changes.
        /// </summary>
        public string text = "";
        public Events.UnityEvent<string> onEndEdit = new Events.UnityEvent<string>(), onValueChanged = new Events.UnityEvent<string>();
    }

    public class AspectRatioFitter : UIBehaviour
    {
        public float aspectRatio = 1;
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour { }
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true;
    }
    public interface ICanvasRaycastFilter { bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera); }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // The camera is ignored and the result is always true. Unity casts a ray through the
            // camera onto the rectangle's plane and returns false when it misses.
            localPoint = rect.InverseTransformPoint(screenPoint);
            return true;
        }
    }

    /// <summary>Not Unity API: prints the active UI a player would see, one line an object, indented by depth,
    /// with the liquid's particles by colour; then the sounds playing.</summary>
    public static class TextRenderer
    {
        public static string Render()
        {
            var sb = new StringBuilder();
            foreach (var g in Engine.objects.Where(o => o.transform.parent == null && o.activeInHierarchy).ToArray()) Line(g, 0, sb);
            var playing = Engine.objects.SelectMany(o => o.GetComponents<AudioSource>()).Where(a => a.isActiveAndEnabled && a.isPlaying)
                .Select(a => a.name + (a.mute ? " (muted)" : "")).ToArray();
            if (playing.Length > 0) sb.AppendLine("playing: " + string.Join(", ", playing));
            return sb.ToString();
        }

        static void Line(GameObject g, int depth, StringBuilder sb)
        {
            var parts = new List<string>();
            var group = g.GetComponent<CanvasGroup>();
            var hidden = group && group.enabled && group.alpha <= 0;
            if (group && group.enabled) parts.Add($"alpha {group.alpha:0.##}");
            foreach (var gr in g.GetComponents<Graphic>().Where(x => x.enabled))
            {
                if (gr is Text t) parts.Add($"\"{t.text.Replace("\n", "\\n")}\"");
                if (gr is Image i) parts.Add("image " + (i.sprite ? i.sprite.name : "none"));
                if (gr is RawImage r) parts.Add("raw " + (r.texture ? r.texture.name : "none"));
                parts.Add(gr.color.ToString());
                if (gr is Text sized && sized.fontSize != 14) parts.Add("size " + sized.fontSize);
            }
            var system = g.GetComponent<LPParticleSystem>();
            if (system) parts.Add(system.Particles.Count + " particles" + string.Concat(system.Particles.GroupBy(p => p.color.ToString())
                .OrderByDescending(c => c.Count()).Select((c, i) => (i == 0 ? ": " : ", ") + c.Count() + " " + c.Key)));
            if (g.GetComponent<LPBody>()) parts.Add("at " + g.transform.position);
            var rot = g.transform.localEulerAngles;
            if (rot != Vector3.zero) parts.Add("rotation " + rot);
            if (parts.Count > 0) { sb.Append(' ', depth * 2).Append(g.name).Append(": ").AppendLine(string.Join(" ", parts)); depth++; }
            if (!hidden) foreach (var c in g.transform.children.ToArray()) if (c.gameObject.activeInHierarchy) Line(c.gameObject, depth, sb);
        }
    }
}
