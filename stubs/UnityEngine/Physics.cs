// Stand-in for the Unity engine (not Unity's code): plain box physics. Every collider is the
// axis-aligned box of its bounds; rotation is not taken into account.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    /// <summary>
    /// Mass 1 and gravity scale 1.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float drag;

        /// <summary>
        /// Force adds force over one physics step to the velocity, Impulse adds force.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) =>
            velocity = velocity + force * (mode == ForceMode2D.Force ? Physics2D.step : 1);
    }

    public abstract class Collider2D : Component
    {
        public bool isTrigger;
        public abstract Bounds bounds { get; }
        public Rigidbody2D attachedRigidbody => GetComponent<Rigidbody2D>();

        /// <summary>
        /// Whether this collider touches a solid collider of another object on one of the mask's layers.
        /// </summary>
        public bool IsTouchingLayers(int layerMask) =>
            Physics2D.Colliders(layerMask).Any(c => !c.isTrigger && c.gameObject != gameObject && Physics2D.Touch(this, c));
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;
        public override Bounds bounds => new Bounds(transform.position + (Vector3)offset, size);
    }

    /// <summary>
    /// Counts as the box around its points.
    /// </summary>
    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };

        public override Bounds bounds
        {
            get
            {
                Vector2 min = new Vector2(points.Min(p => p.x), points.Min(p => p.y));
                Vector2 max = new Vector2(points.Max(p => p.x), points.Max(p => p.y));
                return new Bounds(transform.position + (Vector3)((min + max) * 0.5f), max + -min);
            }
        }
    }

    /// <summary>
    /// What a collision message tells of the other object.
    /// </summary>
    public class Collision2D
    {
        public Collider2D collider { get; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        internal Collision2D(Collider2D collider) { this.collider = collider; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
        public Rigidbody2D rigidbody => collider?.attachedRigidbody;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        internal const float step = 0.02f, gravity = -9.81f, contactGap = 0.01f;
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        static HashSet<(Collider2D, Collider2D)> overlaps = new HashSet<(Collider2D, Collider2D)>();

        internal static List<Collider2D> Colliders() => Engine.objects.SelectMany(o => o.components.OfType<Collider2D>()).ToList();
        internal static IEnumerable<Collider2D> Colliders(int layerMask) => Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0);

        /// <summary>
        /// The nearest collider on the mask's layers, triggers too, that the ray meets within distance;
        /// a ray that starts inside a collider hits it at distance 0.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask = ~0)
        {
            Vector2 dir = direction.normalized;
            RaycastHit2D nearest = default;
            foreach (Collider2D collider in Colliders(layerMask))
            {
                Bounds b = collider.bounds;
                float near = 0, far = distance;
                if (!Slab(origin.x, dir.x, b.min.x, b.max.x, ref near, ref far) || !Slab(origin.y, dir.y, b.min.y, b.max.y, ref near, ref far)) continue;
                if (!nearest || near < nearest.distance)
                    nearest = new RaycastHit2D { collider = collider, distance = near, point = origin + dir * near };
            }
            return nearest;
        }

        static bool Slab(float origin, float dir, float min, float max, ref float near, ref float far)
        {
            if (Math.Abs(dir) < 1e-6f) return origin >= min && origin <= max;
            float t1 = (min - origin) / dir, t2 = (max - origin) / dir;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }

        /// <summary>
        /// Every collider whose box comes within radius of point.
        /// </summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) => Colliders().Where(c =>
        {
            Bounds b = c.bounds;
            float dx = point.x - Math.Clamp(point.x, b.min.x, b.max.x), dy = point.y - Math.Clamp(point.y, b.min.y, b.max.y);
            return dx * dx + dy * dy <= radius * radius;
        }).ToArray();

        /// <summary>
        /// The boxes overlap or lie within contactGap of each other.
        /// </summary>
        internal static bool Touch(Collider2D a, Collider2D b)
        {
            var (dx, dy) = Overlap(a.bounds, b.bounds);
            return dx > -contactGap && dy > -contactGap;
        }

        /// <summary>
        /// How far two boxes overlap on x and on y; negative where there is a gap.
        /// </summary>
        static (float, float) Overlap(Bounds a, Bounds b) =>
            (Math.Min(a.max.x, b.max.x) - Math.Max(a.min.x, b.min.x), Math.Min(a.max.y, b.max.y) - Math.Max(a.min.y, b.min.y));

        /// <summary>
        /// Moves each rigidbody by gravity, drag and velocity, pushes it out of the solid colliders of
        /// other objects along the axis of least overlap, then sends the collision and trigger messages
        /// for the pairs that touch or were pushed apart.
        /// </summary>
        internal static void Step()
        {
            List<Collider2D> all = Colliders();
            var pushed = new HashSet<(Collider2D, Collider2D)>();
            foreach (Rigidbody2D body in all.Select(c => c.attachedRigidbody).Where(r => r != null).Distinct().ToArray())
            {
                body.velocity.y += gravity * step;
                body.velocity = body.velocity * (1 / (1 + body.drag * step));
                body.transform.position = body.transform.position + (Vector3)(body.velocity * step);
                foreach (Collider2D own in body.gameObject.components.OfType<Collider2D>().Where(c => !c.isTrigger))
                    foreach (Collider2D other in all.Where(c => !c.isTrigger && c.gameObject != body.gameObject))
                        if (PushOut(body, own.bounds, other.bounds)) pushed.Add((own, other));
            }

            var touching = new HashSet<(Collider2D, Collider2D)>();
            var overlapping = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    if (a.gameObject == b.gameObject || a.attachedRigidbody == null && b.attachedRigidbody == null) continue;
                    if (!Touch(a, b) && !pushed.Contains((a, b)) && !pushed.Contains((b, a))) continue;
                    (a.isTrigger || b.isTrigger ? overlapping : touching).Add((a, b));
                }
            foreach (var (a, b) in touching.Except(contacts)) Message("OnCollisionEnter2D", a, b, true);
            foreach (var (a, b) in contacts.Except(touching)) Message("OnCollisionExit2D", a, b, true);
            foreach (var (a, b) in overlapping.Except(overlaps)) Message("OnTriggerEnter2D", a, b, false);
            contacts = touching;
            overlaps = overlapping;
        }

        /// <summary>
        /// Pushes the body out along the axis of least overlap and stops its speed toward the other box
        /// on that axis; whether it had to be pushed, which counts as a contact in this step.
        /// </summary>
        static bool PushOut(Rigidbody2D body, Bounds own, Bounds other)
        {
            var (dx, dy) = Overlap(own, other);
            if (dx <= 0 || dy <= 0) return false;
            Vector3 position = body.transform.position;
            if (dx < dy)
            {
                position.x += own.center.x < other.center.x ? -dx : dx;
                body.velocity.x = own.center.x < other.center.x ? Math.Min(body.velocity.x, 0) : Math.Max(body.velocity.x, 0);
            }
            else
            {
                position.y += own.center.y < other.center.y ? -dy : dy;
                body.velocity.y = own.center.y < other.center.y ? Math.Min(body.velocity.y, 0) : Math.Max(body.velocity.y, 0);
            }
            body.transform.position = position;
            return true;
        }

        static void Message(string message, Collider2D a, Collider2D b, bool collision)
        {
            Engine.Send(a.gameObject, message, collision ? new Collision2D(b) : (object)b);
            Engine.Send(b.gameObject, message, collision ? new Collision2D(a) : (object)a);
        }
    }
}
