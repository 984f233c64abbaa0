// Stand-in for the Unity player loop. Engine is NOT Unity API: it is the host's handle on the stand-in,
// running one frame of a fixed step (Start, FixedUpdate, Update, coroutines, LateUpdate, end of frame,
// destroys), delivering key presses and taps, and unloading everything between tests. As in Unity, frames run
// in real time: a frame never takes Time.time ahead of the wall clock (UniRx's time operators read that clock),
// so a second of game time takes a second.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Engine
    {
        public const float Step = 0.02f;
        public static bool quit;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Message(Type t, string name)
        {
            if (!messages.TryGetValue((t, name), out var m))
            {
                for (var x = t; m == null && x != null; x = x.BaseType)
                    m = x.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[(t, name)] = m;
            }
            return m;
        }

        // The fields a scene or Instantiate copies: those the component's own classes declare.
        internal static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Transform); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        // As Unity's serializer does: null serialized lists, arrays, strings and [Serializable] classes get empty values.
        internal static void InitSerialized(object o, int depth)
        {
            if (depth > 4) return;
            foreach (var f in Fields(o.GetType()))
            {
                var ft = f.FieldType;
                if (f.GetValue(o) != null || f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
                object v = null;
                if (ft == typeof(string)) v = "";
                else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
                else if (ft.IsClass && ft.IsSerializable && !ft.IsAbstract && !typeof(Object).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
                    InitSerialized(v = Activator.CreateInstance(ft), depth + 1);
                if (v != null) f.SetValue(o, v);
            }
        }

        // Checked as each is reached, so what an earlier script turned off this phase is passed over.
        static IEnumerable<Behaviour> Live() => objects.ToArray().SelectMany(g => g.components.ToArray())
            .OfType<Behaviour>().Where(b => b.awoken && b.isActiveAndEnabled && b);

        static void Send(string message) { foreach (var b in Live()) b.Send(message); }
        static void Starts() { foreach (var b in Live()) if (!b.started) { b.started = true; b.Send("Start"); } }

        /// <summary>Runs one frame of Step seconds, waiting first while Time.time would be ahead of the wall clock.</summary>
        public static void Frame()
        {
            Time.deltaTime = Step;
            Time.time = ++Time.frameCount * Step;
            var ahead = Time.time - clock.Elapsed.TotalSeconds;
            if (ahead > 0) Thread.Sleep(TimeSpan.FromSeconds(ahead));
            Starts();
            Send("FixedUpdate");
            Resume(w => w is WaitForFixedUpdate);
            Input.NextFrame();
            Starts();
            Send("Update");
            Resume(w => w == null || w is WaitForSeconds || w is Coroutine);
            Send("LateUpdate");
            Resume(w => w is WaitForEndOfFrame);
            foreach (var o in destroyQueue.ToArray()) DestroyNow(o);
            destroyQueue.Clear();
        }

        public static void Run(float seconds) { for (float t = 0; t < seconds - 1e-4f; t += Step) Frame(); }

        // As in Unity, what is being destroyed is no longer found while its OnDisable and OnDestroy run.
        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                foreach (var child in g.transform.children.ToArray()) DestroyNow(child.gameObject);
                objects.Remove(g);
                foreach (var c in g.components.ToArray()) DestroyNow(c);
                g.transform._parent?.children.Remove(g.transform);
            }
            else if (o is Component c && !(c is Transform))
            {
                c.gameObject.components.Remove(c);
                if (c is Behaviour b)
                {
                    b.SetOn(false);
                    if (b.awoken) b.Send("OnDestroy");
                    StopCoroutines(b);
                }
            }
            o.destroyed = true;
        }

        /// <summary>Destroys every object and resets time, the accelerometer, the prefs cache and granted permissions: a fresh start.</summary>
        public static void Unload()
        {
            foreach (var g in objects.ToArray()) if (!g.destroyed && g.transform.parent == null) DestroyNow(g);
            objects.Clear(); coroutines.Clear(); destroyQueue.Clear();
            Time.time = Time.frameCount = 0;
            clock.Restart();
            Input.acceleration = Vector3.zero;
            PlayerPrefs.Reload();
            UniAndroidPermission.Forget();
            quit = false;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            c.stack.Push(routine);
            Advance(c);
            if (!c.done) coroutines.Add(c);
            return c;
        }

        internal static void StopCoroutines(Behaviour b) => coroutines.RemoveAll(c => c.owner == b);

        static void Resume(Func<object, bool> when)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done || !coroutines.Contains(c) || !when(c.wait)) continue;
                if (c.wait is WaitForSeconds && Time.time < c.until - 1e-4f) continue;
                if (c.wait is Coroutine other && !other.done) continue;
                if ((c.wait == null || c.wait is WaitForFixedUpdate) && c.frame == Time.frameCount) continue;
                Advance(c);
                if (c.done) coroutines.Remove(c);
            }
        }

        static void Advance(Coroutine c)
        {
            while (c.stack.Count > 0)
            {
                bool more;
                try { more = c.stack.Peek().MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; c.stack.Clear(); }
                if (!more) { if (c.stack.Count > 0) c.stack.Pop(); continue; }
                var y = c.stack.Peek().Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.wait = y;
                c.frame = Time.frameCount;
                if (y is WaitForSeconds w) c.until = Time.time + w.m_Seconds;
                return;
            }
            c.done = true;
        }

        // ---- host input ----

        /// <summary>Taps an object: pointer down, up and click, at a point offset from its rect's centre,
        /// unless an ICanvasRaycastFilter on it refuses that screen point. False when refused.</summary>
        public static bool Tap(GameObject go, Vector2 offset = default)
        {
            if (!Pointer<IPointerDownHandler>(go, offset, (h, e) => h.OnPointerDown(e))) return false;
            Pointer<IPointerUpHandler>(go, offset, (h, e) => h.OnPointerUp(e));
            Pointer<IPointerClickHandler>(go, offset, (h, e) => h.OnPointerClick(e));
            return true;
        }
        public static bool Down(GameObject go) => Pointer<IPointerDownHandler>(go, default, (h, e) => h.OnPointerDown(e));
        public static bool Up(GameObject go) => Pointer<IPointerUpHandler>(go, default, (h, e) => h.OnPointerUp(e));

        static bool Pointer<T>(GameObject go, Vector2 offset, Action<T, PointerEventData> send)
        {
            if (go == null || !go.activeInHierarchy) return false;
            var rt = (RectTransform)go.transform;
            Vector2 point = rt.TransformPoint((Vector3)(rt.rect.center + offset));
            foreach (var f in go.GetComponents<ICanvasRaycastFilter>())
                if (!(f is Behaviour b && !b.isActiveAndEnabled) && !f.IsRaycastLocationValid(point, null)) return false;
            var data = new PointerEventData(null) { position = point };
            for (var t = go.transform; t != null; t = t.parent)
            {
                var handlers = t.gameObject.components.OfType<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToArray();
                if (handlers.Length == 0) continue;
                foreach (var h in handlers) send(h, data);
                break;
            }
            return true;
        }
    }
}
