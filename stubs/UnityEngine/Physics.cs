// Stand-in for the Unity engine's 3D physics: rigidbodies, box/sphere/capsule colliders, triggers and
// collisions, stepped after each FixedUpdate pass (Engine.PhysicsStep). Plain code: bodies move under
// gravity and forces; shapes are world-space boxes (axis-aligned), spheres and capsules; a solid contact
// pushes the body out and stops its velocity into the contact. No rotation from contacts, no friction.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public static class Physics
    {
        static readonly Vector3 defaultGravity = new Vector3(0, -9.81f, 0);
        public static Vector3 gravity { get; set; } = defaultGravity;

        /// <summary>Two colliders touching; relA/relB: the other side's velocity relative to a / to b, before the push-out.</summary>
        sealed class Contact { public Collider a, b; public bool trigger; public Vector3 relA, relB; }

        /// <summary>Pairs of colliders by reference, either way round (clones share their original's instance id).</summary>
        sealed class PairComparer : IEqualityComparer<(Collider, Collider)>
        {
            public bool Equals((Collider, Collider) x, (Collider, Collider) y) =>
                ReferenceEquals(x.Item1, y.Item1) && ReferenceEquals(x.Item2, y.Item2) || ReferenceEquals(x.Item1, y.Item2) && ReferenceEquals(x.Item2, y.Item1);
            public int GetHashCode((Collider, Collider) p) => RuntimeHelpers.GetHashCode(p.Item1) ^ RuntimeHelpers.GetHashCode(p.Item2);
        }

        // the touching pairs from the last step
        static Dictionary<(Collider, Collider), Contact> touching = NewPairs();
        static Dictionary<(Collider, Collider), Contact> NewPairs() => new Dictionary<(Collider, Collider), Contact>(new PairComparer());

        static Physics()
        {
            Engine.PhysicsStep += dt =>
            {
                try { Step(dt); }
                catch (Exception e) { Debug.LogException(e); } // the frame goes on
            };
            Engine.Resetting += () => { touching.Clear(); gravity = defaultGravity; };
        }

        /// <summary>Runs the static constructor once (called when a body or collider is made).</summary>
        internal static void Ensure() { }

        static void Step(float dt)
        {
            // 1. move the non-kinematic bodies of active objects
            foreach (Rigidbody rb in Engine.FindObjects(typeof(Rigidbody), false).ToArray())
                rb.Integrate(dt);

            // 2. find the overlapping pairs; push solid contacts apart
            var cols = Engine.FindObjects(typeof(Collider), false).Cast<Collider>().Where(c => c.enabled).ToArray();
            var now = NewPairs();
            for (int i = 0; i < cols.Length; i++)
                for (int j = i + 1; j < cols.Length; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (ra == null && rb == null) continue;              // Unity needs a Rigidbody on one of them
                    if (ra != null && ReferenceEquals(ra, rb)) continue; // parts of one body
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool dynA = ra != null && !ra.isKinematic, dynB = rb != null && !rb.isKinematic;
                    if (!trigger && !dynA && !dynB) continue;            // kinematic against static: nothing
                    if (!Overlap(a, b, out Vector3 n, out float depth)) continue;
                    var contact = new Contact { a = a, b = b, trigger = trigger };
                    now[(a, b)] = contact;
                    if (trigger) continue;
                    // the velocities before the contact changes them
                    Vector3 va = ra?.velocity ?? Vector3.zero, vb = rb?.velocity ?? Vector3.zero;
                    contact.relA = vb - va; contact.relB = va - vb;
                    // push out along n (from b towards a), shared when both move
                    float shareA = dynA && dynB ? 0.5f : dynA ? 1 : 0;
                    if (dynA) ra.PushOut(n * (depth * shareA), n);
                    if (dynB) rb.PushOut(-n * (depth * (1 - shareA)), -n);
                }

            // 3. messages: Exit for the pairs no longer touching, then Enter or Stay
            var old = touching;
            touching = now;
            foreach (var p in old)
            {
                if (now.ContainsKey(p.Key)) continue;
                Contact c = p.Value;
                // Unity sends no Exit when a side is destroyed, deactivated or its collider disabled
                if (!Live(c.a) || !Live(c.b)) continue;
                if (c.trigger) { Send(c.a, "OnTriggerExit", c.b); Send(c.b, "OnTriggerExit", c.a); }
                else { Send(c.a, "OnCollisionExit", new Collision(c.b, Vector3.zero)); Send(c.b, "OnCollisionExit", new Collision(c.a, Vector3.zero)); }
            }
            foreach (var p in now)
            {
                Contact c = p.Value;
                bool entered = !old.ContainsKey(p.Key);
                if (c.trigger)
                {
                    string msg = entered ? "OnTriggerEnter" : "OnTriggerStay";
                    Send(c.a, msg, c.b); Send(c.b, msg, c.a);
                }
                else
                {
                    string msg = entered ? "OnCollisionEnter" : "OnCollisionStay";
                    Send(c.a, msg, new Collision(c.b, c.relA));
                    Send(c.b, msg, new Collision(c.a, c.relB));
                }
            }
        }

        static bool Live(Collider c) => c && c.enabled && c.gameObject.activeInHierarchy;

        /// <summary>Sends a message to the scripts on the collider's object and, if elsewhere, on its body's object.</summary>
        static void Send(Collider c, string message, object arg)
        {
            if (!Live(c)) return;
            SendTo(c.gameObject, message, arg);
            var rb = c.attachedRigidbody;
            if (rb != null && rb.gameObject != c.gameObject) SendTo(rb.gameObject, message, arg);
        }

        static void SendTo(GameObject go, string message, object arg)
        {
            // as in Unity, disabled scripts get these messages too
            foreach (var mb in go.GetComponents<MonoBehaviour>())
                if (go.activeInHierarchy && mb.awoken) Engine.CallMessage(mb, message, arg);
        }

        // ---- shapes ----

        /// <summary>A collider in world space: a box (axis-aligned) or a capsule (segment p0–p1, radius; a sphere when p0 == p1).</summary>
        internal struct Shape
        {
            public bool box;
            public Vector3 min, max;      // box
            public Vector3 p0, p1; public float r; // capsule
        }

        static bool Overlap(Collider a, Collider b, out Vector3 n, out float depth)
        {
            Shape sa = a.WorldShape(), sb = b.WorldShape();
            if (sa.box && sb.box) return BoxBox(sa, sb, out n, out depth);
            if (sb.box) return CapsuleBox(sa, sb, out n, out depth);
            if (sa.box) { bool hit = CapsuleBox(sb, sa, out n, out depth); n = -n; return hit; }
            return CapsuleCapsule(sa, sb, out n, out depth);
        }

        static bool BoxBox(Shape a, Shape b, out Vector3 n, out float depth)
        {
            n = Vector3.up; depth = float.MaxValue;
            for (int k = 0; k < 3; k++)
            {
                float lo = Math.Max(Get(a.min, k), Get(b.min, k)), hi = Math.Min(Get(a.max, k), Get(b.max, k));
                if (hi <= lo) return false;
                if (hi - lo < depth)
                {
                    depth = hi - lo;
                    float ca = Get(a.min, k) + Get(a.max, k), cb = Get(b.min, k) + Get(b.max, k);
                    n = Axis(k, ca >= cb ? 1 : -1);
                }
            }
            return true;
        }

        static bool CapsuleBox(Shape c, Shape box, out Vector3 n, out float depth)
        {
            // the segment point nearest the box (distance to a box is convex along the segment)
            Vector3 p = Nearest(c, t => (Lerp(c, t) - ClampToBox(box, Lerp(c, t))).sqrMagnitude);
            Vector3 q = ClampToBox(box, p), d = p - q;
            float dist = d.magnitude;
            if (dist > 1e-6f)
            {
                n = d / dist; depth = c.r - dist;
                return depth > 0;
            }
            // the segment point is inside the box: leave by the nearest face
            n = Vector3.up; depth = float.MaxValue;
            for (int k = 0; k < 3; k++)
            {
                float up = Get(box.max, k) - Get(p, k), down = Get(p, k) - Get(box.min, k);
                if (up < depth) { depth = up; n = Axis(k, 1); }
                if (down < depth) { depth = down; n = Axis(k, -1); }
            }
            depth += c.r;
            return true;
        }

        static bool CapsuleCapsule(Shape a, Shape b, out Vector3 n, out float depth)
        {
            Vector3 p = Nearest(a, t => (Lerp(a, t) - NearestOnSegment(b, Lerp(a, t))).sqrMagnitude);
            Vector3 q = NearestOnSegment(b, p), d = p - q;
            float dist = d.magnitude;
            n = dist > 1e-6f ? d / dist : Vector3.up;
            depth = a.r + b.r - dist;
            return depth > 0;
        }

        static Vector3 Lerp(Shape s, float t) => s.p0 + (s.p1 - s.p0) * t;

        /// <summary>The point of the segment that minimises a convex function of t (ternary search).</summary>
        static Vector3 Nearest(Shape s, Func<float, float> f)
        {
            if ((s.p1 - s.p0).sqrMagnitude < 1e-12f) return s.p0;
            float lo = 0, hi = 1;
            for (int i = 0; i < 40; i++)
            {
                float m1 = lo + (hi - lo) / 3, m2 = hi - (hi - lo) / 3;
                if (f(m1) <= f(m2)) hi = m2; else lo = m1;
            }
            return Lerp(s, (lo + hi) / 2);
        }

        static Vector3 NearestOnSegment(Shape s, Vector3 p)
        {
            Vector3 d = s.p1 - s.p0; float len2 = d.sqrMagnitude;
            if (len2 < 1e-12f) return s.p0;
            return s.p0 + d * Mathf.Clamp01(Vector3.Dot(p - s.p0, d) / len2);
        }

        static Vector3 ClampToBox(Shape b, Vector3 p) => new Vector3(
            Mathf.Clamp(p.x, b.min.x, b.max.x), Mathf.Clamp(p.y, b.min.y, b.max.y), Mathf.Clamp(p.z, b.min.z, b.max.z));

        static float Get(Vector3 v, int k) => k == 0 ? v.x : k == 1 ? v.y : v.z;
        static Vector3 Axis(int k, float sign) => k == 0 ? new Vector3(sign, 0, 0) : k == 1 ? new Vector3(0, sign, 0) : new Vector3(0, 0, sign);
    }

    /// <summary>A body that the physics step moves: gravity, forces, velocity.</summary>
    public class Rigidbody : Component
    {
        Vector3 force, deltaV; // added since the last step: force (per unit mass, × dt) and velocity change

        public Rigidbody() { Physics.Ensure(); }

        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }

        public void AddForce(Vector3 f) => AddForce(f, ForceMode.Force);
        public void AddForce(Vector3 f, ForceMode mode)
        {
            float m = mass > 0 ? mass : 1;
            switch (mode)
            {
                case ForceMode.Force: force += f / m; break;
                case ForceMode.Acceleration: force += f; break;
                case ForceMode.Impulse: deltaV += f / m; break;
                case ForceMode.VelocityChange: deltaV += f; break;
            }
        }

        internal void Integrate(float dt)
        {
            Vector3 f = force, dv = deltaV;
            force = deltaV = Vector3.zero;
            if (isKinematic) return;
            Vector3 v = velocity + f * dt + dv;
            if (useGravity) v += Physics.gravity * dt;
            velocity = v;
            transform.position += v * dt;
            Vector3 w = angularVelocity;
            if (w.sqrMagnitude > 1e-12f) transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * transform.rotation;
        }

        /// <summary>Moves the body out of a contact and stops its velocity into it (n points away from the other collider).</summary>
        internal void PushOut(Vector3 offset, Vector3 n)
        {
            transform.position += offset;
            float into = Vector3.Dot(velocity, n);
            if (into < 0) velocity -= n * into;
        }
    }

    /// <summary>The base of the colliders; its shape in world space comes from the transform's position, rotation and scale.</summary>
    public abstract class Collider : Component
    {
        protected Collider() { Physics.Ensure(); }

        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        /// <summary>The Rigidbody on this object or the nearest parent.</summary>
        internal Rigidbody attachedRigidbody => gameObject.GetComponentInParent<Rigidbody>();

        internal abstract Physics.Shape WorldShape();

        internal static float MaxAbs(float a, float b) => Math.Max(Math.Abs(a), Math.Abs(b));

        /// <summary>A capsule along the object's local y axis (a sphere when height ≤ 2 radius).</summary>
        internal Physics.Shape Capsule(Vector3 center, float radius, float height)
        {
            Vector3 s = transform.lossyScale;
            float r = radius * MaxAbs(s.x, s.z);
            float half = Math.Max(0, height / 2 * Math.Abs(s.y) - r);
            Vector3 c = transform.TransformPoint(center), up = transform.up * half;
            return new Physics.Shape { p0 = c - up, p1 = c + up, r = r };
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        internal override Physics.Shape WorldShape()
        {
            // the axis-aligned box around the turned box
            Vector3 c = transform.TransformPoint(center);
            Vector3 h = Vector3.Scale(transform.lossyScale, size) / 2;
            Quaternion q = transform.rotation;
            Vector3 ex = q * new Vector3(h.x, 0, 0), ey = q * new Vector3(0, h.y, 0), ez = q * new Vector3(0, 0, h.z);
            var e = new Vector3(Math.Abs(ex.x) + Math.Abs(ey.x) + Math.Abs(ez.x),
                                Math.Abs(ex.y) + Math.Abs(ey.y) + Math.Abs(ez.y),
                                Math.Abs(ex.z) + Math.Abs(ey.z) + Math.Abs(ez.z));
            return new Physics.Shape { box = true, min = c - e, max = c + e };
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;

        internal override Physics.Shape WorldShape()
        {
            Vector3 s = transform.lossyScale, c = transform.TransformPoint(center);
            return new Physics.Shape { p0 = c, p1 = c, r = radius * Math.Max(MaxAbs(s.x, s.y), Math.Abs(s.z)) };
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2;

        internal override Physics.Shape WorldShape() => Capsule(center, radius, height);
    }

    /// <summary>What OnCollisionEnter/Stay/Exit receive: the other collider and the relative velocity.</summary>
    public class Collision
    {
        internal Collision(Collider other, Vector3 relativeVelocity)
        {
            collider = other;
            this.relativeVelocity = relativeVelocity;
        }
        public Collider collider { get; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Vector3 relativeVelocity { get; }
    }
}
