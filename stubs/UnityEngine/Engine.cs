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
        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
        static readonly List<(Object obj, double at)> s_destroyQueue = new List<(Object, double)>();
        internal static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>();
        internal static bool s_building, s_inFrame;
        static string s_pendingScene;
        static readonly List<AsyncOperation> s_pendingOps = new List<AsyncOperation>();
        static readonly Assembly s_engine = typeof(Object).Assembly;

        sealed class InvokeEntry { public MonoBehaviour owner; public string name; public double at; public float rate; public bool dead; }

        // ---------------------------------------------------------------- registration and lifecycle
        internal static void Register(GameObject go) => s_objects.Add(go);

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour b)
            {
                b.m_msgs = Messages.For(b.GetType());
                s_behaviours.Add(b);
            }
            else if (c is Collider col) Physics.s_colliders.Add(col);
        }

        /// <summary>Brings the object and its children in line with their active state (Awake, OnEnable, OnDisable).</summary>
        internal static void Refresh(GameObject go)
        {
            if (s_building || go.m_prefab) return;
            RefreshSelf(go);
            foreach (Transform c in go.transform.m_children.ToArray()) Refresh(c.m_go);
        }

        internal static void RefreshSelf(GameObject go)
        {
            if (s_building || go.m_prefab || go.m_destroyed) return;
            foreach (Component c in go.m_components.ToArray())
            {
                if (!(c is MonoBehaviour b) || b.m_destroyed) continue;
                bool active = go.activeInHierarchy;
                if (active && !b.m_awoken) { b.m_awoken = true; Call(b, "Awake"); }
                bool on = go.activeInHierarchy && b.m_enabled && !b.m_destroyed;
                if (on && !b.m_onEnabled) { b.m_onEnabled = true; Call(b, "OnEnable"); }
                else if (!on && b.m_onEnabled) { b.m_onEnabled = false; Call(b, "OnDisable"); }
                if (!go.activeInHierarchy) StopCoroutines(b);
            }
        }

        static void StopCoroutines(MonoBehaviour b)
        {
            foreach (Coroutine c in b.m_coroutines) c.m_done = true;
            b.m_coroutines.Clear();
        }

        // ---------------------------------------------------------------- messages
        internal sealed class Messages
        {
            public MethodInfo Update, LateUpdate, FixedUpdate;
            static readonly Dictionary<Type, Messages> s_cache = new Dictionary<Type, Messages>();
            public static Messages For(Type t)
            {
                if (!s_cache.TryGetValue(t, out Messages m))
                    s_cache[t] = m = new Messages { Update = Find(t, "Update", false), LateUpdate = Find(t, "LateUpdate", false), FixedUpdate = Find(t, "FixedUpdate", false) };
                return m;
            }
        }

        static readonly Dictionary<(Type, string, bool), MethodInfo> s_methods = new Dictionary<(Type, string, bool), MethodInfo>();

        /// <summary>The method a message calls: by name, private ones too, with one parameter (withArg) or none.</summary>
        internal static MethodInfo Find(Type type, string name, bool withArg)
        {
            if (s_methods.TryGetValue((type, name, withArg), out MethodInfo found)) return found;
            MethodInfo none = null, one = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == 0 && none == null) none = m;
                    if (n == 1 && one == null) one = m;
                }
            found = withArg ? one ?? none : none;
            s_methods[(type, name, withArg)] = found;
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
                object r = m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (r is IEnumerator e && b.m_go.activeInHierarchy) StartCoroutine(b, e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
            catch (ArgumentException ex) { Debug.LogException(ex); }
        }

        /// <summary>Sends a message to every MonoBehaviour on the object; true when one has the method.</summary>
        internal static bool SendToObject(GameObject go, string name, object arg, bool withArg)
        {
            bool any = false;
            foreach (Component c in go.m_components.ToArray())
                if (c is MonoBehaviour b && !b.m_destroyed && Call(b, name, arg, withArg)) any = true;
            return any;
        }

        // ---------------------------------------------------------------- coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { m_owner = owner };
            c.m_stack.Push(routine);
            owner.m_coroutines.Add(c);
            s_coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            c.m_lastFrame = Time.frameCount;
            c.m_wait = null;
            while (!c.m_done)
            {
                IEnumerator top = c.m_stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c.m_done = true; break; }
                if (c.m_done) break;
                if (!more)
                {
                    c.m_stack.Pop();
                    if (c.m_stack.Count == 0) c.m_done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { c.m_stack.Push(nested); continue; }
                if (y is WaitForSeconds w) c.m_resumeAt = (float)(Time.s_time + w.m_seconds);
                c.m_wait = y;
                return;
            }
            c.m_owner.m_coroutines.Remove(c);
        }

        static bool Ready(Coroutine c)
        {
            switch (c.m_wait)
            {
                case WaitForSeconds _: return Time.s_time + 1e-6 >= c.m_resumeAt;
                case WWW w: return w.Finish();
                case AsyncOperation a: return a.isDone;
                case Coroutine o: return o.m_done;
                default: return true;
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in s_coroutines.ToArray())
            {
                if (c.m_done || c.m_lastFrame == Time.frameCount) continue;
                if (c.m_owner.m_destroyed || !c.m_owner.m_go.activeInHierarchy) { c.m_done = true; continue; }
                if (Ready(c)) Step(c);
            }
            s_coroutines.RemoveAll(c => c.m_done);
        }

        // ---------------------------------------------------------------- Invoke
        internal static void AddInvoke(MonoBehaviour owner, string name, float time, float rate)
        {
            if (rate == 0f || (rate > 0f && rate < 0.00001f))
            {
                Debug.LogError("Invoke repeat rate has to be larger than 0.00001F");
                return;
            }
            s_invokes.Add(new InvokeEntry { owner = owner, name = name, at = Time.s_time + time, rate = rate });
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in s_invokes.ToArray())
            {
                if (e.dead || e.owner.m_destroyed) { e.dead = true; continue; }
                if (e.at > Time.s_time + 1e-6) continue;
                if (e.rate > 0) e.at += e.rate; else e.dead = true;
                if (!Call(e.owner, e.name))
                    Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.name + " couldn't be called.");
            }
            s_invokes.RemoveAll(e => e.dead);
        }

        // ---------------------------------------------------------------- Destroy
        internal static void QueueDestroy(Object obj, float t)
        {
            if (!Object.Alive(obj)) return;
            s_destroyQueue.Add((obj, Time.s_time + t));
        }

        static void ProcessDestroys()
        {
            if (s_destroyQueue.Count == 0) return;
            var due = new List<Object>();
            s_destroyQueue.RemoveAll(d => { if (d.at <= Time.s_time + 1e-6) { due.Add(d.obj); return true; } return false; });
            foreach (Object o in due) DestroyNow(o);
        }

        static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            if (obj is GameObject go)
            {
                var all = new List<GameObject>();
                CollectTree(go, all);
                foreach (GameObject g in all)
                    foreach (Component c in g.m_components.ToArray())
                        if (c is MonoBehaviour b && b.m_onEnabled) { b.m_onEnabled = false; Call(b, "OnDisable"); }
                foreach (GameObject g in all)
                    foreach (Component c in g.m_components.ToArray())
                        if (c is MonoBehaviour b && b.m_awoken && !g.m_prefab) Call(b, "OnDestroy");
                foreach (GameObject g in all) Kill(g);
                Transform t = go.transform;
                t.m_parent?.m_children.Remove(t);
                t.m_parent = null;
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (obj is Component comp)
            {
                if (comp is MonoBehaviour b)
                {
                    if (b.m_onEnabled) { b.m_onEnabled = false; Call(b, "OnDisable"); }
                    if (b.m_awoken) Call(b, "OnDestroy");
                    StopCoroutines(b);
                }
                comp.m_destroyed = true;
                comp.m_go.m_components.Remove(comp);
            }
            else obj.m_destroyed = true;
            Compact();
        }

        static void CollectTree(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform c in go.transform.m_children) CollectTree(c.m_go, all);
        }

        static void Kill(GameObject g)
        {
            foreach (Component c in g.m_components)
            {
                c.m_destroyed = true;
                if (c is MonoBehaviour b) StopCoroutines(b);
            }
            g.m_destroyed = true;
        }

        static void Compact()
        {
            s_objects.RemoveAll(g => g.m_destroyed);
            s_behaviours.RemoveAll(b => b.m_destroyed);
            Physics.s_colliders.RemoveAll(c => c.m_destroyed);
        }

        // ---------------------------------------------------------------- Instantiate
        internal static T Instantiate<T>(T original, bool setPose, Vector3 pos, Quaternion rot) where T : Object
        {
            if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) throw new ArgumentException("Only a GameObject or a component can be instantiated: " + original.name);

            var map = new Dictionary<Object, Object>();
            var made = new List<GameObject>();
            GameObject root = CopyTree(src, null, map, made);
            foreach (KeyValuePair<Object, Object> kv in map)
                if (kv.Key is Component sc) CopyFields(sc, kv.Value, map);
            root.m_name = src.m_name + "(Clone)";

            root.transform.m_localPosition = setPose ? pos : src.transform.position;
            root.transform.m_localRotation = setPose ? rot : src.transform.rotation;
            foreach (GameObject g in made)
            {
                Register(g);
                foreach (Component c in g.m_components) if (!(c is Transform)) Added(c);
            }
            Refresh(root);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parentCopy, Dictionary<Object, Object> map, List<GameObject> made)
        {
            var go = new GameObject(src.m_name, false) { m_tag = src.m_tag, m_active = src.m_active };
            made.Add(go);
            map[src] = go;
            Transform st = src.transform, t = go.transform;
            if (st.GetType() != typeof(Transform))
            {
                var n = (Transform)Activator.CreateInstance(st.GetType(), true);
                t.ReplaceWith(n);
                t = n;
            }
            map[st] = t;
            if (parentCopy != null) { t.m_parent = parentCopy; parentCopy.m_children.Add(t); }
            foreach (Component c in src.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in st.m_children) CopyTree(child.m_go, t, map, made);
            return go;
        }

        /// <summary>Copies what Unity serializes: the engine's own component state, and the game's public and [SerializeField] fields.</summary>
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (NotSerialized(f) || f.IsInitOnly) continue;
                    bool engine = t.Assembly == s_engine;
                    if (!engine && !IsSerialized(f)) continue;
                    object v = CopyValue(f.GetValue(src), map, depth);
                    if (v == null && !engine) v = DefaultFor(f.FieldType);
                    f.SetValue(dst, v);
                }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object c) ? c : o;
                case string _: return v;
                case Array a:
                    Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                    return na;
            }
            Type t = v.GetType();
            if (t.IsValueType) return v;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) nl.Add(CopyValue(e, map, depth));
                return nl;
            }
            if (IsUserSerializableClass(t) && depth < 7)
            {
                object n = Activator.CreateInstance(t, true);
                CopyFields(v, n, map, depth + 1);
                return n;
            }
            return v;
        }

