// Part of the engine's stand-in (stubs/UnityEngine): 2D bodies on boxes, moved in the physics step;
// joints are plain components and are not simulated.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public float mass = 1f;
        public Vector2 linearVelocity;
        public float angularVelocity;
        internal Vector2 stepVelocity;
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) =>
            linearVelocity += force * (mode == ForceMode2D.Force ? Time.fixedDeltaTime / mass : 1f / mass);
    }

    public class BoxCollider2D : Component
    {
        public Vector2 size = new Vector2(1, 1);
        internal Bounds bounds => new Bounds
        {
            center = new Vector3(transform.position.x, transform.position.y, 0),
            size = new Vector3(MathF.Abs(size.x * transform.lossyScale.x), MathF.Abs(size.y * transform.lossyScale.y), 1),
        };
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
        public Vector2 relativeVelocity { get; internal set; }
    }

    public class HingeJoint2D : Behaviour { }
    public class ConfigurableJoint : Component { }

    static class Physics2D
    {
        static HashSet<(BoxCollider2D, BoxCollider2D)> contacts = new HashSet<(BoxCollider2D, BoxCollider2D)>();
        internal static void Reset() => contacts.Clear();

        internal static void Step(float dt)
        {
            var boxes = Physics.All<BoxCollider2D>().ToArray();
            foreach (var rb in Physics.All<Rigidbody2D>().ToArray())
            {
                // Every body falls with full gravity, with no gravityScale and no kinematic bodies
                // as in Unity.
                rb.linearVelocity += (Vector2)Physics.gravity * dt;
                rb.stepVelocity = rb.linearVelocity;
                var own = rb.GetComponent<BoxCollider2D>();
                for (int axis = 0; axis < 2; axis++)
                {
                    Vector3 dir = axis == 0 ? Vector3.right : Vector3.up;
                    float step = (axis == 0 ? rb.linearVelocity.x : rb.linearVelocity.y) * dt;
                    rb.transform.position += dir * step;
                    if (own == null) continue;
                    foreach (var other in boxes.Where(b => b != own && b.GetComponent<Rigidbody2D>() != rb))
                    {
                        Bounds a = own.bounds, o = other.bounds;
                        if (!a.Overlaps(o, 1e-4f)) continue;
                        rb.transform.position -= dir * (a.Depth(o, axis) * MathF.Sign(step));
                        rb.linearVelocity = axis == 0 ? new Vector2(0, rb.linearVelocity.y) : new Vector2(rb.linearVelocity.x, 0);
                    }
                }
            }
            var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < boxes.Length; i++)
                for (int j = i + 1; j < boxes.Length; j++)
                    if (boxes[i].bounds.Overlaps(boxes[j].bounds, -0.01f)) now.Add((boxes[i], boxes[j]));
            // Only OnCollisionEnter2D is sent, even between two boxes without bodies, while Unity
            // also sends Stay and Exit and needs a Rigidbody2D on one side.
            foreach (var (a, b) in now.Where(p => !contacts.Contains(p)))
            {
                Vector2 va = a.GetComponent<Rigidbody2D>()?.stepVelocity ?? Vector2.zero, vb = b.GetComponent<Rigidbody2D>()?.stepVelocity ?? Vector2.zero;
                Host.SendTo(a.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject, relativeVelocity = va - vb });
                Host.SendTo(b.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject, relativeVelocity = vb - va });
            }
            contacts = now;
        }
    }
}
