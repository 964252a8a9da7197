// Part of the plain stand-in for the Unity engine (not Unity itself): the object model (Object, GameObject,
// Component, Behaviour, MonoBehaviour), written from the behaviour the Unity scripting reference documents.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Base of everything the engine owns. A destroyed object compares equal to null and is false.</summary>
    public class Object
    {
        static int _nextId;
        [NonSerialized] internal int _id = ++_nextId;
        [NonSerialized] internal bool _destroyed;
        [NonSerialized] internal string _name = "";

        public string name { get { return GetName(); } set { SetName(value); } }
        internal virtual string GetName() { return _name; }
        internal virtual void SetName(string value) { _name = value; }
        public int GetInstanceID() { return _id; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        internal static bool Alive(Object o) { return (object)o != null && !o._destroyed; }
        public static implicit operator bool(Object o) { return Alive(o); }
        public static bool operator ==(Object a, Object b)
        {
            if ((object)a == null) return !Alive(b);
            if ((object)b == null) return !Alive(a);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o)
        {
            if (o is Object) return this == (Object)o;
            return o == null && !Alive(this);
        }
        public override int GetHashCode() { return _id; }

        /// <summary>Copies the object's whole hierarchy into the loaded scene (at the original's world pose), named name + "(Clone)".</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            return Engine.Instantiate(original, false, default(Vector3), default(Quaternion));
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Engine.Instantiate(original, true, position, rotation);
        }

        /// <summary>Destroys the object (a GameObject with its children, or one component) at the end of the frame, or after t seconds.</summary>
        public static void Destroy(Object obj, float t = 0f) { Engine.QueueDestroy(obj, t); }
        /// <summary>Keeps the object's root GameObject (and so its whole hierarchy) when a scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component) go = ((Component)target).gameObject;
            if (go != null) go.transform.root.gameObject._kept = true;
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> _components = new List<Component>();
        [NonSerialized] internal bool _active = true, _prefab, _kept;
        [NonSerialized] internal string _tag = "Untagged";
        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool joinScene)
        {
            _name = name;
            Attach(new Transform());
            if (joinScene) Engine.Register(this);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return (Transform)_components[0]; } }
        /// <summary>
        /// Any string can be set as a tag in this stub, unlike Unity, which throws when the tag is
        /// not defined in the project's tag list.
        /// </summary>
        public string tag { get { return _tag; } set { _tag = value; } }
        /// <summary>
        /// An undefined tag simply compares unequal here, unlike Unity, which also logs an error
        /// for it.
        /// </summary>
        public bool CompareTag(string tag) { return _tag == tag; }
        public bool activeSelf { get { return _active; } }
        public bool activeInHierarchy
        {
            get
            {
                if (_prefab || _destroyed) return false;
                for (Transform t = transform; t != null; t = t._parent)
                    if (!t._go._active) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (_active == value) return;
            _active = value;
            Engine.Refresh(this);
        }

        internal void Attach(Component c)
        {
            c._go = this;
            _components.Add(c);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type.IsInstanceOfType(transform)) return transform;
                Transform rt = (Transform)Activator.CreateInstance(type, true);
                transform.ReplaceWith(rt);
                return rt;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            Engine.FillSerializedDefaults(c);
            Attach(c);
            Engine.Added(c);
            Engine.RefreshSelf(this);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in _components)
                if (!c._destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject _go;
        public GameObject gameObject { get { return _go; } }
        public Transform transform { get { return _go.transform; } }
        /// <summary>
        /// This stub only has a getter, unlike Unity, where Component.tag can also be set and sets
        /// the GameObject's tag.
        /// </summary>
        public string tag { get { return _go.tag; } }
        internal override string GetName() { return _go._name; }
        internal override void SetName(string value) { _go._name = value; }
        public bool CompareTag(string tag) { return _go._tag == tag; }
        public T GetComponent<T>() { return _go.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;
        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour) Engine.RefreshSelf(_go);
            }
        }
        public bool isActiveAndEnabled { get { return _enabled && _go.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool _awoken, _onEnabled, _started;
        [NonSerialized] internal readonly List<Coroutine> _coroutines = new List<Coroutine>();
        [NonSerialized] internal Engine.Messages _msgs;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }
        public void StopAllCoroutines()
        {
            foreach (Coroutine c in _coroutines) c._done = true;
            _coroutines.Clear();
        }

        /// <summary>Calls the method by name after time seconds of scaled time (also while disabled or inactive).</summary>
        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
    }

    public class YieldInstruction { }

    /// <summary>Waits the given seconds of scaled time (Time.time).</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;
        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour _owner;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal object _wait;
        internal float _resumeAt;
        internal int _lastFrame = -1;
        internal bool _done;
    }
}
