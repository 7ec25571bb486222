// Stand-in for UnityEngine's physics (Unity engine API): colliders, Rigidbody, CharacterController, collision and
// trigger messages, Physics.Raycast, LayerMask, and the 2D box collider with Physics2D.Raycast. Written for this
// project: boxes collide as world axis-aligned boxes, spheres as spheres; bodies move by velocity and gravity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger;
        public abstract Bounds bounds { get; }

        internal Rigidbody Body { get { return go.GetComponentInParent<Rigidbody>(); } }
        internal virtual bool Sphere(out Vector3 c, out float r) { c = Vector3.zero; r = 0; return false; }
        // The box a ray is tested against: world centre, rotation, half extents.
        internal virtual void Box(out Vector3 c, out Quaternion q, out Vector3 h) { var b = bounds; c = b.center; q = Quaternion.identity; h = b.extents; }

        internal static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }
        // World axis-aligned bounds of a box of the given local centre and size under a transform.
        internal static Bounds WorldBox(Transform t, Vector3 center, Vector3 size)
        {
            var h = Abs(Vector3.Scale(size, t.lossyScale)) * 0.5f;
            var q = t.rotation;
            Vector3 ax = Abs(q * new Vector3(h.x, 0, 0)), ay = Abs(q * new Vector3(0, h.y, 0)), az = Abs(q * new Vector3(0, 0, h.z));
            return new Bounds(t.TransformPoint(center), (ax + ay + az) * 2f);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero, size = Vector3.one;
        public override Bounds bounds { get { return WorldBox(transform, center, size); } }
        internal override void Box(out Vector3 c, out Quaternion q, out Vector3 h)
        {
            c = transform.TransformPoint(center); q = transform.rotation; h = Abs(Vector3.Scale(size, transform.lossyScale)) * 0.5f;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public override Bounds bounds { get { Vector3 c; float r; Sphere(out c, out r); return new Bounds(c, Vector3.one * 2f * r); } }
        internal override bool Sphere(out Vector3 c, out float r)
        {
            var s = Abs(transform.lossyScale);
            c = transform.TransformPoint(center); r = radius * Math.Max(s.x, Math.Max(s.y, s.z));
            return true;
        }
    }

    // An upright capsule; it collides and is hit by rays as its bounding box.
    public class CharacterController : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f, height = 2f;
        public override Bounds bounds
        {
            get
            {
                var s = Abs(transform.lossyScale);
                float r = radius * Math.Max(s.x, s.z), h = Math.Max(height * s.y, 2 * r);
                return new Bounds(transform.TransformPoint(center), new Vector3(2 * r, h, 2 * r));
            }
        }
    }

    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public class Rigidbody : Component
    {
        public Vector3 velocity = Vector3.zero, angularVelocity = Vector3.zero;
        public float mass = 1f;
        public bool isKinematic, useGravity = true;

        /// <summary>
        /// AddForce and AddTorque change the velocity at once, scaling by Time.deltaTime for Force
        /// and Acceleration, and they do so on a kinematic body as well. Unity instead applies
        /// added forces during the next physics step over its fixed time step, and kinematic bodies
        /// ignore them.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { velocity += Change(force, mode); }
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { angularVelocity += Change(torque, mode); }
        /// <summary>
        /// Torque goes through the same switch as force, so in Force and Impulse modes it is
        /// divided by mass, whereas Unity divides torque by the body's inertia tensor; for example,
        /// Force 10 on mass 2 at deltaTime 0.02 adds 0.1.
        /// </summary>
        Vector3 Change(Vector3 f, ForceMode mode)
        {
            float dt = Time.deltaTime;
            switch (mode)
            {
                case ForceMode.Force: return f * dt / mass;
                case ForceMode.Acceleration: return f * dt;
                case ForceMode.Impulse: return f / mass;
                default: return f;
            }
        }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Collider thisCollider { get; internal set; }
        public Collider otherCollider { get; internal set; }
    }

    public class Collision
    {
        readonly Rigidbody body;
        internal Collision(Collider self, Collider other, Rigidbody otherBody, Vector3 point)
        {
            collider = other; body = otherBody;
            // Exactly one contact point is reported for each collision, whereas Unity can report
            // several.
            contacts = new[] { new ContactPoint { point = point, thisCollider = self, otherCollider = other } };
        }
        public Collider collider { get; private set; }
        public GameObject gameObject { get { return body != null ? body.gameObject : collider.gameObject; } }
        public ContactPoint[] contacts { get; private set; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        /// <summary>
        /// Gravity is fixed and private here, whereas Unity's Physics.gravity can be read and set.
        /// </summary>
        static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);

        class Contact { public Collider a, b; public Rigidbody ba, bb; public Vector3 point; public bool trigger; }
        static Dictionary<long, Contact> contacts = new Dictionary<long, Contact>();

        internal static List<T> Live<T>() where T : Component
        {
            return Engine.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).Where(c => !c.destroyed).ToList();
        }

        internal static void Clear() { contacts.Clear(); }

        internal static void Step()
        {
            float dt = Time.deltaTime;
            foreach (var rb in Live<Rigidbody>())
            {
                if (rb.isKinematic) continue;
                if (rb.useGravity) rb.velocity += gravity * dt;
                // Bodies move only by their own velocity: touching colliders are reported but
                // never pushed apart or stopped, unlike Unity's solver, which resolves overlaps.
                rb.transform.position += rb.velocity * dt;
                var w = rb.angularVelocity;
                if (w.sqrMagnitude > 0) rb.transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * rb.transform.rotation;
            }

            var cols = Live<Collider>().Where(c => c.enabled).ToList();
            var bodies = cols.Select(c => c.Body).ToList();
            var now = new Dictionary<long, Contact>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    Rigidbody ba = bodies[i], bb = bodies[j];
                    // Collision messages go out whenever either collider has a Rigidbody,
                    // kinematic or not, while Unity sends OnCollision messages only when at least
                    // one of the bodies is non-kinematic.
                    if (ba == null && bb == null && !(a is CharacterController) && !(b is CharacterController)) continue;
                    if (a.gameObject == b.gameObject || ba != null && ba == bb) continue;
                    Vector3 p;
                    if (!Touching(a, b, out p)) continue;
                    now[Key(a, b)] = new Contact { a = a, b = b, ba = ba, bb = bb, point = p, trigger = a.isTrigger || b.isTrigger };
                }
            var old = contacts;
            contacts = now;
            foreach (var kv in old) if (!now.ContainsKey(kv.Key)) Send(kv.Value, "Exit");
            foreach (var kv in now) Send(kv.Value, old.ContainsKey(kv.Key) ? "Stay" : "Enter");
        }

        static long Key(Collider a, Collider b)
        {
            long x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? x << 32 | y : y << 32 | x;
        }

        static void Send(Contact c, string phase)
        {
            Send(c.a, c.ba, c.trigger ? (object)c.b : new Collision(c.a, c.b, c.bb, c.point), (c.trigger ? "OnTrigger" : "OnCollision") + phase);
            Send(c.b, c.bb, c.trigger ? (object)c.a : new Collision(c.b, c.a, c.ba, c.point), (c.trigger ? "OnTrigger" : "OnCollision") + phase);
        }
        static void Send(Collider self, Rigidbody body, object arg, string message)
        {
            var g = self.gameObject;
            if (g != null && g.activeInHierarchy) Engine.SendMessage(g, message, arg);
            if (body != null && body.gameObject != g && body.gameObject.activeInHierarchy) Engine.SendMessage(body.gameObject, message, arg);
        }

        static bool Touching(Collider a, Collider b, out Vector3 point)
        {
            Vector3 ca, cb; float ra, rb;
            bool sa = a.Sphere(out ca, out ra), sb = b.Sphere(out cb, out rb);
            if (sa && sb)
            {
                point = ca + (cb - ca).normalized * ra;
                return (cb - ca).sqrMagnitude <= (ra + rb) * (ra + rb);
            }
            if (sa || sb)
            {
                var box = sa ? b : a;
                Vector3 sc = sa ? ca : cb, c, h; float r = sa ? ra : rb; Quaternion q;
                box.Box(out c, out q, out h);
                var l = Quaternion.Inverse(q) * (sc - c);
                point = c + q * new Vector3(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y), Mathf.Clamp(l.z, -h.z, h.z));
                return (point - sc).sqrMagnitude <= r * r;
            }
            Bounds x = a.bounds, y = b.bounds;
            Vector3 xl = x.min, xh = x.max, yl = y.min, yh = y.max;
            point = new Vector3(Math.Max(xl.x, yl.x) + Math.Min(xh.x, yh.x), Math.Max(xl.y, yl.y) + Math.Min(xh.y, yh.y), Math.Max(xl.z, yl.z) + Math.Min(xh.z, yh.z)) * 0.5f;
            return x.Intersects(y);
        }

        // Nearest collider the ray enters within maxDistance; rays starting inside a collider do not hit it.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            float best = maxDistance;
            bool found = false;
            var d = ray.direction.normalized;
            foreach (var col in Live<Collider>())
            {
                if (!col.enabled || (layerMask & (1 << col.gameObject.layer)) == 0) continue;
                float t;
                if (!Hit(col, ray.origin, d, out t) || t > best || found && t == best) continue;
                best = t; found = true;
                hitInfo = new RaycastHit { point = ray.origin + d * t, distance = t, collider = col };
            }
            return found;
        }

        static bool Hit(Collider col, Vector3 o, Vector3 d, out float t)
        {
            Vector3 c; float r;
            if (col.Sphere(out c, out r))
            {
                var oc = o - c;
                float b = Vector3.Dot(oc, d), k = oc.sqrMagnitude - r * r, disc = b * b - k;
                t = -b - Mathf.Sqrt(Math.Max(disc, 0));
                return k > 0 && disc >= 0 && t >= 0;
            }
            Quaternion q; Vector3 h;
            col.Box(out c, out q, out h);
            var inv = Quaternion.Inverse(q);
            return Slab(inv * (o - c), inv * d, h, out t) && t >= 0;
        }

        // Ray against the box [-h, h] centred at the origin; t is the entry distance (negative when o is inside).
        internal static bool Slab(Vector3 o, Vector3 d, Vector3 h, out float t)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z, hi = i == 0 ? h.x : i == 1 ? h.y : h.z;
                if (Math.Abs(di) < 1e-9f) { if (Math.Abs(oi) > hi) { t = 0; return false; } continue; }
                float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            t = near;
            return near <= far && far >= 0;
        }
    }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI",
            null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null,
            null, null, null, null, null, null, null, null };

        public static int NameToLayer(string layerName) { return layerName == null ? -1 : Array.IndexOf(names, layerName); }
        /// <summary>Stand-in only: names a layer, as the project's tag manager does.</summary>
        public static void SetLayerName(int layer, string layerName) { names[layer] = layerName; }
    }

    public abstract class Collider2D : Component
    {
        public abstract Bounds bounds { get; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 offset = Vector2.zero, size = new Vector2(1, 1);
        public override Bounds bounds { get { return Collider.WorldBox(transform, offset, size); } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        // Nearest 2D collider on the ray (x, y); one containing the origin is hit at distance 0.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hit = new RaycastHit2D();
            float best = 0;
            Vector3 d = ((Vector3)direction).normalized;
            foreach (var col in Physics.Live<Collider2D>())
            {
                if ((layerMask & (1 << col.gameObject.layer)) == 0) continue;
                var b = col.bounds;
                float t;
                if (!Physics.Slab(new Vector3(origin.x - b.center.x, origin.y - b.center.y, 0), d, new Vector3(b.extents.x, b.extents.y, 1), out t)) continue;
                t = Math.Max(t, 0);
                if (t <= distance && (hit.collider == null || t < best)) { best = t; hit.collider = col; }
            }
            return hit;
        }
    }
}
