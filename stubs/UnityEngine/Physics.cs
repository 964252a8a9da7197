// Part of the plain stand-in for the Unity engine (not Unity itself): physics with plain axis-aligned boxes —
// colliders, the character controller, trigger and collision messages, overlap and ray queries.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        internal bool _enabled = true;
        public bool enabled { get { return _enabled; } set { _enabled = value; } }
        public bool isTrigger { get; set; }
        /// <summary>The world axis-aligned box.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 c, h;
                return LocalBox(out c, out h) ? transform.WorldBounds(c, h) : new Bounds(transform.position, Vector3.zero);
            }
        }
        internal virtual bool LocalBox(out Vector3 center, out Vector3 half) { center = half = Vector3.zero; return false; }
        /// <summary>The Rigidbody on this object or its nearest parent that has one.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t._parent)
                {
                    Rigidbody rb = t._go.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }
        internal bool Live { get { return !_destroyed && _enabled && _go.activeInHierarchy; } }
        /// <summary>The Rigidbody or CharacterController that moves this collider, or null for a static one.</summary>
        internal Component Body
        {
            get
            {
                for (Transform t = transform; t != null; t = t._parent)
                    foreach (Component c in t._go._components)
                        if ((c is Rigidbody || c is CharacterController) && !c._destroyed) return c;
                return null;
            }
        }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override bool LocalBox(out Vector3 c, out Vector3 h) { c = center; h = size * 0.5f; return true; }
    }

    /// <summary>Marks a moving body for the physics step (a driving car); it does not move the object itself.</summary>
    public sealed class Rigidbody : Component { }

    public struct ControllerColliderHit
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public sealed class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    /// <summary>
    /// An upright box (2 radius wide and deep, height tall, around center). Move slides it in small steps, horizontal
    /// first, then vertical; a solid collider stops it (OnControllerColliderHit), one below stands it on its top.
    /// </summary>
    public sealed class CharacterController : Collider
    {
        public float height { get; set; } = 2f;
        public float radius { get; set; } = 0.5f;
        public float stepOffset { get; } = 0.3f;
        public Vector3 center { get; set; }
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }

        internal override bool LocalBox(out Vector3 c, out Vector3 h)
        {
            c = center;
            h = new Vector3(radius, height * 0.5f, radius);
            return true;
        }

        Bounds BoxAt(Vector3 pos)
        {
            Vector3 s = transform.lossyScale;
            return new Bounds(pos + Vector3.Scale(center, s), new Vector3(2 * radius * Math.Abs(s.x), height * Math.Abs(s.y), 2 * radius * Math.Abs(s.z)));
        }

        const float Eps = 0.001f, StepLength = 0.1f, GroundGap = 0.02f;

        // A solid collider near the move, with its box.
        sealed class Solid
        {
            internal readonly Collider _collider;
            internal readonly Bounds _bounds;
            internal Solid(Collider collider, Bounds bounds) { _collider = collider; _bounds = bounds; }
        }

        static float Flat(Vector3 v) { return new Vector2(v.x, v.z).magnitude; }

        static bool Overlap(Bounds a, Bounds b)
        {
            return a.min.x < b.max.x - Eps && a.max.x > b.min.x + Eps && a.min.y < b.max.y - Eps && a.max.y > b.min.y + Eps &&
                a.min.z < b.max.z - Eps && a.max.z > b.min.z + Eps;
        }

        static bool OverlapsAny(List<Solid> near, Bounds box)
        {
            foreach (Solid s in near)
                if (Overlap(box, s._bounds)) return true;
            return false;
        }

        public void Move(Vector3 motion)
        {
            if (!Live) return;
            Transform t = transform;
            Vector3 start = t.position, pos = start;
            List<Collider> hits = new List<Collider>();

            // Solid colliders near the whole move, without this object's own hierarchy.
            Bounds sweep = BoxAt(start);
            Bounds end = BoxAt(start + motion);
            Vector3 lo = Vector3.Min(sweep.min, end.min) - Vector3.one, hi = Vector3.Max(sweep.max, end.max) + Vector3.one;
            List<Solid> near = new List<Solid>();
            Transform root = t;
            foreach (Collider c in Physics._colliders)
            {
                if (c.isTrigger || !c.Live || c.transform.IsChildOf(root)) continue;
                Bounds b = c.bounds;
                if (b.max.x < lo.x || b.min.x > hi.x || b.max.y < lo.y || b.min.y > hi.y || b.max.z < lo.z || b.min.z > hi.z) continue;
                near.Add(new Solid(c, b));
            }

            // Horizontal, in steps; a collider that it starts to overlap, or already overlaps and moves deeper into, stops it.
            Vector3 h = new Vector3(motion.x, 0, motion.z);
            int n = Math.Max(1, (int)Math.Ceiling(h.magnitude / StepLength));
            for (int i = 0; i < n && h != Vector3.zero; i++)
            {
                Vector3 next = pos + h / n;
                Bounds before = BoxAt(pos), after = BoxAt(next);
                Collider blocker = null;
                float rise = 0;
                foreach (Solid s in near)
                {
                    Bounds b = s._bounds;
                    if (Overlap(after, b) && (!Overlap(before, b) || Flat(after.center - b.center) < Flat(before.center - b.center) - 1e-5f))
                    { blocker = s._collider; rise = b.max.y - after.min.y; break; }
                }
                if (blocker != null)
                {
                    hits.Add(blocker);
                    // A step no higher than stepOffset is climbed, as Unity's controller does.
                    Vector3 up = next + new Vector3(0, rise, 0);
                    if (rise > 0 && rise <= stepOffset && !OverlapsAny(near, BoxAt(up)))
                    {
                        pos = up;
                        continue;
                    }
                    break;
                }
                pos = next;
            }

            // Vertical: down lands on the highest top it meets, up stops under a ceiling.
            bool grounded = false;
            Collider ground = null;
            float dy = motion.y;
            if (dy != 0)
            {
                n = Math.Max(1, (int)Math.Ceiling(Math.Abs(dy) / StepLength));
                for (int i = 0; i < n; i++)
                {
                    Vector3 next = pos + new Vector3(0, dy / n, 0);
                    Bounds before = BoxAt(pos), after = BoxAt(next);
                    Collider blocker = null;
                    float top = float.NegativeInfinity, bottom = float.PositiveInfinity;
                    foreach (Solid s in near)
                    {
                        Bounds b = s._bounds;
                        if (Overlap(after, b) && !Overlap(before, b))
                        {
                            if (dy < 0 && b.max.y > top) { top = b.max.y; blocker = s._collider; }
                            if (dy > 0 && b.min.y < bottom) { bottom = b.min.y; blocker = s._collider; }
                        }
                    }
                    if (blocker != null)
                    {
                        if (dy < 0)
                        {
                            pos = next;
                            pos.y += top - after.min.y;
                            grounded = true;
                            ground = blocker;
                        }
                        else
                        {
                            pos.y += bottom - before.max.y;
                            hits.Add(blocker);
                        }
                        break;
                    }
                    pos = next;
                }
            }
            if (!grounded && dy <= 0)
            {
                // Standing on a top just below the box counts as grounded (and touching it when moving down).
                Bounds box = BoxAt(pos);
                foreach (Solid s in near)
                {
                    Bounds b = s._bounds;
                    if (box.min.y >= b.max.y - Eps && box.min.y <= b.max.y + GroundGap &&
                        box.min.x < b.max.x - Eps && box.max.x > b.min.x + Eps && box.min.z < b.max.z - Eps && box.max.z > b.min.z + Eps)
                    {
                        grounded = true;
                        if (dy < 0) ground = s._collider;
                        break;
                    }
                }
            }

            t.position = pos;
            isGrounded = grounded;
            velocity = Time.deltaTime > 0 ? (pos - start) / Time.deltaTime : Vector3.zero;
            if (ground != null) hits.Add(ground);
            foreach (Collider c in hits)
                if (Live) Engine.SendToObject(_go, "OnControllerColliderHit", new ControllerColliderHit { collider = c }, true);
        }
    }

    public static class Physics
    {
        internal static readonly List<Collider> _colliders = new List<Collider>();
        static HashSet<Pair> _pairs = new HashSet<Pair>();

        // Two overlapping colliders, the one with the lower id first.
        sealed class Pair
        {
            internal readonly Collider _a, _b;
            internal Pair(Collider a, Collider b) { _a = a; _b = b; }
            public override bool Equals(object o)
            {
                Pair p = o as Pair;
                return p != null && _a == p._a && _b == p._b;
            }
            public override int GetHashCode() { return HashCode.Combine(_a, _b); }
        }

        static bool Overlap(Bounds a, Bounds b)
        {
            return a.min.x < b.max.x && a.max.x > b.min.x && a.min.y < b.max.y && a.max.y > b.min.y && a.min.z < b.max.z && a.max.z > b.min.z;
        }

        /// <summary>
        /// One step: every collider under a Rigidbody or CharacterController is
        /// tested against the others; overlaps that begin send OnTriggerEnter (a trigger on either side) or OnCollisionEnter
        /// (both solid, one with a Rigidbody) to both objects, and trigger overlaps that end (or whose collider was disabled,
        /// deactivated or destroyed) send OnTriggerExit to the sides still live.
        /// </summary>
        internal static void Step()
        {
            List<Collider> live = new List<Collider>();
            List<Bounds> bounds = new List<Bounds>();
            List<Component> bodies = new List<Component>();
            foreach (Collider c in _colliders)
                if (c.Live)
                {
                    live.Add(c);
                    bounds.Add(c.bounds);
                    bodies.Add(c.Body);
                }

            HashSet<Pair> now = new HashSet<Pair>();
            List<Pair> began = new List<Pair>();
            for (int i = 0; i < live.Count; i++)
            {
                if (bodies[i] == null) continue;
                for (int j = 0; j < live.Count; j++)
                {
                    if (i == j || (bodies[j] != null && j < i) || bodies[i] == bodies[j]) continue;
                    if (!Overlap(bounds[i], bounds[j])) continue;
                    Collider a = live[i], b = live[j];
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && !(bodies[i] is Rigidbody) && !(bodies[j] is Rigidbody)) continue;
                    Pair key = a._id < b._id ? new Pair(a, b) : new Pair(b, a);
                    now.Add(key);
                    if (!_pairs.Contains(key)) began.Add(key);
                }
            }

            List<Pair> ended = new List<Pair>();
            foreach (Pair p in _pairs)
                if (!now.Contains(p)) ended.Add(p);
            _pairs = now;

            foreach (Pair p in ended)
            {
                Collider a = p._a, b = p._b;
                if (a.isTrigger || b.isTrigger)
                {
                    if (a.Live) Engine.SendToObject(a._go, "OnTriggerExit", b, true);
                    if (b.Live) Engine.SendToObject(b._go, "OnTriggerExit", a, true);
                }
            }
            foreach (Pair p in began)
            {
                Collider a = p._a, b = p._b;
                if (a.isTrigger || b.isTrigger)
                {
                    if (a.Live && b.Live) Engine.SendToObject(a._go, "OnTriggerEnter", b, true);
                    if (a.Live && b.Live) Engine.SendToObject(b._go, "OnTriggerEnter", a, true);
                }
                else
                {
                    if (a.Live && b.Live) Engine.SendToObject(a._go, "OnCollisionEnter", new Collision { collider = b }, true);
                    if (a.Live && b.Live) Engine.SendToObject(b._go, "OnCollisionEnter", new Collision { collider = a }, true);
                }
            }
        }

        /// <summary>Every live collider (triggers too) whose box meets the sphere.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            List<Collider> list = new List<Collider>();
            foreach (Collider c in _colliders)
            {
                if (!c.Live) continue;
                Bounds b = c.bounds;
                if ((b.ClosestPoint(position) - position).sqrMagnitude <= radius * radius) list.Add(c);
            }
            return list.ToArray();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity); }
        /// <summary>The nearest live collider box (triggers too) that the ray meets within maxDistance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            float best = maxDistance;
            bool found = false;
            foreach (Collider c in _colliders)
            {
                if (!c.Live) continue;
                Bounds b = c.bounds;
                float d;
                if (!RayBox(ray, b, out d) || d > best) continue;
                best = d;
                found = true;
                hitInfo = new RaycastHit { collider = c };
            }
            return found;
        }

        // Slab test: the distance where the ray enters the box (0 when it starts inside).
        static bool RayBox(Ray r, Bounds b, out float dist)
        {
            float tmin = 0, tmax = float.PositiveInfinity;
            dist = 0;
            Vector3 lo = b.min, hi = b.max;
            for (int k = 0; k < 3; k++)
            {
                float o = r.origin[k], d = r.direction[k];
                if (Math.Abs(d) < 1e-8f)
                {
                    if (o < lo[k] || o > hi[k]) return false;
                    continue;
                }
                float t1 = (lo[k] - o) / d, t2 = (hi[k] - o) / d;
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
                if (tmin > tmax) return false;
            }
            dist = tmin;
            return true;
        }
    }
}
