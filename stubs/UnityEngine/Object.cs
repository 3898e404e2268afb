// Stand-in for the Unity engine (UnityEngine): the object model (Object, GameObject, Component, Transform,
// Behaviour, MonoBehaviour, ScriptableObject) and the script attributes. The world itself runs in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideAndDontSave = 13 }
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    /// <summary>
    /// This stub drops the min and max arguments, unlike Unity, whose RangeAttribute keeps them in
    /// its min and max fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
    /// <summary>
    /// This stub drops the menu name, unlike Unity, which keeps it as the attribute's menuItem.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)] public class ContextMenu : Attribute { public ContextMenu(string name) { } }
    // Unity's Flash-export markers.
    public class NotRenamedAttribute : Attribute { }
    public class NotConvertedAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1;
        public RequireComponent(Type type) { m_Type0 = type; }
        public RequireComponent(Type type, Type type2) { m_Type0 = type; m_Type1 = type2; }
    }

    public class Object
    {
        [NonSerialized] internal int _id = ++Engine.nextId;
        [NonSerialized] internal bool _destroyed;
        [NonSerialized] internal string _name;

        public string name
        {
            get { var c = this as Component; return c != null && !ReferenceEquals(c._go, null) ? c._go._name : _name; }
            set { var c = this as Component; if (c != null && !ReferenceEquals(c._go, null)) c._go._name = value; else _name = value; }
        }
        public HideFlags hideFlags { get; set; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        public override int GetHashCode() { return _id; }
        public override bool Equals(object o) { return o is Object ob ? this == ob : o == null && !Alive(this); }

        internal static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o._destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = !Alive(a), bn = !Alive(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return Alive(o); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { Engine.ScheduleDestroy(obj, t); }
        public static void DestroyObject(Object obj) { Engine.ScheduleDestroy(obj, 0f); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject._keep = true;
        }
        public static Object Instantiate(Object original) { return Engine.Clone(original, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, position, rotation); }
        public static Object FindObjectOfType(Type type)
        {
            foreach (var c in Engine.SceneComponents(type, false)) return c;
            return null;
        }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object[] FindObjectsOfType(Type type) { return new List<Object>(Engine.SceneComponents(type, false)).ToArray(); }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal List<Component> _comps = new List<Component>();
        [NonSerialized] internal Transform _tr;
        [NonSerialized] internal bool _activeSelf = true;
        [NonSerialized] internal bool _placeholder;   // stands in for missing scene or prefab data
        [NonSerialized] internal bool _asset;         // a prefab: outside the scene, never runs
        [NonSerialized] internal bool _keep;          // DontDestroyOnLoad
        [NonSerialized] internal bool _dying;
        [NonSerialized] internal bool _pending;       // being made (scene load, Instantiate): no Awake yet
        [NonSerialized] internal HashSet<Type> _lacks;  // component types the scene data doesn't give it (Engine.LeaveOut)
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            _name = name;
            _tr = new Transform();
            _tr._go = this;
            _comps.Add(_tr);
            Engine.OnCreate(this);
        }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components) AddComponent(t);
        }

        public Transform transform { get { return _tr; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return _activeSelf; } }
        public bool activeInHierarchy
        {
            get { return _activeSelf && (_tr._parent == null || _tr._parent._go.activeInHierarchy); }
        }
        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            _activeSelf = value;
            Engine.SyncTree(this);
        }
        public bool CompareTag(string t) { return tag == t; }

        public Component AddComponent(Type type) { return Engine.AddComponent(this, type, false); }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(string className)
        {
            var t = Engine.FindType(className);
            if (t == null) { Debug.LogError("AddComponent: no class named " + className); return null; }
            return AddComponent(t);
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in _comps) if (type.IsInstanceOfType(c)) return c;
            // When no component matches, a placeholder object adds a new component of the asked
            // type and returns it, unless the scene data marks that type as lacking; Unity's
            // GetComponent never adds a component and gives null instead.
            return _placeholder && !_destroyed && (_lacks == null || !_lacks.Contains(type)) ? Engine.AddComponent(this, type, true) : null;
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public T[] GetComponents<T>()
        {
            var l = new List<T>();
            foreach (var c in _comps) if (c is T t) l.Add(t);
            return l.ToArray();
        }
        public T GetComponentInChildren<T>()
        {
            foreach (var go in Engine.Tree(this, false))
                foreach (var c in go._comps) if (c is T t) return t;
            // As GetComponent: a placeholder adds the missing T (on itself).
            return _placeholder && typeof(Component).IsAssignableFrom(typeof(T)) ? GetComponent<T>() : default(T);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var l = new List<T>();
            foreach (var go in Engine.Tree(this, includeInactive))
                foreach (var c in go._comps) if (c is T t) l.Add(t);
            return l.ToArray();
        }

        public void SendMessage(string methodName) { Engine.Send(this, methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { Engine.Send(this, methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.Send(this, methodName, value, options); }
        public void SendMessage(string methodName, SendMessageOptions options) { Engine.Send(this, methodName, null, options); }
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool any = false;
            foreach (var go in Engine.Tree(this, false)) any |= Engine.Send(go, methodName, value, SendMessageOptions.DontRequireReceiver);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name) { return Engine.FindByName(name); }
        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined gives null in this stub, unlike Unity, which throws; here
            // any string is compared as it stands.
            foreach (var go in Engine.LiveObjects()) if (go.tag == tag && go.activeInHierarchy) return go;
            return null;
        }

        // Unity 4's shortcut properties.
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
        public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
        public ConstantForce constantForce { get { return GetComponent<ConstantForce>(); } }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject _go;
        public GameObject gameObject { get { return _go; } }
        // A placeholder's engine component gets the blank assets the missing scene data would have given it.
        internal virtual void FillBlank() { }
        // Serialized fields that the missing scene data leaves empty (Engine.LeaveEmpty): the scene stand-in doesn't fill them.
        [NonSerialized] internal HashSet<string> _leftEmpty;
        public Transform transform { get { return _go._tr; } }
        public string tag { get { return _go.tag; } set { _go.tag = value; } }
        public bool CompareTag(string t) { return _go.tag == t; }

        public Component GetComponent(Type type) { return _go.GetComponent(type); }
        public T GetComponent<T>() { return _go.GetComponent<T>(); }
        public T[] GetComponents<T>() { return _go.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return _go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return _go.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return _go.GetComponentsInChildren<T>(includeInactive); }
        public void SendMessage(string methodName) { _go.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { _go.SendMessage(methodName, value); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { _go.SendMessage(methodName, value, options); }
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { _go.BroadcastMessage(methodName, value, options); }

        public Renderer renderer { get { return _go.renderer; } }
        public Collider collider { get { return _go.collider; } }
        public Rigidbody rigidbody { get { return _go.rigidbody; } }
        public Camera camera { get { return _go.camera; } }
        public AudioSource audio { get { return _go.audio; } }
        public Animation animation { get { return _go.animation; } }
        public ParticleSystem particleSystem { get { return _go.particleSystem; } }
        public ParticleEmitter particleEmitter { get { return _go.particleEmitter; } }
        public ConstantForce constantForce { get { return _go.constantForce; } }
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform _parent;
        [NonSerialized] internal List<Transform> _children = new List<Transform>();
        internal Vector3 _lp = Vector3.zero, _ls = Vector3.one;
        internal Quaternion _lr = Quaternion.identity;

        public Vector3 localPosition { get { return _lp; } set { _lp = value; } }
        public Quaternion localRotation { get { return _lr; } set { _lr = value; } }
        public Vector3 localScale { get { return _ls; } set { _ls = value; } }
        public Vector3 localEulerAngles { get { return _lr.eulerAngles; } set { _lr = Quaternion.Euler(value); } }
        public Vector3 position
        {
            get { return _parent == null ? _lp : _parent.TransformPoint(_lp); }
            set { _lp = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return _parent == null ? _lr : _parent.rotation * _lr; }
            set { _lr = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        /// <summary>
        /// This stub multiplies scales axis by axis and ignores rotation, unlike Unity, whose
        /// lossyScale takes parent rotations into account.
        /// </summary>
        public Vector3 lossyScale { get { return _parent == null ? _ls : Vector3.Scale(_parent.lossyScale, _ls); } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Vector3 TransformPoint(Vector3 p)
        {
            var q = _lp + _lr * Vector3.Scale(_ls, p);
            return _parent == null ? q : _parent.TransformPoint(q);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (_parent != null) p = _parent.InverseTransformPoint(p);
            var q = Quaternion.Inverse(_lr) * (p - _lp);
            return new Vector3(Div(q.x, _ls.x), Div(q.y, _ls.y), Div(q.z, _ls.z));
        }
        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        public void Rotate(Vector3 euler) { _lr = _lr * Quaternion.Euler(euler); }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }

        public Transform parent { get { return _parent; } set { SetParent(value, true); } }
        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == _parent) return;
            for (var a = p; a != null; a = a._parent) if (a == this) { Debug.LogError("SetParent: a transform can't be its own ancestor"); return; }
            Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
            bool wasActive = _go.activeInHierarchy;
            if (_parent != null) _parent._children.Remove(this);
            _parent = p;
            if (p != null) p._children.Add(this);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                if (p != null) { var s = p.lossyScale; _ls = new Vector3(Div(ws.x, s.x), Div(ws.y, s.y), Div(ws.z, s.z)); }
                else _ls = ws;
            }
            if (wasActive != _go.activeInHierarchy) Engine.SyncTree(_go);
        }
        public Transform root { get { var t = this; while (t._parent != null) t = t._parent; return t; } }
        public int childCount { get { return _children.Count; } }
        public Transform GetChild(int index) { return _children[index]; }
        public IEnumerator GetEnumerator() { return new List<Transform>(_children).GetEnumerator(); }

        // On a placeholder, a missing child is made (it stands in for the scene's data).
        public Transform Find(string name)
        {
            var t = this;
            foreach (var part in name.Split('/'))
            {
                Transform next = null;
                foreach (var c in t._children) if (c._go._name == part) { next = c; break; }
                if (next == null)
                {
                    if (!t._go._placeholder || part.Length == 0) return null;
                    next = Engine.MakeChild(t._go, part)._tr;
                }
                t = next;
            }
            return t;
        }
        public Transform FindChild(string name) { return Find(name); }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get { return _enabled; }
            set { if (_enabled == value) return; _enabled = value; if (this is MonoBehaviour b) Engine.Sync(b); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool _awoken, _on, _started;

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var e = Engine.CallByName(this, methodName, value) as IEnumerator;
            if (e == null) { Debug.LogError("StartCoroutine: no coroutine named " + methodName + " on " + GetType().Name); return null; }
            return Engine.StartCoroutine(this, e, methodName);
        }
        public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.method == methodName); }
        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c.root == routine); }
        public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, c => c == routine); }
        public void StopAllCoroutines() { Engine.StopCoroutines(this, c => true); }

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
        public bool IsInvoking(string methodName) { return Engine.invokes.Exists(i => i.owner == this && i.method == methodName); }
        public void CancelInvoke() { Engine.invokes.RemoveAll(i => i.owner == this); }
        public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName); }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
        public static ScriptableObject CreateInstance(string className)
        {
            var t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException) { return new Type[0]; } })
                .FirstOrDefault(x => x.Name == className && typeof(ScriptableObject).IsAssignableFrom(x));
            return t == null ? null : CreateInstance(t);
        }
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
    }
}
