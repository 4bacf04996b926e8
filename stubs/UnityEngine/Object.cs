// Stands in for Unity's UnityEngine.Object, GameObject, Component, Transform, Behaviour,
// MonoBehaviour and ScriptableObject: a plain in-memory scene with Unity's null semantics for
// destroyed objects and the message methods (Awake, OnEnable, Start, Update, OnDestroy...)
// called by the frame loop of EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public partial class Object
    {
        private static int s_NextId;
        private readonly int _id = System.Threading.Interlocked.Increment(ref s_NextId);
        internal bool m_Destroyed;
        private string _name = "";

        public virtual string name { get => _name; set => _name = value ?? ""; }

        public override int GetHashCode() => _id;

        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);

        public override string ToString() => IsNull(this) ? "null" : name + " (" + GetType().FullName + ")";

        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_Destroyed;

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x), yNull = IsNull(y);
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static implicit operator bool(Object exists) => !IsNull(exists);

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            if (t > 0f) { Scene.DestroyLater(obj, Time.time + t); return; }
            if (EngineLoop.IsPlaying) Scene.DestroyAtEndOfFrame(obj);
            else DestroyImmediate(obj);
        }

        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);

        /// <summary>
        /// allowDestroyingAssets is ignored in this stub. Unity refuses to destroy an asset unless
        /// it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsNull(obj)) return;
            obj.DestroyNow();
        }

        internal virtual void DestroyNow()
        {
            m_Destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // In this stub, a child object or its component makes its root persist. Unity instead
            // warns that DontDestroyOnLoad works only for root GameObjects or components on them.
            if (go != null) go.transform.root.gameObject.m_DontDestroyOnLoad = true;
        }

        public static Object FindObjectOfType(Type type) => FindObjectOfType(type, false);

        public static Object FindObjectOfType(Type type, bool includeInactive) => FindObjectsOfType(type, includeInactive).FirstOrDefault();

        public static Object[] FindObjectsOfType(Type type, bool includeInactive)
        {
            var found = new List<Object>();
            foreach (var go in Scene.All.ToArray())
            {
                if (!go || (!includeInactive && !go.activeInHierarchy)) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (var c in go.m_Components)
                    if (c && type.IsInstanceOfType(c) && (includeInactive || !(c is Behaviour b) || b.enabled)) found.Add(c);
            }
            return found.ToArray();
        }
    }

    /// <summary>The scene: every live GameObject, and the objects waiting to be destroyed.</summary>
    internal static class Scene
    {
        internal static readonly List<GameObject> All = new List<GameObject>();
        private static readonly List<Object> s_EndOfFrame = new List<Object>();
        private static readonly List<KeyValuePair<float, Object>> s_Later = new List<KeyValuePair<float, Object>>();

        internal static void DestroyAtEndOfFrame(Object obj) { if (!s_EndOfFrame.Contains(obj)) s_EndOfFrame.Add(obj); }

        internal static void DestroyLater(Object obj, float at) => s_Later.Add(new KeyValuePair<float, Object>(at, obj));

        internal static void ProcessDestroys()
        {
            for (int i = s_Later.Count - 1; i >= 0; i--)
                if (s_Later[i].Key <= Time.time) { s_EndOfFrame.Add(s_Later[i].Value); s_Later.RemoveAt(i); }
            while (s_EndOfFrame.Count > 0)
            {
                var batch = s_EndOfFrame.ToArray();
                s_EndOfFrame.Clear();
                foreach (var o in batch) Object.DestroyImmediate(o);
            }
        }

        private static readonly Dictionary<Type, int> s_Order = new Dictionary<Type, int>();

        /// <summary>The active and enabled behaviours, in script execution order ([DefaultExecutionOrder]), then creation order.</summary>
        internal static MonoBehaviour[] Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in All)
            {
                if (!go || !go.activeInHierarchy) continue;
                foreach (var c in go.m_Components)
                    if (c is MonoBehaviour mb && mb && mb.enabled) list.Add(mb);
            }
            return list.OrderBy(mb => ExecutionOrder(mb.GetType())).ToArray();
        }

        private static int ExecutionOrder(Type t)
        {
            lock (s_Order)
            {
                if (!s_Order.TryGetValue(t, out int order))
                    s_Order[t] = order = (t.GetCustomAttributes(typeof(DefaultExecutionOrder), true).FirstOrDefault() as DefaultExecutionOrder)?.order ?? 0;
                return order;
            }
        }

        /// <summary>Destroys every object (play mode ends, or a new host starts).</summary>
        internal static void Clear()
        {
            s_EndOfFrame.Clear();
            s_Later.Clear();
            foreach (var go in All.ToArray())
                if (go && go.transform.parent == null) Object.DestroyImmediate(go);
            All.Clear();
        }
    }

    public partial class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_DontDestroyOnLoad;
        private bool _activeSelf = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, Type.EmptyTypes) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Scene.All.Add(this);
            var t = new Transform();
            t.m_GameObject = this;
            m_Components.Add(t);
            foreach (var c in components ?? Type.EmptyTypes) AddComponent(c);
        }

        public Transform transform => (Transform)m_Components[0];

        public GameObject gameObject => this;

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy => !m_Destroyed && _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (m_Destroyed || _activeSelf == value) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            bool now = activeInHierarchy;
            if (was != now) transform.OnHierarchyActiveChanged(now);
        }

        internal void OnActiveChanged(bool now)
        {
            foreach (var c in m_Components.ToArray())
            {
                if (!(c is Behaviour b) || !c) continue;
                if (now) { b.EnsureAwake(); if (b.enabled) b.CallEnable(); }
                else if (b.enabled && b.m_Awoken)
                {
                    if (b is MonoBehaviour mb) mb.StopAllCoroutines();
                    b.CallDisable();
                }
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (m_Destroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType.IsInstanceOfType(transform)) return transform;
                if (componentType != typeof(RectTransform)) return null;
                // A plain Transform becomes a RectTransform, keeping its place in the hierarchy.
                var old = transform;
                var rt = new RectTransform { m_GameObject = this, position = old.position };
                var parent = old.parent;
                int index = old.GetSiblingIndex();
                if (parent != null) { parent.m_Children[index] = rt; }
                rt.SetParentDirect(parent);
                foreach (var child in old.m_Children.ToArray()) child.SetParentDirect(rt);
                rt.m_Children.AddRange(old.m_Children);
                old.m_Children.Clear();
                old.m_Destroyed = true;
                m_Components[0] = rt;
                return rt;
            }
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (rt != null && GetComponent(rt) == null) AddComponent(rt);
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (c is Behaviour b && activeInHierarchy)
            {
                b.EnsureAwake();
                if (b.enabled && !c.m_Destroyed) b.CallEnable();
            }
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => m_Components.FirstOrDefault(c => c && type.IsInstanceOfType(c));

        public T[] GetComponents<T>() => m_Components.Where(c => c && c is T).Cast<T>().ToArray();

        public Component[] GetComponents(Type type) => m_Components.Where(c => c && type.IsInstanceOfType(c)).ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);

        public Component GetComponentInChildren(Type type, bool includeInactive) => GetComponentsInChildren(type, includeInactive).FirstOrDefault();

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            Collect(this, type, includeInactive, list);
            return list.ToArray();
        }

        private static void Collect(GameObject go, Type type, bool includeInactive, List<Component> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            list.AddRange(go.GetComponents(type));
            foreach (var child in go.transform.m_Children.ToArray()) Collect(child.gameObject, type, includeInactive, list);
        }

        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (var c in m_Components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || !c) continue;
                received |= mb.InvokeMessage(methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (name.Contains('/'))
            {
                var parts = name.TrimStart('/').Split('/');
                foreach (var root in Scene.All.ToArray())
                {
                    if (!root || root.transform.parent != null || root.name != parts[0] || !root.activeInHierarchy) continue;
                    var t = parts.Length == 1 ? root.transform : root.transform.Find(string.Join("/", parts.Skip(1)));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return Scene.All.ToArray().FirstOrDefault(g => g && g.activeInHierarchy && g.name == name);
        }

        internal override void DestroyNow()
        {
            if (m_Destroyed) return;
            foreach (var child in transform.m_Children.ToArray()) child.gameObject.DestroyNow();
            bool active = activeInHierarchy;
            foreach (var c in m_Components.ToArray().Reverse())
                if (c is Behaviour b) b.CallDestroyMessages(active);
            foreach (var c in m_Components) c.m_Destroyed = true;
            transform.SetParentInternal(null);
            m_Destroyed = true;
            Scene.All.Remove(this);
        }
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public partial class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;

        public Transform transform => m_GameObject?.transform;

        public override string name { get => m_GameObject?.name ?? base.name; set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; } }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponents<T>() => gameObject.GetComponents<T>();

        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

        internal override void DestroyNow()
        {
            if (m_Destroyed) return;
            // Destroying a Transform here destroys its whole GameObject. Unity instead logs an
            // error that destroying the transform component is not allowed, and keeps both.
            if (this is Transform) { gameObject.DestroyNow(); return; }
            if (this is Behaviour b) b.CallDestroyMessages(gameObject.activeInHierarchy);
            m_Destroyed = true;
            gameObject.m_Components.Remove(this);
        }
    }

    public partial class Transform : Component
    {
        internal readonly List<Transform> m_Children = new List<Transform>();
        private Transform _parent;

        public Transform parent { get => _parent; set => SetParent(value); }

        public Transform root { get { var t = this; while (t._parent != null) t = t._parent; return t; } }

        public Vector3 position { get; set; }

        public void SetParent(Transform p) => SetParent(p, true);

        /// <summary>
        /// worldPositionStays is ignored in this stub: position is stored as it is, so the world
        /// position always stays. In Unity, false keeps the local position instead.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            bool was = gameObject.activeInHierarchy;
            SetParentInternal(p);
            bool now = gameObject.activeInHierarchy;
            if (was != now) OnHierarchyActiveChanged(now);
        }

        internal void SetParentDirect(Transform p) => _parent = p;

        internal void SetParentInternal(Transform p)
        {
            if (_parent == p) return;
            _parent?.m_Children.Remove(this);
            _parent = p;
            p?.m_Children.Add(this);
        }

        internal void OnHierarchyActiveChanged(bool now)
        {
            gameObject.OnActiveChanged(now);
            foreach (var child in m_Children.ToArray())
                if (child.gameObject.activeSelf) child.OnHierarchyActiveChanged(now);
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                t = t.m_Children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        /// <summary>
        /// A root object always reports 0 in this stub. Unity returns its index among the scene's
        /// root objects.
        /// </summary>
        public int GetSiblingIndex() => _parent == null ? 0 : _parent.m_Children.IndexOf(this);
    }

    public partial class Behaviour : Component
    {
        private bool _enabled = true;
        internal bool m_Awoken;
        internal bool m_OnEnableCalled;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (m_Destroyed || gameObject == null || !gameObject.activeInHierarchy) return;
                if (value) { EnsureAwake(); CallEnable(); }
                else CallDisable();
            }
        }

        public bool isActiveAndEnabled => this && _enabled && gameObject.activeInHierarchy;

        internal void EnsureAwake()
        {
            if (m_Awoken) return;
            m_Awoken = true;
            (this as MonoBehaviour)?.Message("Awake");
        }

        internal void CallEnable()
        {
            if (m_OnEnableCalled || m_Destroyed) return;
            m_OnEnableCalled = true;
            (this as MonoBehaviour)?.Message("OnEnable");
        }

        internal void CallDisable()
        {
            if (!m_OnEnableCalled) return;
            m_OnEnableCalled = false;
            (this as MonoBehaviour)?.Message("OnDisable");
        }

        internal void CallDestroyMessages(bool active)
        {
            if (this is MonoBehaviour mb) mb.StopAllCoroutines();
            if (active && _enabled) CallDisable();
            if (m_Awoken) (this as MonoBehaviour)?.Message("OnDestroy");
        }
    }

    public partial class MonoBehaviour : Behaviour
    {
        private static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        internal bool m_Started;

        internal static MethodInfo FindMethod(Type type, string name)
        {
            lock (s_Methods)
            {
                if (s_Methods.TryGetValue((type, name), out var m)) return m;
                for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition)
                        .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                    if (m != null) break;
                }
                s_Methods[(type, name)] = m;
                return m;
            }
        }

        internal bool HasMessage(string name) => FindMethod(GetType(), name) != null;

        /// <summary>Calls a message method (Awake, Update...) if the script has one; an exception is logged as Unity does.</summary>
        internal void Message(string name) => InvokeMessage(name, null);

        internal bool InvokeMessage(string name, object arg)
        {
            var m = FindMethod(GetType(), name);
            if (m == null) return false;
            InvokeMethod(m, arg);
            return true;
        }

        private void InvokeMethod(MethodInfo m, object arg)
        {
            try
            {
                var ps = m.GetParameters();
                object result = m.Invoke(this, ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) });
                // In this stub, any message method that returns an IEnumerator is started as a
                // coroutine, Awake and Update included. Unity reports an error that those methods
                // cannot be coroutines.
                if (result is IEnumerator routine) StartCoroutine(routine);
            }
            catch (TargetInvocationException e) when (e.InnerException is ExitGUIException) { throw e.InnerException; }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException, this); }
            catch (ArgumentException e) { Debug.LogError("Failed to call function " + m.Name + " of class " + GetType().Name + ": " + e.Message); }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null) Coroutines.Stop(routine); }

        public void StopAllCoroutines() => Coroutines.StopAll(this);
    }

    public partial class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.CallMessage("Awake");
            so.CallMessage("OnEnable");
            return so;
        }

        internal void CallMessage(string name)
        {
            for (var t = GetType(); t != null && t != typeof(ScriptableObject); t = t.BaseType)
            {
                var m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m == null) continue;
                try { m.Invoke(this, null); }
                catch (TargetInvocationException e) when (e.InnerException is ExitGUIException) { throw e.InnerException; }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                return;
            }
        }

        internal override void DestroyNow()
        {
            if (m_Destroyed) return;
            CallMessage("OnDisable");
            CallMessage("OnDestroy");
            base.DestroyNow();
        }
    }

    public partial class MissingReferenceException : Exception
    {
        public MissingReferenceException() { }
        public MissingReferenceException(string message) : base(message) { }
    }

    public partial class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
        public UnityException(string message, Exception inner) : base(message, inner) { }
    }
}
