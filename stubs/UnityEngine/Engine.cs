// Part of the plain stand-in for the Unity engine (not Unity itself): the runtime behind the object model —
// the scene's objects, messages by name, coroutines, Invoke, Destroy, Instantiate and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> _objects = new List<GameObject>();
        static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> _invokes = new List<InvokeEntry>();
        static readonly List<DestroyEntry> _destroyQueue = new List<DestroyEntry>();
        internal static readonly Dictionary<string, Action> _builders = new Dictionary<string, Action>();
        internal static bool _building, _inFrame;
        static string _pendingScene;
        static readonly List<AsyncOperation> _pendingOps = new List<AsyncOperation>();
        static readonly Assembly _engine = typeof(Object).Assembly;

        sealed class InvokeEntry { public MonoBehaviour owner; public string name; public double at; public float rate; public bool dead; }
        sealed class DestroyEntry { public Object obj; public double at; }

        // ================================================
        // registration and lifecycle
        internal static void Register(GameObject go) { _objects.Add(go); }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour)
            {
                MonoBehaviour b = (MonoBehaviour)c;
                b._msgs = Messages.For(b.GetType());
                _behaviours.Add(b);
            }
            else if (c is Collider) Physics._colliders.Add((Collider)c);
        }

        /// <summary>Brings the object and its children in line with their active state (Awake, OnEnable, OnDisable).</summary>
        internal static void Refresh(GameObject go)
        {
            if (_building || go._prefab) return;
            RefreshSelf(go);
            foreach (Transform c in go.transform._children.ToArray()) Refresh(c._go);
        }

        internal static void RefreshSelf(GameObject go)
        {
            if (_building || go._prefab || go._destroyed) return;
            foreach (Component c in go._components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b == null || b._destroyed) continue;
                bool active = go.activeInHierarchy;
                if (active && !b._awoken) { b._awoken = true; Call(b, "Awake"); }
                bool on = go.activeInHierarchy && b._enabled && !b._destroyed;
                if (on && !b._onEnabled) { b._onEnabled = true; Call(b, "OnEnable"); }
                else if (!on && b._onEnabled) { b._onEnabled = false; Call(b, "OnDisable"); }
                if (!go.activeInHierarchy) StopCoroutines(b);
            }
        }

        static void StopCoroutines(MonoBehaviour b)
        {
            foreach (Coroutine c in b._coroutines) c._done = true;
            b._coroutines.Clear();
        }

        // ================================================
        // messages
        internal sealed class Messages
        {
            public MethodInfo Update, LateUpdate, FixedUpdate;
            static readonly Dictionary<Type, Messages> _cache = new Dictionary<Type, Messages>();
            public static Messages For(Type t)
            {
                Messages m;
                if (!_cache.TryGetValue(t, out m))
                {
                    m = new Messages { Update = Find(t, "Update", false), LateUpdate = Find(t, "LateUpdate", false), FixedUpdate = Find(t, "FixedUpdate", false) };
                    _cache[t] = m;
                }
                return m;
            }
        }

        // The key of a found method: the type, the message's name and whether it takes one parameter.
        sealed class MethodKey
        {
            public Type type;
            public string name;
            public bool withArg;

            public override bool Equals(object o)
            {
                MethodKey k = o as MethodKey;
                return k != null && k.type == type && k.name == name && k.withArg == withArg;
            }

            public override int GetHashCode() { return type.GetHashCode() ^ name.GetHashCode() ^ (withArg ? 1 : 0); }
        }

        static readonly Dictionary<MethodKey, MethodInfo> _methods = new Dictionary<MethodKey, MethodInfo>();

        /// <summary>The method a message calls: by name, private ones too, with one parameter (withArg) or none.</summary>
        internal static MethodInfo Find(Type type, string name, bool withArg)
        {
            MethodKey key = new MethodKey { type = type, name = name, withArg = withArg };
            MethodInfo found;
            if (_methods.TryGetValue(key, out found)) return found;
            MethodInfo none = null, one = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == 0 && none == null) none = m;
                    if (n == 1 && one == null) one = m;
                }
            if (withArg && one != null) found = one;
            else found = none;
            _methods[key] = found;
            return found;
        }

        internal static bool Call(MonoBehaviour b, string name, object arg = null, bool withArg = false)
        {
            MethodInfo m = Find(b.GetType(), name, withArg);
            if (m == null) return false;
            Invoke(b, m, arg);
            return true;
        }

        internal static void Invoke(MonoBehaviour b, MethodInfo m, object arg = null)
        {
            try
            {
                object r = m.Invoke(b, m.GetParameters().Length == 0 ? null : new object[] { arg });
                if (r is IEnumerator && b._go.activeInHierarchy) StartCoroutine(b, (IEnumerator)r);
            }
            catch (TargetInvocationException ex)
            {
                if (ex.InnerException != null) Debug.LogException(ex.InnerException);
                else Debug.LogException(ex);
            }
            catch (ArgumentException ex) { Debug.LogException(ex); }
        }

        /// <summary>Sends a message to every MonoBehaviour on the object; true when one has the method.</summary>
        internal static bool SendToObject(GameObject go, string name, object arg, bool withArg)
        {
            bool any = false;
            foreach (Component c in go._components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null && !b._destroyed && Call(b, name, arg, withArg)) any = true;
            }
            return any;
        }

        // ================================================
        // coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { _owner = owner };
            c._stack.Push(routine);
            owner._coroutines.Add(c);
            _coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            c._lastFrame = Time.frameCount;
            c._wait = null;
            while (!c._done)
            {
                IEnumerator top = c._stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c._done = true; break; }
                if (c._done) break;
                if (!more)
                {
                    c._stack.Pop();
                    if (c._stack.Count == 0) c._done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator) { c._stack.Push((IEnumerator)y); continue; }
                if (y is WaitForSeconds) c._resumeAt = (float)(Time._time + ((WaitForSeconds)y)._seconds);
                c._wait = y;
                return;
            }
            c._owner._coroutines.Remove(c);
        }

        static bool Ready(Coroutine c)
        {
            object w = c._wait;
            if (w is WaitForSeconds) return Time._time + 1e-6 >= c._resumeAt;
            if (w is WWW) return ((WWW)w).Finish();
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            if (w is Coroutine) return ((Coroutine)w)._done;
            // Any other yielded value, such as null or WaitForEndOfFrame, resumes at the next
            // frame's coroutine pass after Update, unlike Unity, where WaitForEndOfFrame resumes
            // at the end of the same frame and WaitForFixedUpdate after the next physics step.
            return true;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in _coroutines.ToArray())
            {
                if (c._done || c._lastFrame == Time.frameCount) continue;
                if (c._owner._destroyed || !c._owner._go.activeInHierarchy) { c._done = true; continue; }
                if (Ready(c)) Step(c);
            }
            for (int i = _coroutines.Count - 1; i >= 0; i--)
                if (_coroutines[i]._done) _coroutines.RemoveAt(i);
        }

        // ================================================
        // Invoke
        internal static void AddInvoke(MonoBehaviour owner, string name, float time, float rate)
        {
            if (rate == 0f || (rate > 0f && rate < 0.00001f))
            {
                Debug.LogError("Invoke repeat rate has to be larger than 0.00001F");
                return;
            }
            _invokes.Add(new InvokeEntry { owner = owner, name = name, at = Time._time + time, rate = rate });
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in _invokes.ToArray())
            {
                if (e.dead || e.owner._destroyed) { e.dead = true; continue; }
                if (e.at > Time._time + 1e-6) continue;
                if (e.rate > 0) e.at += e.rate; else e.dead = true;
                Call(e.owner, e.name);
            }
            for (int i = _invokes.Count - 1; i >= 0; i--)
                if (_invokes[i].dead) _invokes.RemoveAt(i);
        }

        // ================================================
        // Destroy
        internal static void QueueDestroy(Object obj, float t)
        {
            if (!Object.Alive(obj)) return;
            _destroyQueue.Add(new DestroyEntry { obj = obj, at = Time._time + t });
        }

        static void ProcessDestroys()
        {
            if (_destroyQueue.Count == 0) return;
            List<Object> due = new List<Object>();
            for (int i = 0; i < _destroyQueue.Count; )
            {
                if (_destroyQueue[i].at <= Time._time + 1e-6)
                {
                    due.Add(_destroyQueue[i].obj);
                    _destroyQueue.RemoveAt(i);
                }
                else i++;
            }
            foreach (Object o in due) DestroyNow(o);
        }

        /// <summary>
        /// Destroying calls OnDisable but never OnDestroy, here or in scene loads, unlike Unity,
        /// which sends OnDestroy to each destroyed script whose Awake has run.
        /// </summary>
        static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            if (obj is GameObject)
            {
                GameObject go = (GameObject)obj;
                List<GameObject> all = new List<GameObject>();
                CollectTree(go, all);
                foreach (GameObject g in all)
                    foreach (Component c in g._components.ToArray())
                    {
                        if (!(c is MonoBehaviour)) continue;
                        MonoBehaviour b = (MonoBehaviour)c;
                        if (b._onEnabled) { b._onEnabled = false; Call(b, "OnDisable"); }
                    }
                foreach (GameObject g in all) Kill(g);
                Transform t = go.transform;
                if (t._parent != null) t._parent._children.Remove(t);
                t._parent = null;
            }
            else if (obj is Component)
            {
                Component comp = (Component)obj;
                MonoBehaviour b = comp as MonoBehaviour;
                if (b != null)
                {
                    if (b._onEnabled) { b._onEnabled = false; Call(b, "OnDisable"); }
                    StopCoroutines(b);
                }
                comp._destroyed = true;
                comp._go._components.Remove(comp);
            }
            else obj._destroyed = true;
            Compact();
        }

        static void CollectTree(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform c in go.transform._children) CollectTree(c._go, all);
        }

        static void Kill(GameObject g)
        {
            foreach (Component c in g._components)
            {
                c._destroyed = true;
                if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c);
            }
            g._destroyed = true;
        }

        static void Compact()
        {
            for (int i = _objects.Count - 1; i >= 0; i--)
                if (_objects[i]._destroyed) _objects.RemoveAt(i);
            for (int i = _behaviours.Count - 1; i >= 0; i--)
                if (_behaviours[i]._destroyed) _behaviours.RemoveAt(i);
            for (int i = Physics._colliders.Count - 1; i >= 0; i--)
                if (Physics._colliders[i]._destroyed) Physics._colliders.RemoveAt(i);
        }

        // ================================================
        // Instantiate
        internal static T Instantiate<T>(T original, bool setPose, Vector3 pos, Quaternion rot) where T : Object
        {
            GameObject src;
            if (original is GameObject) src = original as GameObject;
            else src = (original as Component).gameObject;

            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<GameObject> made = new List<GameObject>();
            GameObject root = CopyTree(src, null, map, made);
            foreach (KeyValuePair<Object, Object> kv in map)
                if (kv.Key is Component) CopyFields(kv.Key, kv.Value, map);
            root._name = src._name + "(Clone)";

            root.transform._localPosition = setPose ? pos : src.transform.position;
            root.transform._localRotation = setPose ? rot : src.transform.rotation;
            foreach (GameObject g in made)
            {
                Register(g);
                foreach (Component c in g._components) if (!(c is Transform)) Added(c);
            }
            Refresh(root);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parentCopy, Dictionary<Object, Object> map, List<GameObject> made)
        {
            GameObject go = new GameObject(src._name, false) { _tag = src._tag, _active = src._active };
            made.Add(go);
            map[src] = go;
            Transform st = src.transform, t = go.transform;
            if (st.GetType() != typeof(Transform))
            {
                Transform n = (Transform)Activator.CreateInstance(st.GetType(), true);
                t.ReplaceWith(n);
                t = n;
            }
            map[st] = t;
            if (parentCopy != null) { t._parent = parentCopy; parentCopy._children.Add(t); }
            foreach (Component c in src._components)
            {
                if (c is Transform || c._destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in st._children) CopyTree(child._go, t, map, made);
            return go;
        }

        /// <summary>Copies the engine's own component state and the game's public fields; references to objects inside the copied hierarchy point to their copies.</summary>
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (NotSerialized(f) || f.IsInitOnly) continue;
                    // Private fields of game scripts are skipped even when marked
                    // [SerializeField], unlike Unity's Instantiate, which copies them.
                    if (t.Assembly != _engine && !f.IsPublic) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v is Object)
            {
                Object copy;
                if (map.TryGetValue((Object)v, out copy)) return copy;
                return v;
            }
            if (v is Array)
            {
                Array a = (Array)v;
                Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                return na;
            }
            // Values other than engine objects and arrays, such as a List<T> or an instance of a
            // [Serializable] class, are shared with the original, unlike Unity, which gives the
            // clone its own copies.
            return v;
        }

