// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform/RectTransform, coroutines) plus HostPlayer, the one non-Unity entry that runs frames.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            // The copy keeps the template's name as it is. Unity's Instantiate appends "(Clone)"
            // to the root copy's name.
            return (GameObject)Cloner.CloneTree(original, parent)[original];
        }

        /// <summary>
        /// Destruction takes effect within this call. The object compares equal to null at once,
        /// and OnDisable and OnDestroy run before Destroy returns. Unity defers destruction until
        /// after the current frame's Update loop.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (IsNull(obj))
            {
                return;
            }
            if (obj is GameObject go)
            {
                go.DestroyTree();
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is Behaviour b)
                {
                    b.Deactivate();
                    if (b.awoken)
                    {
                        HostPlayer.Message(b, "OnDestroy");
                    }
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else
            {
                // A Transform reaches this branch, as does any Object that is neither a GameObject
                // nor another Component. It is only flagged destroyed and stays in its
                // GameObject's component list. Unity refuses to destroy a Transform and logs an
                // error saying to destroy the GameObject instead.
                obj.destroyed = true;
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in HostPlayer.objects.ToList())
            {
                if (go.activeInHierarchy)
                {
                    var c = go.GetComponent<T>();
                    if (c != null)
                    {
                        return c;
                    }
                }
            }
            return null;
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;

        public Transform transform { get; }
        public string tag { get; set; } = "Untagged";

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new RectTransform();
            transform.gameObject = this;
            components.Add(transform);
            HostPlayer.objects.Add(this);
        }

        public GameObject gameObject => this;

        public bool activeSelf => activeSelfFlag;

        public bool activeInHierarchy => !destroyed && activeSelfFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            // Only m_Type0 of each RequireComponent attribute is added here. Unity also adds the
            // second and third types an attribute names.
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(req.m_Type0) == null)
                {
                    AddComponent(req.m_Type0);
                }
            }
            var c = (Component)Activator.CreateInstance(type);
            Attach(c);
            if (c is Behaviour b && activeInHierarchy)
            {
                b.Activate();
            }
            return c;
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb)
            {
                HostPlayer.behaviours.Add(mb);
            }
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(type.IsInstanceOfType);
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy)
            {
                return default;
            }
            var own = GetComponent<T>();
            if (own != null)
            {
                return own;
            }
            foreach (Transform child in transform)
            {
                var found = child.gameObject.GetComponentInChildren<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }

        public bool CompareTag(string tag)
        {
            // Any string is compared as it is. Unity reports an error for a tag that is not
            // defined in the project's tag list.
            return this.tag == tag;
        }

        public void SetActive(bool value)
        {
            if (value == activeSelfFlag)
            {
                return;
            }
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            if (was != activeInHierarchy)
            {
                HierarchyActiveChanged(activeInHierarchy);
            }
        }

        internal void HierarchyActiveChanged(bool active)
        {
            foreach (var b in components.OfType<Behaviour>().ToList())
            {
                if (active)
                {
                    b.Activate();
                }
                else
                {
                    b.Deactivate();
                }
            }
            foreach (Transform child in transform)
            {
                if (child.gameObject.activeSelfFlag)
                {
                    child.gameObject.HierarchyActiveChanged(active);
                }
            }
        }

        /// <summary>Calls the named method, with one argument or none, on every MonoBehaviour here.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            foreach (var mb in components.OfType<MonoBehaviour>().ToList())
            {
                // A script without the method is skipped silently. Unity's SendMessage overloads
                // without options require a receiver by default and log an error when no script
                // has the method.
                HostPlayer.Message(mb, methodName, value, true);
            }
        }

        public static GameObject Find(string path)
        {
            string[] parts = path.Trim('/').Split('/');
            foreach (var go in HostPlayer.objects.ToList())
            {
                if (go.activeInHierarchy && go.name == parts[parts.Length - 1] && go.transform.PathEndsWith(parts))
                {
                    return go;
                }
            }
            return null;
        }

        internal void DestroyTree()
        {
            if (activeInHierarchy)
            {
                HierarchyActiveChanged(false);
            }
            MarkDestroyed();
            transform.parent?.children.Remove(transform);
        }

        void MarkDestroyed()
        {
            foreach (Transform child in transform)
            {
                child.gameObject.MarkDestroyed();
            }
            foreach (var b in components.OfType<Behaviour>().ToList())
            {
                if (b.awoken)
                {
                    HostPlayer.Message(b, "OnDestroy");
                }
            }
            foreach (var c in components)
            {
                c.destroyed = true;
            }
            destroyed = true;
            HostPlayer.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get { return gameObject?.name; }
            set { if (gameObject != null) gameObject.name = value; }
        }
        public string tag => gameObject.tag;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return gameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public bool CompareTag(string tag)
        {
            return gameObject.CompareTag(tag);
        }

        public void SendMessage(string methodName, object value = null)
        {
            gameObject.SendMessage(methodName, value);
        }
    }

    public class Behaviour : Component
    {
        internal bool awoken, enableCalled, started;
        bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value)
                {
                    return;
                }
                enabledFlag = value;
                if (value)
                {
                    if (awoken && gameObject.activeInHierarchy)
                    {
                        Activate();
                    }
                }
                else if (enableCalled)
                {
                    enableCalled = false;
                    HostPlayer.Message(this, "OnDisable");
                }
            }
        }

        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;

        internal void Activate()
        {
            if (!awoken)
            {
                awoken = true;
                HostPlayer.Message(this, "Awake");
            }
            if (enabledFlag && !enableCalled && !destroyed)
            {
                enableCalled = true;
                HostPlayer.Message(this, "OnEnable");
            }
        }

        internal void Deactivate()
        {
            foreach (var co in HostPlayer.coroutines.Where(c => c.owner == this))
            {
                co.done = true;
            }
            if (enableCalled)
            {
                enableCalled = false;
                HostPlayer.Message(this, "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            HostPlayer.coroutines.Add(co);
            co.Advance();
            return co;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            var m = HostPlayer.FindMethod(GetType(), methodName, null);
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }

        public void StopAllCoroutines()
        {
            foreach (var co in HostPlayer.coroutines.Where(c => c.owner == this))
            {
                co.done = true;
            }
        }

        public void Invoke(string methodName, float time)
        {
            HostPlayer.invokes.Add(new KeyValuePair<float, Action>(Time.time + time, () =>
            {
                if (this)
                {
                    HostPlayer.Message(this, methodName);
                }
            }));
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; internal set; }
        public virtual float progress { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int lastFrame;
        object waiting;
        float waitUntil;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Ready
        {
            get
            {
                switch (waiting)
                {
                    case WaitForSeconds _: return Time.time >= waitUntil;
                    case Coroutine c: return c.done;
                    case AsyncOperation op: return op.isDone;
                    default: return true;
                }
            }
        }

        internal void Advance()
        {
            lastFrame = Time.frameCount;
            while (!done)
            {
                var top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception ex)
                {
                    done = true;
                    HostPlayer.Report(ex);
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    done = stack.Count == 0;
                    continue;
                }
                waiting = top.Current;
                if (waiting is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                if (waiting is WaitForSeconds w)
                {
                    waitUntil = Time.time + w.seconds;
                }
                return;
            }
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 localEulerAngles { get; set; }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            // worldPositionStays is ignored, and localPosition, localScale and localEulerAngles
            // stay unchanged. When it is true (as with the parent setter), Unity adjusts those
            // local values so the world position, rotation and scale stay the same.
            bool was = gameObject.activeInHierarchy;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (was != gameObject.activeInHierarchy)
            {
                gameObject.HierarchyActiveChanged(!was);
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                t = t?.children.FirstOrDefault(c => c.name == part);
            }
            return t;
        }

        public Vector3 lossyScale
        {
            get
            {
                var p = parent == null ? Vector3.one : parent.lossyScale;
                return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
            }
        }

        internal bool PathEndsWith(string[] parts)
        {
            Transform t = this;
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (t == null || t.name != parts[i])
                {
                    return false;
                }
                t = t.parent;
            }
            return true;
        }
    }

    /// <summary>Every Transform here is a RectTransform with a centred pivot.</summary>
    public class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal,
            Vertical
        }

        Vector2 size;

        public Vector2 sizeDelta
        {
            get { return size; }
            set
            {
                if (size.x == value.x && size.y == value.y)
                {
                    return;
                }
                size = value;
                foreach (var mb in gameObject.components.OfType<MonoBehaviour>().ToList())
                {
                    HostPlayer.Message(mb, "OnRectTransformDimensionsChange");
                }
            }
        }

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        /// <summary>
        /// rect is sizeDelta centred on the pivot, as if the anchors always met at one point. In
        /// Unity, stretched anchors make rect larger than sizeDelta, and anchoredPosition is
        /// measured from the anchors rather than being localPosition.
        /// </summary>
        public Rect rect => new Rect(-size.x / 2, -size.y / 2, size.x, size.y);

        public void SetSizeWithCurrentAnchors(Axis axis, float value)
        {
            sizeDelta = axis == Axis.Horizontal ? new Vector2(value, size.y) : new Vector2(size.x, value);
        }
    }

    /// <summary>
    /// The stand-in player's frame loop (not Unity API): the host or a test calls Step/Run; other threads hand
    /// work to the loop with Post. As in Unity, the loop's thread has a synchronization context that posts to it,
    /// so continuations after await run in a frame and what an async void method throws is logged.
    /// </summary>
    public static class HostPlayer
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<KeyValuePair<float, Action>> invokes = new List<KeyValuePair<float, Action>>();
        static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static readonly FrameContext context = new FrameContext();

        sealed class FrameContext : System.Threading.SynchronizationContext
        {
            public override void Post(System.Threading.SendOrPostCallback d, object state)
            {
                HostPlayer.Post(() => d(state));
            }
        }

        /// <summary>Exceptions thrown by scripts during frames and messages, which Unity logs and goes on.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        public static void Post(Action action)
        {
            posted.Enqueue(action);
        }

        public static void Step(float dt = 0.02f)
        {
            System.Threading.SynchronizationContext.SetSynchronizationContext(context);
            System.Threading.Thread.Sleep(1);
            Time.frameCount++;
            Time.deltaTime = dt;
            Time.time += dt;
            SceneManagement.SceneManager.LoadPending();
            while (posted.TryDequeue(out var action))
            {
                Guard(action);
            }
            RunStarts();
            // Update is the only per-frame message this loop sends. Unity also sends FixedUpdate
            // and LateUpdate, which scripts here never receive from Step.
            foreach (var b in behaviours.ToList())
            {
                if (b.started && b.isActiveAndEnabled && !b.destroyed)
                {
                    Message(b, "Update");
                }
            }
            foreach (var inv in invokes.Where(i => i.Key <= Time.time).ToList())
            {
                invokes.Remove(inv);
                Guard(inv.Value);
            }
            foreach (var co in coroutines.ToList())
            {
                if (!co.done && co.lastFrame != Time.frameCount && co.owner && co.Ready)
                {
                    co.Advance();
                }
            }
            coroutines.RemoveAll(c => c.done || !c.owner);
            behaviours.RemoveAll(b => b.destroyed);
            Guard(() => DG.Tweening.DOTween.ManualUpdate(dt, dt));
        }

        static void RunStarts()
        {
            List<MonoBehaviour> pending;
            while ((pending = behaviours.Where(b => !b.started && b.awoken && !b.destroyed && b.isActiveAndEnabled).ToList()).Count > 0)
            {
                foreach (var b in pending)
                {
                    b.started = true;
                    Message(b, "Start");
                }
            }
        }

        public static void Run(float seconds, float dt = 0.02f)
        {
            for (float t = 0; t < seconds - dt / 2; t += dt)
            {
                Step(dt);
            }
        }

        /// <summary>Steps until done() holds or maxSeconds of game time pass; returns done().</summary>
        public static bool RunUntil(Func<bool> done, float maxSeconds = 10f)
        {
            for (float t = 0; !done() && t < maxSeconds; t += 0.02f)
            {
                Step();
            }
            return done();
        }

        /// <summary>Drops every object, tween, coroutine and queued call (a fresh player for the next scene or test).</summary>
        public static void Reset()
        {
            DG.Tweening.DOTween.KillAll();
            foreach (var go in objects)
            {
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            Exceptions.Clear();
            posted.Clear();
            SceneManagement.SceneManager.pending = null;
        }

        internal static void Report(Exception ex)
        {
            if (ex is TargetInvocationException tie && tie.InnerException != null)
            {
                ex = tie.InnerException;
            }
            Exceptions.Add(ex);
            Debug.LogError(ex.ToString());
        }

        static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                Report(ex);
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, Type argType)
        {
            string key = type.FullName + "." + name + "(" + argType + ")";
            if (methods.TryGetValue(key, out var found))
            {
                return found;
            }
            for (var t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var ps = m.GetParameters();
                    if (m.Name == name && (ps.Length == 0 || (argType != null && ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(argType))))
                    {
                        found = m;
                        if (ps.Length == 1)
                        {
                            break;
                        }
                    }
                }
            }
            methods[key] = found;
            return found;
        }

        /// <summary>Calls a message method (private too) the way Unity does, logging what it throws.</summary>
        internal static void Message(Behaviour target, string name, object arg = null, bool withArg = false)
        {
            var m = FindMethod(target.GetType(), name, withArg ? arg?.GetType() ?? typeof(object) : null);
            if (m == null)
            {
                return;
            }
            try
            {
                object result = m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null);
                // Any message method that returns an IEnumerator is started as a coroutine here,
                // including Awake, OnEnable and Update. Unity allows this for Start and some event
                // messages but reports an error for Update and similar messages.
                if (result is IEnumerator routine && target is MonoBehaviour mb)
                {
                    mb.StartCoroutine(routine);
                }
            }
            catch (Exception ex)
            {
                Report(ex);
            }
        }
    }

    /// <summary>Instantiate's deep copy: serialized fields, lists and [Serializable] classes; references into the tree point at the copy.</summary>
    static class Cloner
    {
        internal static Dictionary<object, object> CloneTree(GameObject source, Transform parent)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var root = Copy(source, map);
            foreach (var pair in map.ToList())
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    CopyFields(from, pair.Value, from.GetType(), map);
                }
            }
            bool active = root.activeSelfFlag;
            root.activeSelfFlag = false;
            root.transform.SetParent(parent, false);
            root.SetActive(active);
            return map;
        }

        static GameObject Copy(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, activeSelfFlag = source.activeSelfFlag };
            map[source] = go;
            map[source.transform] = go.transform;
            var t = (RectTransform)go.transform;
            var st = (RectTransform)source.transform;
            t.localPosition = st.localPosition;
            t.localScale = st.localScale;
            t.localEulerAngles = st.localEulerAngles;
            t.sizeDelta = st.sizeDelta;
            foreach (var c in source.components.Where(c => !(c is Transform)))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType());
                go.Attach(copy);
                if (c is Behaviour b)
                {
                    ((Behaviour)copy).enabled = b.enabled;
                }
                map[c] = copy;
            }
            foreach (Transform child in source.transform)
            {
                Copy(child.gameObject, map).transform.SetParent(go.transform, false);
            }
            return go;
        }

        static bool StubType(Type t)
        {
            string ns = t.Namespace ?? "";
            return ns.StartsWith("UnityEngine") || ns.StartsWith("TMPro") || ns.StartsWith("Doozy");
        }

        static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
        {
            for (var t = type; t != null && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // readonly fields pass this test and get the source's value. Unity's
                    // serializer skips readonly fields, so in Unity the copy would keep the value
                    // its constructor and field initializers gave.
                    bool serialized = (f.IsPublic || f.IsDefined(typeof(SerializeField)) || StubType(t)) && !f.IsNotSerialized;
                    if (serialized && !typeof(Delegate).IsAssignableFrom(f.FieldType) && Copyable(f.FieldType))
                    {
                        f.SetValue(to, CloneValue(f.GetValue(from), map));
                    }
                }
            }
        }

        static bool Copyable(Type t)
        {
            // Interface-typed fields are carried over here, by reference unless the value is a
            // list or a [Serializable] class. Unity's Instantiate leaves such fields unset unless
            // they are marked [SerializeReference].
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsArray || t.IsInterface
                || typeof(IList).IsAssignableFrom(t) && t.IsGenericType || t.IsDefined(typeof(SerializableAttribute), false) && !typeof(IDictionary).IsAssignableFrom(t);
        }

        static object CloneValue(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                // A null field stays null in the copy. Unity's serializer stores no null for a
                // [Serializable] class field and gives the copy a fresh instance instead.
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _:
                    return value;
                case Events.UnityEventBase e:
                    return e.CloneFor(map);
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++)
                    {
                        array.SetValue(CloneValue(a.GetValue(i), map), i);
                    }
                    return array;
                case IList list:
                    var copy = (IList)Activator.CreateInstance(list.GetType());
                    foreach (var item in list)
                    {
                        copy.Add(CloneValue(item, map));
                    }
                    return copy;
            }
            var type = value.GetType();
            if (type.IsValueType || !type.IsDefined(typeof(SerializableAttribute), false))
            {
                return value;
            }
            var obj = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(value, obj, type, map);
            return obj;
        }
    }
}
