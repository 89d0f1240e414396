// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Transform,
// MonoBehaviour and its messages, coroutines). Written from what the game's scripts call; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    public class Object
    {
        public string name { get; set; }
        internal bool destroyed;

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed, bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// This gives the bare name, unlike Unity, which appends the type in brackets.
        /// </summary>
        public override string ToString() => name;

        /// <summary>
        /// The copy keeps the original's name and gets every instance field, private ones included.
        /// Unity appends "(Clone)" to the name and copies only serialized fields.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<object, object>();
            GameObject copy = source.CloneTree(map);
            copy.transform.SetParent(parent, false);
            foreach (var pair in map.Where(p => p.Key is Component).ToList())
                ((Component)pair.Value).CopyFieldsFrom((Component)pair.Key, map);
            copy.AwakeTree();
            return (T)map[original];
        }

        /// <summary>
        /// Destruction takes effect at once and no OnDestroy is sent. Unity defers it to the end of
        /// the frame and then calls OnDestroy.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go) go.DestroyTree();
            else if (obj is Component c) { c.gameObject.components.Remove(c); c.destroyed = true; }
            else if (obj) obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            go.transform.root.gameObject.dontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in GameObject.all.ToList())
            {
                if (!go.activeInHierarchy || go.isAsset) continue;
                foreach (var c in go.components) if (c is T t && c) return t;
            }
            return null;
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true, dontDestroy, isAsset;
        public string tag = "Untagged";
        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            all.Add(this);
            transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(transform);
            foreach (var t in types) if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }

        public GameObject gameObject => this;
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => activeSelfValue && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal void Attach(Component c) { c.gameObject = this; c.name = name; components.Add(c); }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) && !(transform is RectTransform))
            {
                var rect = new RectTransform();
                rect.CopyTransform(transform);
                components[components.IndexOf(transform)] = rect;
                rect.gameObject = this;
                rect.name = name;
                foreach (Transform child in transform.children) child.parentValue = rect;
                transform = rect;
                return rect;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is MonoBehaviour mb && activeInHierarchy && !isAsset && !Host.building) mb.Wake();
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            foreach (var go in transform.Walk())
                if (includeInactive || go.activeInHierarchy) list.AddRange(go.components.OfType<T>());
            return list.ToArray();
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            var before = transform.Walk().Where(g => g.activeInHierarchy).ToList();
            activeSelfValue = value;
            if (isAsset) return;
            if (value)
            {
                foreach (var go in transform.Walk().Where(g => g.activeInHierarchy).ToList())
                    foreach (var mb in go.components.OfType<MonoBehaviour>().ToList()) mb.Wake();
            }
            else
            {
                foreach (var go in before)
                    foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
                        if (mb.awoken && mb.enabled) mb.Send("OnDisable");
                MonoBehaviour.StopAllFor(before);
            }
        }

        internal GameObject CloneTree(Dictionary<object, object> map)
        {
            var copy = new GameObject(name) { activeSelfValue = activeSelfValue, tag = tag };
            if (transform is RectTransform) copy.AddComponent(typeof(RectTransform));
            copy.transform.CopyTransform(transform);
            map[this] = copy;
            map[transform] = copy.transform;
            foreach (var c in components.Where(c => !(c is Transform)))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(cc);
                map[c] = cc;
            }
            foreach (var child in transform.children.ToList())
                child.gameObject.CloneTree(map).transform.SetParent(copy.transform, false);
            return copy;
        }

        internal void AwakeTree()
        {
            if (!activeInHierarchy || isAsset) return;
            foreach (var go in transform.Walk().Where(g => g.activeInHierarchy).ToList())
                foreach (var mb in go.components.OfType<MonoBehaviour>().ToList()) mb.Wake();
        }

        internal void DestroyTree()
        {
            if (destroyed) return;
            var tree = transform.Walk().ToList();
            foreach (var go in tree)
                foreach (var mb in go.components.OfType<MonoBehaviour>())
                    if (mb.awoken && mb.enabled && go.activeInHierarchy) mb.Send("OnDisable");
            MonoBehaviour.StopAllFor(tree);
            foreach (var go in tree)
            {
                go.destroyed = true;
                foreach (var c in go.components) c.destroyed = true;
                all.Remove(go);
            }
            transform.SetParent(null, true);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);

        // Instantiate copies every field; references into the copied tree point at the copies.
        internal virtual void CopyFieldsFrom(Component source, Dictionary<object, object> map)
        {
            for (var type = GetType(); type != null && type != typeof(Component); type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (type == typeof(MonoBehaviour)) continue;
                    object value = f.GetValue(source);
                    if (value != null && map.TryGetValue(value, out var mapped)) value = mapped;
                    else if (value is Array arr)
                    {
                        var copy = (Array)arr.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) != null && map.TryGetValue(copy.GetValue(i), out var m)) copy.SetValue(m, i);
                        value = copy;
                    }
                    f.SetValue(this, value);
                }
        }
    }

    public class Behaviour : Component
    {
        bool enabledValue = true;
        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (this is MonoBehaviour mb && mb.awoken && gameObject.activeInHierarchy) mb.Send(value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal float wakeTime;
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        internal static readonly List<MonoBehaviour> live = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour target, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        internal bool awoken, started;

        internal void Wake()
        {
            if (!awoken)
            {
                awoken = true;
                live.Add(this);
                Send("Awake");
            }
            if (enabled && gameObject.activeInHierarchy && !destroyed) Send("OnEnable");
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal MethodInfo Find(string message)
        {
            if (methods.TryGetValue((GetType(), message), out var found)) return found;
            for (var type = GetType(); type != null && type != typeof(MonoBehaviour) && found == null; type = type.BaseType)
                found = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == message);
            return methods[(GetType(), message)] = found;
        }

        internal object Send(string message, params object[] args)
        {
            var m = Find(message);
            if (m == null || m.GetParameters().Length != args.Length) return null;
            try { return m.Invoke(this, args); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); return null; }
        }

        internal bool Has(string message) => Find(message) != null;

        internal void RunStart()
        {
            started = true;
            if (Send("Start") is IEnumerator routine) StartCoroutine(routine);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { owner = this };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null) { routine.done = true; coroutines.Remove(routine); } }

        internal static void StopAllFor(IEnumerable<GameObject> objects)
        {
            var set = new HashSet<GameObject>(objects);
            foreach (var co in coroutines.Where(c => set.Contains(c.owner.gameObject)).ToList()) co.owner.StopCoroutine(co);
        }

        internal static void Step(Coroutine co)
        {
            while (!co.done && co.stack.Count > 0)
            {
                var top = co.stack.Peek();
                if (!top.MoveNext()) { co.stack.Pop(); continue; }
                switch (top.Current)
                {
                    case WaitForSeconds wait: co.wakeTime = Time.time + wait.seconds; return;
                    case IEnumerator nested: co.stack.Push(nested); continue;
                    // Any other yielded value, a Coroutine included, resumes at the next step.
                    // Unity waits for a yielded Coroutine to finish.
                    default: co.wakeTime = 0; return;
                }
            }
            co.done = true;
            coroutines.Remove(co);
        }

        public void Invoke(string methodName, float time) => invokes.Add((this, methodName, Time.time + time));
    }

    public class Transform : Component
    {
        internal Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Transform parent { get => parentValue; set => SetParent(value, true); }
        public Transform root => parentValue == null ? this : parentValue.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public int GetSiblingIndex() => parentValue == null ? 0 : parentValue.children.IndexOf(this);
        /// <summary>
        /// This matches direct children by exact name only. Unity also accepts a slash-separated
        /// path to a deeper child.
        /// </summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 world = position, scale = lossyScale;
            parentValue?.children.Remove(this);
            parentValue = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = world;
                Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public Vector3 lossyScale
        {
            get
            {
                if (parentValue == null) return localScale;
                Vector3 p = parentValue.lossyScale;
                return new Vector3(localScale.x * p.x, localScale.y * p.y, localScale.z * p.z);
            }
        }

        public Vector3 position
        {
            get => parentValue == null ? localPosition : parentValue.TransformPoint(localPosition);
            set => localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value);
        }

        /// <summary>
        /// Rotation is ignored here and in InverseTransformPoint, unlike Unity, which applies it.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale;
            return position + new Vector3(p.x * s.x, p.y * s.y, p.z * s.z);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, d = p - position;
            return new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
        }

        public void Translate(Vector2 translation) => position += (Vector3)translation;

        internal virtual void CopyTransform(Transform other)
        {
            localPosition = other.localPosition;
            localScale = other.localScale;
            localEulerAngles = other.localEulerAngles;
        }

        internal IEnumerable<GameObject> Walk()
        {
            yield return gameObject;
            foreach (var child in children.ToList())
                foreach (var go in child.Walk()) yield return go;
        }

        internal override void CopyFieldsFrom(Component source, Dictionary<object, object> map) { }
    }

    // Anchors are kept as values; the anchored position is the local position (anchors at the parent's centre).
    public class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        /// <summary>
        /// The size is sizeDelta alone. Unity adds the parent's size times the anchor spread, so
        /// stretched anchors give a different rect.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);

        public Vector2 offsetMin
        {
            get => anchoredPosition - new Vector2(sizeDelta.x * pivot.x, sizeDelta.y * pivot.y);
            set
            {
                Vector2 max = offsetMax;
                sizeDelta = max - value;
                anchoredPosition = value + new Vector2(sizeDelta.x * pivot.x, sizeDelta.y * pivot.y);
            }
        }

        public Vector2 offsetMax
        {
            get => anchoredPosition + new Vector2(sizeDelta.x * (1 - pivot.x), sizeDelta.y * (1 - pivot.y));
            set
            {
                Vector2 min = offsetMin;
                sizeDelta = value - min;
                anchoredPosition = min + new Vector2(sizeDelta.x * pivot.x, sizeDelta.y * pivot.y);
            }
        }

        internal override void CopyTransform(Transform other)
        {
            base.CopyTransform(other);
            if (other is RectTransform r)
            {
                anchorMin = r.anchorMin;
                anchorMax = r.anchorMax;
                sizeDelta = r.sizeDelta;
                pivot = r.pivot;
            }
        }
    }
}
