// Part of the plain stand-in for the Unity engine (not Unity itself): the object model (Object, GameObject,
// Component, Behaviour, MonoBehaviour), written from the behaviour the Unity scripting reference documents.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }

    /// <summary>Base of everything the engine owns. A destroyed object compares equal to null and is false.</summary>
    public class Object
    {
        static int s_nextId;
        [NonSerialized] internal int m_id = ++s_nextId;
        [NonSerialized] internal bool m_destroyed;
        [NonSerialized] internal string m_name = "";

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => m_name;
        internal virtual void SetName(string value) => m_name = value;
        public int GetInstanceID() => m_id;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        internal static bool Alive(Object o) => (object)o != null && !o.m_destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b)
        {
            if ((object)a == null) return !Alive(b);
            if ((object)b == null) return !Alive(a);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && !Alive(this);
        public override int GetHashCode() => m_id;

        /// <summary>Copies the object's whole hierarchy into the loaded scene (at the original's world pose), named name + "(Clone)".</summary>
        public static T Instantiate<T>(T original) where T : Object => Engine.Instantiate(original, false, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Engine.Instantiate(original, true, position, rotation);

        /// <summary>Destroys the object (a GameObject with its children, or one component) at the end of the frame, or after t seconds.</summary>
        public static void Destroy(Object obj, float t = 0f) => Engine.QueueDestroy(obj, t);
        /// <summary>Keeps the object's root GameObject (and so its whole hierarchy) when a scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.m_kept = true;
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_components = new List<Component>();
        [NonSerialized] internal bool m_active = true, m_prefab, m_kept;
        [NonSerialized] internal string m_tag = "Untagged";
        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool joinScene)
        {
            m_name = name;
            Attach(new Transform());
            if (joinScene) Engine.Register(this);
        }

        public GameObject gameObject => this;
        public Transform transform => (Transform)m_components[0];
        public string tag { get => m_tag; set => m_tag = value; }
        public bool CompareTag(string tag) => m_tag == tag;
        public bool activeSelf => m_active;
        public bool activeInHierarchy
        {
            get
            {
                if (m_prefab || m_destroyed) return false;
                for (Transform t = transform; t != null; t = t.m_parent)
                    if (!t.m_go.m_active) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_active == value) return;
            m_active = value;
            Engine.Refresh(this);
        }

        internal void Attach(Component c)
        {
            c.m_go = this;
            m_components.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type.IsInstanceOfType(transform)) return transform;
                var rt = (Transform)Activator.CreateInstance(type, true);
                transform.ReplaceWith(rt);
                return rt;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Engine.FillSerializedDefaults(c);
            Attach(c);
            Engine.Added(c);
            Engine.RefreshSelf(this);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
                if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject m_go;
        public GameObject gameObject => m_go;
        public Transform transform => m_go.transform;
        public string tag { get => m_go.tag; set => m_go.tag = value; }
        internal override string GetName() => m_go.m_name;
        internal override void SetName(string value) => m_go.m_name = value;
        public bool CompareTag(string tag) => m_go.m_tag == tag;
        public T GetComponent<T>() => m_go.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;
        public bool enabled
        {
            get => m_enabled;
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (this is MonoBehaviour) Engine.RefreshSelf(m_go);
            }
        }
        public bool isActiveAndEnabled => m_enabled && m_go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_awoken, m_onEnabled, m_started;
        [NonSerialized] internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();
        [NonSerialized] internal Engine.Messages m_msgs;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            if (!m_go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.StartCoroutine(this, routine);
        }
        public void StopAllCoroutines()
        {
            foreach (Coroutine c in m_coroutines) c.m_done = true;
            m_coroutines.Clear();
        }

        /// <summary>Calls the method by name after time seconds of scaled time (also while disabled or inactive).</summary>
        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);
    }

    public class YieldInstruction { }

    /// <summary>Waits the given seconds of scaled time (Time.time).</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_wait;
        internal float m_resumeAt;
        internal int m_lastFrame = -1;
        internal bool m_done;
    }
}