#pragma warning disable SYSLIB0050 // [NonSerialized] is how Unity scripts mark a field that is not copied
        static bool NotSerialized(FieldInfo f) { return (f.Attributes & FieldAttributes.NotSerialized) != 0; }
#pragma warning restore SYSLIB0050

        /// <summary>What Unity's serialization puts in a null public field of a script: an empty string or array.</summary>
        internal static void FillSerializedDefaults(Component c)
        {
            for (Type t = c.GetType(); t != null && t.Assembly != _engine; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    if (NotSerialized(f) || f.IsInitOnly || f.GetValue(c) != null) continue;
                    // Only strings and arrays are filled, unlike Unity, which also gives a null
                    // serialized List<T> or [Serializable] class field a new empty instance.
                    if (f.FieldType == typeof(string)) f.SetValue(c, "");
                    else if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                }
        }

        // ================================================
        // prefabs
        internal static GameObject MakePrefab(GameObject root)
        {
            Transform t = root.transform;
            if (t._parent != null) t._parent._children.Remove(t);
            t._parent = null;
            t.MarkDirty();
            List<GameObject> all = new List<GameObject>();
            CollectTree(root, all);
            foreach (GameObject g in all)
            {
                g._prefab = true;
                foreach (Component c in g._components)
                    if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c);
            }
            for (int i = _objects.Count - 1; i >= 0; i--)
                if (_objects[i]._prefab) _objects.RemoveAt(i);
            for (int i = _behaviours.Count - 1; i >= 0; i--)
                if (_behaviours[i]._go._prefab) _behaviours.RemoveAt(i);
            for (int i = Physics._colliders.Count - 1; i >= 0; i--)
                if (Physics._colliders[i]._go._prefab) Physics._colliders.RemoveAt(i);
            return root;
        }

        // ================================================
        // frame and scenes
        enum Phase { FixedUpdate, Update, LateUpdate }

        internal static void Frame()
        {
            _inFrame = true;
            Time.Advance();
            Input.BeginFrame();
            try
            {
                RunStarts();
                // FixedUpdate and Physics.Step run exactly once per frame, unlike Unity, which
                // runs them zero or more times per frame according to the fixed timestep.
                RunPhase(Phase.FixedUpdate);
                RunPhase(Phase.Update);
                RunCoroutines();
                RunInvokes();
                Physics.Step();
                RunPhase(Phase.LateUpdate);
                ProcessDestroys();
            }
            finally
            {
                _inFrame = false;
                Input.EndFrame();
            }
            if (_pendingScene != null)
            {
                string name = _pendingScene;
                _pendingScene = null;
                LoadNow(name);
            }
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 16; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour b in _behaviours.ToArray())
                    if (!b._destroyed && b._onEnabled && !b._started)
                    {
                        b._started = true;
                        any = true;
                        Call(b, "Start");
                    }
                if (!any) return;
            }
        }

        static void RunPhase(Phase phase)
        {
            foreach (MonoBehaviour b in _behaviours.ToArray())
            {
                MethodInfo m;
                if (phase == Phase.FixedUpdate) m = b._msgs.FixedUpdate;
                else if (phase == Phase.Update) m = b._msgs.Update;
                else m = b._msgs.LateUpdate;
                if (m != null && b._started && b._onEnabled && !b._destroyed) Invoke(b, m);
            }
        }

        internal static AsyncOperation LoadScene(string name)
        {
            AsyncOperation op = new AsyncOperation();
            _pendingOps.Add(op);
            if (_inFrame) _pendingScene = name;
            else LoadNow(name);
            return op;
        }

        static void LoadNow(string name)
        {
            List<GameObject> gone = new List<GameObject>();
            foreach (GameObject g in _objects)
                if (!g._destroyed && !g.transform.root.gameObject._kept) gone.Add(g);
            // Objects of the old scene are marked destroyed without OnDisable or OnDestroy, unlike
            // Unity, which sends both when a scene unloads.
            foreach (GameObject g in gone) Kill(g);
            foreach (GameObject g in gone)
            {
                Transform t = g.transform;
                if (t._parent != null && !t._parent._go._destroyed) t._parent._children.Remove(t);
            }
            Compact();
            for (int i = _invokes.Count - 1; i >= 0; i--)
                if (_invokes[i].owner._destroyed) _invokes.RemoveAt(i);
            for (int i = _coroutines.Count - 1; i >= 0; i--)
                if (_coroutines[i]._done || _coroutines[i]._owner._destroyed) _coroutines.RemoveAt(i);
            for (int i = _destroyQueue.Count - 1; i >= 0; i--)
                if (!Object.Alive(_destroyQueue[i].obj)) _destroyQueue.RemoveAt(i);

            _building = true;
            try { _builders[name](); }
            finally { _building = false; }
            foreach (GameObject g in _objects.ToArray()) RefreshSelf(g);
            foreach (AsyncOperation op in _pendingOps) op.Complete();
            _pendingOps.Clear();
            if (!_inFrame) ProcessDestroys();
        }

        internal static IEnumerable<MonoBehaviour> Behaviours { get { return _behaviours; } }
    }
}
