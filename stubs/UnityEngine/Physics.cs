// Part of the engine's stand-in (stubs/UnityEngine): plain physics with axis-aligned boxes, no rotation,
// no joints and no friction; the 2D bodies live in Physics2D.cs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic }
    public enum RigidbodyConstraints { None = 0 }

    internal struct Bounds
    {
        public Vector3 center, size;
        public Vector3 min => center - size / 2f;
        public Vector3 max => center + size / 2f;
        internal float Get(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;
        // How deep two boxes overlap along one axis (negative: the gap between them).
        internal float Depth(Bounds o, int axis) => MathF.Min(Get(max, axis), Get(o.max, axis)) - MathF.Max(Get(min, axis), Get(o.min, axis));
        internal bool Overlaps(Bounds o, float tolerance) => Depth(o, 0) > tolerance && Depth(o, 1) > tolerance && Depth(o, 2) > tolerance;
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal abstract Vector3 LocalCenter { get; }
        internal abstract Vector3 LocalSize { get; }
        internal Bounds bounds
        {
            get
            {
                Vector3 s = Vector3.Scale(LocalSize, transform.lossyScale);
                return new Bounds { center = transform.TransformPoint(LocalCenter), size = new Vector3(MathF.Abs(s.x), MathF.Abs(s.y), MathF.Abs(s.z)) };
            }
        }
        internal bool Live => enabled && !destroyed && gameObject.activeInHierarchy;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Vector3 LocalCenter => center;
        internal override Vector3 LocalSize => size;
    }

    public class CharacterController : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;
        public Vector3 center;
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }
        internal override Vector3 LocalCenter => center;
        internal override Vector3 LocalSize => new Vector3(radius * 2, height, radius * 2);

        // Moves up first, then sideways, then down, stopped by solid colliders, as the engine's controller does.
        public void Move(Vector3 motion)
        {
            Vector3 start = transform.position;
            isGrounded = false;
            var hits = new List<ControllerColliderHit>();
            Vector3 side = new Vector3(motion.x, 0, motion.z).normalized;
            // The controller only moves and stops, with no step offset, slope limit or skin width,
            // so a ledge of any height blocks sideways motion, unlike Unity's CharacterController.
            foreach (int axis in motion.y > 0 ? new[] { 1, 0, 2 } : new[] { 0, 2, 1 })
            {
                float step = axis == 0 ? motion.x : axis == 1 ? motion.y : motion.z;
                if (step == 0) continue;
                foreach (var other in Physics.MoveAxis(this, axis, step, c => !c.transform.IsChildOf(transform)))
                {
                    if (axis == 1 && step < 0) isGrounded = true;
                    hits.Add(new ControllerColliderHit { collider = other, moveDirection = axis == 1 ? new Vector3(0, MathF.Sign(step), 0) : side });
                }
            }
            velocity = Time.deltaTime > 0 ? (transform.position - start) / Time.deltaTime : Vector3.zero;
            foreach (var hit in hits) Host.SendTo(gameObject, "OnControllerColliderHit", hit);
        }
    }

    public class ControllerColliderHit
    {
        public Collider collider { get; internal set; }
        public Vector3 moveDirection { get; internal set; }
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform => collider.transform;
        internal float distance;
    }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public bool isKinematic;
        public bool useGravity = true;
        public Vector3 linearVelocity;
        public Vector3 angularVelocity;
        public float linearDamping;
        /// <summary>
        /// collisionDetectionMode and constraints are stored, but Step never reads them.
        /// </summary>
        public CollisionDetectionMode collisionDetectionMode;
        public RigidbodyConstraints constraints;
        internal Vector3 stepVelocity;
        public Vector3 position { get => transform.position; set => transform.position = value; }

        static Vector3 Change(Vector3 f, ForceMode mode, float mass) => mode switch
        {
            ForceMode.Force => f * Time.fixedDeltaTime / mass,
            ForceMode.Acceleration => f * Time.fixedDeltaTime,
            ForceMode.Impulse => f / mass,
            _ => f,
        };
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { if (!isKinematic) linearVelocity += Change(force, mode, mass); }
        /// <summary>
        /// Step never turns the body by angularVelocity, and torque is divided by the mass, where
        /// Unity uses the inertia tensor.
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { if (!isKinematic) angularVelocity += Change(torque, mode, mass); }
        // Pushes away from the point, weaker with distance, nothing beyond the radius.
        public void AddExplosionForce(float force, Vector3 explosionPosition, float radius)
        {
            // Distance is measured to the body's position, and a radius of 0 is not treated as
            // unlimited, both unlike Unity, which measures to the body's colliders and applies
            // full force at any distance when the radius is 0.
            Vector3 away = position - explosionPosition;
            if (away.magnitude <= radius) AddForce(away.normalized * force * (1f - away.magnitude / radius));
        }
    }

    public static class Physics
    {
        internal static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
        const int DefaultRaycastLayers = ~(1 << 2);
        static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
        static HashSet<(Collider, Collider)> triggers = new HashSet<(Collider, Collider)>(), contacts = new HashSet<(Collider, Collider)>();

        internal static void Reset() { ignored.Clear(); triggers.Clear(); contacts.Clear(); Physics2D.Reset(); }

        public static void IgnoreCollision(Collider a, Collider b, bool ignore = true)
        {
            if (ignore) { ignored.Add((a, b)); ignored.Add((b, a)); }
            else { ignored.Remove((a, b)); ignored.Remove((b, a)); }
        }

        internal static IEnumerable<T> All<T>() where T : Component =>
            GameObject.all.ToArray().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).Where(c => !c.destroyed);
        static IEnumerable<Collider> Live() => All<Collider>().Where(c => c.Live);
        static bool Solid(Collider c, Collider other) => !other.isTrigger && other != c && !ignored.Contains((c, other));

        // Moves a collider's object along one axis and pushes it back out of the solid colliders it
        // runs into; returns those colliders.
        internal static List<Collider> MoveAxis(Collider self, int axis, float step, Func<Collider, bool> counts)
        {
            Transform t = self.transform;
            Vector3 dir = axis == 0 ? Vector3.right : axis == 1 ? Vector3.up : Vector3.forward;
            t.position += dir * step;
            var hit = new List<Collider>();
            foreach (var other in Live().Where(o => Solid(self, o) && counts(o)).ToArray())
            {
                Bounds a = self.bounds, b = other.bounds;
                if (!a.Overlaps(b, 1e-4f)) continue;
                t.position -= dir * (a.Depth(b, axis) * MathF.Sign(step));
                hit.Add(other);
            }
            return hit;
        }

        // One physics step: bodies move, then contacts and triggers are compared with the last step.
        internal static void Step(float dt)
        {
            foreach (var rb in All<Rigidbody>().Where(r => !r.isKinematic).ToArray())
            {
                if (rb.useGravity) rb.linearVelocity += gravity * dt;
                rb.linearVelocity = rb.linearVelocity / (1f + rb.linearDamping * dt);
                rb.stepVelocity = rb.linearVelocity;
                Collider own = rb.GetComponentsInChildren<Collider>().FirstOrDefault(c => c.Live && !c.isTrigger);
                for (int axis = 0; axis < 3; axis++)
                {
                    float step = rb.linearVelocity.Get(axis) * dt;
                    if (step == 0) continue;
                    if (own == null) { rb.transform.position += Axis(axis) * step; continue; }
                    // A hit only zeroes this body's velocity on that axis, so nothing bounces and
                    // the other body is not pushed, whereas Unity would push a dynamic body it
                    // runs into.
                    if (Physics.MoveAxis(own, axis, step, c => c.attachedRigidbody != rb).Count > 0)
                        rb.linearVelocity -= Axis(axis) * rb.linearVelocity.Get(axis);
                }
            }
            Physics2D.Step(dt);

            var live = Live().ToArray();
            var nowTriggers = new HashSet<(Collider, Collider)>();
            var nowContacts = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Length; i++)
                for (int j = i + 1; j < live.Length; j++)
                {
                    Collider a = live[i], b = live[j];
                    if (a.attachedRigidbody != null && a.attachedRigidbody == b.attachedRigidbody) continue;
                    // Trigger pairs are reported even when neither side has a Rigidbody, while
                    // Unity sends trigger messages only if at least one side has a Rigidbody or a
                    // CharacterController.
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (a.bounds.Overlaps(b.bounds, 0f)) nowTriggers.Add((a, b));
                    }
                    else if (!ignored.Contains((a, b)) && !(a is CharacterController) && !(b is CharacterController)
                        && (Dynamic(a) || Dynamic(b)) && a.bounds.Overlaps(b.bounds, -0.01f))
                        nowContacts.Add((a, b));
                }
            Compare(triggers, nowTriggers, "OnTrigger", (self, other) => other);
            Compare(contacts, nowContacts, "OnCollision", (self, other) => new Collision
            {
                gameObject = other.gameObject,
                relativeVelocity = Velocity(self) - Velocity(other),
            });
            triggers = nowTriggers;
            contacts = nowContacts;
        }

        static bool Dynamic(Collider c) => c.attachedRigidbody is Rigidbody r && !r.isKinematic;
        static Vector3 Velocity(Collider c) => Dynamic(c) ? c.attachedRigidbody.stepVelocity : Vector3.zero;
        static Vector3 Axis(int axis) => axis == 0 ? Vector3.right : axis == 1 ? Vector3.up : Vector3.forward;
        static float Get(this Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;

        static void Compare(HashSet<(Collider, Collider)> before, HashSet<(Collider, Collider)> now, string prefix, Func<Collider, Collider, object> arg)
        {
            void Send(Collider a, Collider b, string phase)
            {
                if (!a.gameObject.destroyed && !b.gameObject.destroyed)
                {
                    Host.SendTo(a.gameObject, prefix + phase, arg(a, b));
                    Host.SendTo(b.gameObject, prefix + phase, arg(b, a));
                }
            }
            foreach (var (a, b) in now) Send(a, b, before.Contains((a, b)) ? "Stay" : "Enter");
            foreach (var (a, b) in before.Where(p => !now.Contains(p))) Send(a, b, "Exit");
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers) =>
            Live().Where(c => InMask(c, layerMask) && Closest(c.bounds, position) <= radius).ToArray();
        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers) => OverlapSphere(position, radius, layerMask).Length > 0;

        static bool InMask(Collider c, int mask) => (mask & (1 << c.gameObject.layer)) != 0;
        static float Closest(Bounds b, Vector3 p)
        {
            Vector3 min = b.min, max = b.max;
            return Vector3.Distance(p, new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z)));
        }

        // Every box (grown by the radius) that the ray enters within maxDistance, nearest first; a box
        // that the ray starts in is not reported.
        static List<RaycastHit> Cast(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask)
        {
            Vector3 d = direction.normalized;
            var hits = new List<RaycastHit>();
            foreach (var c in Live().Where(c => InMask(c, layerMask)))
            {
                Bounds b = c.bounds;
                // Growing the box by the radius squares off its edges and corners, so near them a
                // sphere cast reports a hit earlier than Unity's rounded sweep would.
                b.size += Vector3.one * radius * 2;
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                for (int axis = 0; axis < 3; axis++)
                {
                    float o = origin.Get(axis), v = d.Get(axis), lo = b.Get(b.min, axis), hi = b.Get(b.max, axis);
                    if (MathF.Abs(v) < 1e-8f) { if (o < lo || o > hi) exit = float.NegativeInfinity; continue; }
                    float t1 = (lo - o) / v, t2 = (hi - o) / v;
                    enter = MathF.Max(enter, MathF.Min(t1, t2));
                    exit = MathF.Min(exit, MathF.Max(t1, t2));
                }
                if (enter > 0 && enter <= exit && enter <= maxDistance)
                    hits.Add(new RaycastHit { collider = c, distance = enter });
            }
            return hits.OrderBy(h => h.distance).ToList();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Cast(origin, 0f, direction, maxDistance, layerMask).Count > 0;
        /// <summary>
        /// Results come nearest first here, while Unity's RaycastAll gives them in no set order.
        /// </summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) =>
            Cast(origin, 0f, direction, maxDistance, layerMask).ToArray();
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            var hits = Cast(origin, radius, direction, maxDistance, layerMask);
            hitInfo = hits.FirstOrDefault();
            return hits.Count > 0;
        }
    }
}
