// Stand-in for the Unity engine (UnityEngine): plain physics. Colliders are axis-aligned boxes (their bounds);
// triggers report OnTriggerEnter/Exit between bounds; CharacterController.Move and rigidbodies stop at solid
// bounds; Physics.Raycast tests bounds. No rotation, friction or bounce.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        // The box in local space (centre and size before scaling).
        internal virtual Bounds LocalBox() { return new Bounds(Vector3.zero, Vector3.one); }
        public Bounds bounds
        {
            get
            {
                var t = transform; var b = LocalBox(); var s = t.lossyScale;
                return new Bounds(t.TransformPoint(b.center), new Vector3(Math.Abs(b.size.x * s.x), Math.Abs(b.size.y * s.y), Math.Abs(b.size.z * s.z)));
            }
        }
        public Rigidbody attachedRigidbody
        {
            get { for (var t = transform; t != null; t = t._parent) foreach (var c in t._go._comps) if (c is Rigidbody r && !r._destroyed) return r; return null; }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero, size = Vector3.one;
        internal override Bounds LocalBox() { return new Bounds(center, size); }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        internal override Bounds LocalBox() { return new Bounds(center, Vector3.one * (2 * radius)); }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f, height = 2f;
        /// <summary>
        /// In this stub the capsule always stands along Y; Unity's CapsuleCollider also has a
        /// direction setting that can lay it along X or Z.
        /// </summary>
        internal override Bounds LocalBox() { return new Bounds(center, new Vector3(2 * radius, Math.Max(height, 2 * radius), 2 * radius)); }
    }

    public class CharacterController : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f, height = 2f;
        CollisionFlags _flags;
        internal override Bounds LocalBox() { return new Bounds(center, new Vector3(2 * radius, Math.Max(height, 2 * radius), 2 * radius)); }
        public CollisionFlags collisionFlags { get { return _flags; } }
        public bool isGrounded { get { return (_flags & CollisionFlags.Below) != 0; } }
        public CollisionFlags Move(Vector3 motion) { _flags = Physics.Sweep(this, motion, null); return _flags; }
        /// <summary>
        /// This stub also moves by the y of speed, unlike Unity's SimpleMove, which ignores that
        /// component.
        /// </summary>
        public bool SimpleMove(Vector3 speed) { Move(speed * Time.deltaTime + Physics.gravity * Time.deltaTime); return isGrounded; }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public bool isKinematic, useGravity = true, detectCollisions = true;
        public float mass = 1f;
        internal Vector3 force;
        public void AddForce(Vector3 f) { AddForce(f, ForceMode.Force); }
        public void AddForce(Vector3 f, ForceMode mode)
        {
            if (mode == ForceMode.Impulse) velocity += f / mass;
            else if (mode == ForceMode.VelocityChange) velocity += f;
            else force += mode == ForceMode.Force ? f / mass : f;
        }
        public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }
        /// <summary>
        /// This stub divides torque by mass, unlike Unity, which scales it by the body's inertia
        /// tensor.
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode) { angularVelocity += mode == ForceMode.Force ? torque * Time.fixedDeltaTime / mass : torque / mass; }
    }

    public class ConstantForce : Behaviour
    {
        public Vector3 force;
    }

    public struct ContactPoint
    {
        internal Vector3 _point, _normal;
        public Vector3 point { get { return _point; } }
        public Vector3 normal { get { return _normal; } }
    }

    public class Collision
    {
        internal Collider _collider;
        internal ContactPoint[] _contacts;
        public Collider collider { get { return _collider; } }
        public GameObject gameObject { get { return _collider.gameObject; } }
        public ContactPoint[] contacts { get { return _contacts; } }
    }

    public struct RaycastHit
    {
        internal Collider _collider;
        internal Vector3 _point, _normal;
        internal float _distance;
        public Collider collider { get { return _collider; } }
        /// <summary>
        /// This stub gives the collider's own transform, unlike Unity, which gives the transform of
        /// the collider's attached rigidbody when there is one.
        /// </summary>
        public Transform transform { get { return _collider == null ? null : _collider.transform; } }
        public Vector3 point { get { return _point; } }
        public float distance { get { return _distance; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static readonly HashSet<long> ignored = new HashSet<long>();
        static HashSet<long> touching = new HashSet<long>();
        static HashSet<long> colliding = new HashSet<long>();
        static readonly Dictionary<long, KeyValuePair<Collider, Collider>> pairOf = new Dictionary<long, KeyValuePair<Collider, Collider>>();

        internal static void Reset() { ignored.Clear(); touching.Clear(); colliding.Clear(); pairOf.Clear(); gravity = new Vector3(0, -9.81f, 0); }
        static long Key(Collider a, Collider b) { int x = a._id, y = b._id; if (x > y) { var t = x; x = y; y = t; } return ((long)x << 32) | (uint)y; }

        public static void IgnoreCollision(Collider collider1, Collider collider2) { IgnoreCollision(collider1, collider2, true); }
        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
        {
            if (collider1 == null || collider2 == null) return;
            if (ignore) ignored.Add(Key(collider1, collider2)); else ignored.Remove(Key(collider1, collider2));
        }

        static List<Collider> Colliders()
        {
            var l = new List<Collider>();
            foreach (var go in Engine.objects)
                if (!go._destroyed && go.activeInHierarchy)
                    foreach (var c in go._comps) if (c is Collider col && col.enabled && !col._destroyed) l.Add(col);
            return l;
        }
        static bool Solid(Collider c) { var r = c.attachedRigidbody; return !c.isTrigger && (r == null || r.detectCollisions); }
        static bool Dynamic(Collider c) { return c is CharacterController || c.attachedRigidbody != null || c._go._comps.Exists(x => x is CharacterController); }

        // Moves a collider's object by motion, one axis at a time, stopping at solid bounds it was not already in.
        internal static CollisionFlags Sweep(Collider self, Vector3 motion, List<Collider> hits)
        {
            var flags = CollisionFlags.None;
            var t = self.transform;
            var others = Colliders().Where(o => o != self && o._go != self._go && Solid(o) && !ignored.Contains(Key(self, o))).Select(o => new KeyValuePair<Collider, Bounds>(o, o.bounds)).ToList();
            for (int axis = 0; axis < 3; axis++)
            {
                float d = motion[axis];
                if (d == 0) continue;
                var before = self.bounds;
                var after = before; after.center += Axis(axis) * d;
                foreach (var o in others)
                {
                    var b = o.Value;
                    if (!Overlap(after, b, 1e-4f) || Overlap(before, b, 1e-4f)) continue;
                    d = d > 0 ? Math.Min(d, b.min[axis] - before.max[axis]) : Math.Max(d, b.max[axis] - before.min[axis]);
                    flags |= axis == 1 ? (motion.y < 0 ? CollisionFlags.Below : CollisionFlags.Above) : CollisionFlags.Sides;
                    hits?.Add(o.Key);
                }
                t.position += Axis(axis) * d;
            }
            return flags;
        }
        static Vector3 Axis(int i) { return i == 0 ? Vector3.right : i == 1 ? Vector3.up : Vector3.forward; }
        static bool Overlap(Bounds a, Bounds b, float eps)
        {
            Vector3 a0 = a.min, a1 = a.max, b0 = b.min, b1 = b.max;
            return a0.x < b1.x - eps && a1.x > b0.x + eps && a0.y < b1.y - eps && a1.y > b0.y + eps && a0.z < b1.z - eps && a1.z > b0.z + eps;
        }

        // One fixed step: rigidbodies move; triggers and rigidbody hits send their messages.
        internal static void Step(float dt)
        {
            var newColliding = new HashSet<long>();
            foreach (var go in Engine.objects.ToArray())
            {
                if (go._destroyed || !go.activeInHierarchy) continue;
                foreach (var c in go._comps.ToArray())
                {
                    if (!(c is Rigidbody r) || r._destroyed || r.isKinematic) continue;
                    foreach (var cf in go._comps) if (cf is ConstantForce f && f.enabled) r.force += f.force / r.mass;
                    if (r.useGravity) r.velocity += gravity * dt;
                    r.velocity += r.force * dt;
                    r.force = Vector3.zero;
                    var col = go._comps.OfType<Collider>().FirstOrDefault(x => x.enabled && !x.isTrigger);
                    if (col == null) { go._tr.position += r.velocity * dt; continue; }
                    var hits = new List<Collider>();
                    var flags = Sweep(col, r.velocity * dt, hits);
                    if ((flags & (CollisionFlags.Below | CollisionFlags.Above)) != 0) r.velocity.y = 0;
                    if ((flags & CollisionFlags.Sides) != 0) { r.velocity.x = 0; r.velocity.z = 0; }
                    // Both objects get OnCollisionEnter once for each newly touching pair, and
                    // that is the only collision message sent; Unity also sends OnCollisionStay
                    // and OnCollisionExit.
                    foreach (var h in hits)
                    {
                        var k = Key(col, h);
                        newColliding.Add(k);
                        if (colliding.Contains(k)) continue;
                        var n = (col.bounds.center - h.bounds.center).normalized;
                        // The single contact point is the moving collider's bounds centre, and the
                        // normal runs along the line between the two centres; in Unity, contact
                        // points lie where the surfaces meet.
                        Engine.Message(col._go, "OnCollisionEnter", new Collision { _collider = h, _contacts = new[] { new ContactPoint { _point = col.bounds.center, _normal = n } } });
                        Engine.Message(h._go, "OnCollisionEnter", new Collision { _collider = col, _contacts = new[] { new ContactPoint { _point = col.bounds.center, _normal = -n } } });
                    }
                }
            }
            colliding = newColliding;

            var all = Colliders();
            var boxes = all.Select(c => c.bounds).ToArray();
            var dyn = all.Select(Dynamic).ToArray();
            var now = new HashSet<long>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (!(a.isTrigger || b.isTrigger) || !(dyn[i] || dyn[j]) || a._go == b._go || !boxes[i].Intersects(boxes[j])) continue;
                    // A collider that an earlier message of this step turned off (a loot collected) gets no more.
                    if (!a.enabled || !b.enabled || !a._go.activeInHierarchy || !b._go.activeInHierarchy) continue;
                    var k = Key(a, b);
                    if (ignored.Contains(k)) continue;
                    now.Add(k);
                    if (touching.Contains(k)) continue;
                    pairOf[k] = new KeyValuePair<Collider, Collider>(a, b);
                    // This stub sends no OnTriggerStay, unlike Unity, which sends it on every step
                    // that a pair stays overlapping.
                    SendTrigger(a, b, "OnTriggerEnter");
                }
            foreach (var k in touching)
            {
                if (now.Contains(k) || !pairOf.TryGetValue(k, out var p)) continue;
                if (Object.Alive(p.Key) && Object.Alive(p.Value) && p.Key._go.activeInHierarchy && p.Value._go.activeInHierarchy) SendTrigger(p.Key, p.Value, "OnTriggerExit");
                pairOf.Remove(k);
            }
            touching = now;
        }

        static void SendTrigger(Collider a, Collider b, string message)
        {
            Engine.Message(a._go, message, b);
            var ra = a.attachedRigidbody; if (ra != null && ra._go != a._go) Engine.Message(ra._go, message, b);
            if (!Object.Alive(a) || !Object.Alive(b)) return;
            Engine.Message(b._go, message, a);
            var rb = b.attachedRigidbody; if (rb != null && rb._go != b._go) Engine.Message(rb._go, message, a);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(origin, direction, out _, maxDistance, layerMask);
        }
        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out _, maxDistance, layerMask);
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }
        // The nearest collider bounds the ray enters (triggers too, as Unity 4 does).
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default(RaycastHit);
            var dir = direction.normalized;
            float best = float.PositiveInfinity;
            foreach (var c in Colliders())
            {
                if ((layerMask & (1 << c._go.layer)) == 0) continue;
                var b = c.bounds;
                float tmin = 0, tmax = maxDistance; int axisHit = -1;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    float o = origin[i], d = dir[i], lo = b.min[i], hi = b.max[i];
                    if (Math.Abs(d) < 1e-8f) { if (o < lo || o > hi) miss = true; continue; }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    if (t1 > t2) { var x = t1; t1 = t2; t2 = x; }
                    if (t1 > tmin) { tmin = t1; axisHit = i; }
                    if (t2 < tmax) tmax = t2;
                    if (tmin > tmax) miss = true;
                }
                // A ray that starts inside a box leaves tmin at 0, so it counts as a hit at
                // distance 0; Unity does not report colliders that contain the ray's origin.
                if (miss || tmin >= best) continue;
                best = tmin;
                var normal = axisHit < 0 ? -dir : Axis(axisHit) * (dir[axisHit] > 0 ? -1 : 1);
                hitInfo = new RaycastHit { _collider = c, _point = origin + dir * tmin, _normal = normal, _distance = tmin };
            }
            return hitInfo._collider != null;
        }
    }
}