#pragma warning disable SYSLIB0050 // [NonSerialized] is how Unity scripts mark a field that is not copied
        static bool NotSerialized(FieldInfo f) => (f.Attributes & FieldAttributes.NotSerialized) != 0;
#pragma warning restore SYSLIB0050

        static bool IsSerialized(FieldInfo f) =>
            (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !NotSerialized(f) && IsSerializableType(f.FieldType, true);

        static bool IsSerializableType(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsValueType && t.Assembly == s_engine) return true;
            if (t.IsArray) return allowCollection && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), false);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return allowCollection && IsSerializableType(t.GetGenericArguments()[0], false);
            return IsUserSerializableClass(t) || (t.IsValueType && t.IsDefined(typeof(SerializableAttribute), false) && !IsSystem(t));
        }

        static bool IsUserSerializableClass(Type t) =>
            t.IsClass && !t.IsAbstract && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false) && !IsSystem(t)
            && !typeof(Delegate).IsAssignableFrom(t);

        static bool IsSystem(Type t) => t.Namespace != null && (t.Namespace == "System" || t.Namespace.StartsWith("System."));

        /// <summary>What Unity's serialization puts in a null field: empty arrays, lists and strings, new [Serializable] objects.</summary>
        static object DefaultFor(Type t)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            if (IsUserSerializableClass(t) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return null;
        }

        internal static void FillSerializedDefaults(Component c)
        {
            for (Type t = c.GetType(); t != null && t.Assembly != s_engine; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f) && f.GetValue(c) == null)
                        f.SetValue(c, DefaultFor(f.FieldType));
        }

        // ---------------------------------------------------------------- prefabs
        internal static GameObject MakePrefab(GameObject root)
        {
            Transform t = root.transform;
            t.m_parent?.m_children.Remove(t);
            t.m_parent = null;
            t.MarkDirty();
            var all = new List<GameObject>();
            CollectTree(root, all);
            foreach (GameObject g in all)
            {
                g.m_prefab = true;
                foreach (Component c in g.m_components)
                    if (c is MonoBehaviour b) StopCoroutines(b);
            }
            s_objects.RemoveAll(g => g.m_prefab);
            s_behaviours.RemoveAll(b => b.m_go.m_prefab);
            Physics.s_colliders.RemoveAll(c => c.m_go.m_prefab);
            return root;
        }

        // ---------------------------------------------------------------- frame and scenes
        internal static void Frame()
        {
            if (s_inFrame) throw new InvalidOperationException("Player.Frame() was called during a frame.");
            s_inFrame = true;
            Time.Advance();
            Input.BeginFrame();
            try
            {
                RunStarts();
                RunPhase(m => m.FixedUpdate);
                RunPhase(m => m.Update);
                RunCoroutines();
                RunInvokes();
                Physics.Step();
                RunPhase(m => m.LateUpdate);
                ProcessDestroys();
            }
            finally
            {
                s_inFrame = false;
                Input.EndFrame();
            }
            if (s_pendingScene != null)
            {
                string name = s_pendingScene;
                s_pendingScene = null;
                LoadNow(name);
            }
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 16; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour b in s_behaviours.ToArray())
                    if (!b.m_destroyed && b.m_onEnabled && !b.m_started)
                    {
                        b.m_started = true;
                        any = true;
                        Call(b, "Start");
                    }
                if (!any) return;
            }
        }

        static void RunPhase(Func<Messages, MethodInfo> pick)
        {
            foreach (MonoBehaviour b in s_behaviours.ToArray())
            {
                MethodInfo m = pick(b.m_msgs);
                if (m != null && b.m_started && b.m_onEnabled && !b.m_destroyed) Invoke(b, m);
            }
        }

        internal static AsyncOperation LoadScene(string name)
        {
            var op = new AsyncOperation();
            if (!s_builders.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return op;
            }
            s_pendingOps.Add(op);
            if (s_inFrame) s_pendingScene = name;
            else LoadNow(name);
            return op;
        }

        static void LoadNow(string name)
        {
            var gone = s_objects.FindAll(g => !g.m_destroyed && !g.transform.root.gameObject.m_kept);
            foreach (GameObject g in gone) Kill(g);
            foreach (GameObject g in gone)
            {
                Transform t = g.transform;
                if (t.m_parent != null && !t.m_parent.m_go.m_destroyed) t.m_parent.m_children.Remove(t);
            }
            Compact();
            s_invokes.RemoveAll(e => e.owner.m_destroyed);
            s_coroutines.RemoveAll(c => c.m_done || c.m_owner.m_destroyed);
            s_destroyQueue.RemoveAll(d => !Object.Alive(d.obj));

            s_building = true;
            try { s_builders[name](); }
            finally { s_building = false; }
            foreach (GameObject g in s_objects.ToArray()) RefreshSelf(g);
            foreach (AsyncOperation op in s_pendingOps) op.Complete();
            s_pendingOps.Clear();
            if (!s_inFrame) ProcessDestroys();
        }

        internal static IEnumerable<MonoBehaviour> Behaviours => s_behaviours;
    }
}
