// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform): hierarchy, activation, the message lifecycle and coroutines.
// Not Unity's code; only what the game scripts and UniRx call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string _name = "";
        internal bool destroyed;
        public virtual string name { get => _name; set => _name = value; }
        /// <summary>
        /// An identity hash, which two live objects can share, while Unity's instance IDs are
        /// unique among loaded objects.
        /// </summary>
        public int GetInstanceID() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;
        public override int GetHashCode() => GetInstanceID();
        public override string ToString() => name;

        // Destroy takes effect at the end of the frame, as in Unity.
        public static void Destroy(Object obj, float t = 0f) { if (obj) Engine.destroyQueue.Add(obj); }
        /// <summary>
        /// An empty body that keeps nothing, unlike Unity, where the object survives loading a new
        /// scene.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T Instantiate<T>(T original, Transform parent = null) where T : Object
        {
            var go = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = Clone(go, map);
            copy.name = go.name + "(Clone)";
            if (parent != null) copy.transform.SetParent(parent, false);
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            copy.Activate(true);
            return (T)map[original];
        }

        static GameObject Clone(GameObject go, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(go.name) { tag = go.tag };
            copy.active = go.active;
            copy.building = true;
            map[go] = copy;
            var t = go.transform; var ct = (RectTransform)copy.transform;
            ct.localPosition = t.localPosition; ct.localEulerAngles = t.localEulerAngles; ct.localScale = t.localScale;
            ct.sizeDelta = t.sizeDelta; ct.pivot = t.pivot;
            map[t] = ct;
            foreach (var c in go.components.Skip(1)) map[c] = copy.AddComponent(c.GetType());
            foreach (var child in t.children) Clone(child.gameObject, map).transform.SetParent(ct, false);
            copy.building = false;
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            foreach (var f in Engine.Fields(from.GetType()))
            {
                var v = f.GetValue(from);
                f.SetValue(to, v is Object o && map.TryGetValue(o, out var m) ? m : v);
            }
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, building;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            Engine.objects.Add(this);
            var t = new RectTransform();
            t.gameObject = this;
            components.Add(t);
        }

        public GameObject gameObject => this;
        // As in Unity, a destroyed object's transform is no longer there.
        public Transform transform => destroyed ? throw new MissingReferenceException("The object of type 'GameObject' has been destroyed") : (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => !destroyed && active && !building && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            var before = activeInHierarchy;
            active = value;
            if (before != activeInHierarchy) Activate(!before);
        }

        // Sends Awake/OnEnable or OnDisable down the hierarchy to what changed state.
        internal void Activate(bool on)
        {
            if (on != activeInHierarchy) return;
            foreach (var c in components.ToArray())
            {
                if (!(c is Behaviour b)) continue;
                if (on) b.Enable();
                else { b.SetOn(false); Engine.StopCoroutines(b); }
            }
            foreach (var child in transform.children.ToArray()) if (child.gameObject.active) child.gameObject.Activate(on);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        /// <summary>
        /// DisallowMultipleComponent is not checked here, while Unity refuses a second component of
        /// such a type on one object.
        /// </summary>
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type) == null) AddComponent(r.m_Type);
            if (type == typeof(RectTransform) || type == typeof(Transform)) return transform;
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            Engine.InitSerialized(c, 0);
            components.Add(c);
            if (c is Behaviour b && activeInHierarchy) b.Enable();
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy) return new T[0];
            return components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>(includeInactive))).ToArray();
        }

        /// <summary>
        /// Matches the whole name only; Unity also takes a path through the hierarchy separated by
        /// '/'.
        /// </summary>
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        /// <summary>
        /// Any tag string is accepted, while Unity throws a UnityException for a tag that is not
        /// defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        internal bool awoken, started, on;
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (awoken && gameObject.activeInHierarchy) SetOn(value);
            }
        }
        public bool isActiveAndEnabled => _enabled && gameObject.activeInHierarchy;

        internal void SetOn(bool value) { if (on != value) { on = value; Send(value ? "OnEnable" : "OnDisable"); } }
        // Awake once, then OnEnable if Awake left it active and enabled.
        internal void Enable()
        {
            if (!awoken) { awoken = true; Send("Awake"); }
            if (isActiveAndEnabled) SetOn(true);
        }
        internal void Send(string message)
        {
            var m = Engine.Message(GetType(), message);
            if (m == null) return;
            try { m.Invoke(this, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopCoroutine(IEnumerator routine) => Engine.coroutines.RemoveAll(c => c.routine == routine);
        public void StopCoroutine(Coroutine routine) => Engine.coroutines.Remove(routine);
    }

    public class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition, localEulerAngles, localScale = Vector3.one;
        public Vector2 sizeDelta = new Vector2(100, 100), pivot = new Vector2(0.5f, 0.5f);

        public Transform parent { get => _parent; set => SetParent(value); }
        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            var wasActive = gameObject.activeInHierarchy;
            var pos = position;
            _parent?.children.Remove(this);
            _parent = p;
            p?.children.Add(this);
            // Only the world position is kept; Unity also adjusts local rotation and scale so that
            // world rotation and scale stay the same.
            if (worldPositionStays) position = pos;
            if (wasActive != gameObject.activeInHierarchy) gameObject.Activate(!wasActive);
        }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Quaternion localRotation { get => Quaternion.Euler(localEulerAngles); set => localEulerAngles = value.eulerAngles; }
        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }
        public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);
        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }
        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var s = lossyScale;
            var v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(v.x / s.x, v.y / s.y, v.z / s.z);
        }
    }

    // Every object's transform is a RectTransform here; anchors are taken as joined, so the rect is sizeDelta round the pivot.
    public class RectTransform : Transform
    {
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float until;
        internal int frame;
        internal bool done;
    }
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float m_Seconds; public WaitForSeconds(float seconds) { m_Seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute { public Type m_Type; public RequireComponent(Type type) { m_Type = type; } }
    public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }
    /// <summary>
    /// The header text is dropped; Unity's attribute keeps it in a field.
    /// </summary>
    public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    /// <summary>
    /// The limits are dropped; Unity's attribute keeps them as min and max.
    /// </summary>
    public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    public sealed class MultilineAttribute : PropertyAttribute { }
    public sealed class DisallowMultipleComponent : Attribute { }
    public abstract class PropertyAttribute : Attribute { }
}
