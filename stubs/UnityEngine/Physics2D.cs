// Stands in for Unity's 2D physics (Box2D): Rigidbody2D, Collider2D, CircleCollider2D, BoxCollider2D,
// Collision2D, ForceMode2D and Physics2D. Plain shapes (circles, axis-aligned boxes, rotation ignored),
// stepped by the host in fixed steps of scaled time; collision and trigger messages go out after each step.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum ForceMode2D { Force = 0, Impulse = 1 }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1f;
        [System.NonSerialized] Vector2 force;   // Force-mode forces wait for the next step, as in Unity

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse) velocity = velocity + force / mass;
            else this.force = this.force + force;
        }

        internal void ApplyForce(float dt)
        {
            velocity = velocity + force * (dt / mass);
            force = Vector2.zero;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        // The Rigidbody2D on this object or the nearest parent holding one.
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    var body = t.GetComponent<Rigidbody2D>();
                    if (body != null) return body;
                }
                return null;
            }
        }

        internal Vector2 WorldCenter()
        {
            Vector3 p = transform.position, s = transform.lossyScale;
            return new Vector2(p.x + offset.x * s.x, p.y + offset.y * s.y);
        }

        internal abstract Physics2D.Shape WorldShape();
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Physics2D.Shape WorldShape()
        {
            Vector3 s = transform.lossyScale;
            float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
            return new Physics2D.Shape { circle = true, c = WorldCenter(), r = r, hx = r, hy = r };
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Physics2D.Shape WorldShape()
        {
            Vector3 s = transform.lossyScale;
            return new Physics2D.Shape { c = WorldCenter(), hx = size.x * Mathf.Abs(s.x) / 2, hy = size.y * Mathf.Abs(s.y) / 2 };
        }
    }

    // What one object receives in OnCollisionEnter2D: the other side of the contact.
    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public static class Physics2D
    {
        internal struct Shape
        {
            public bool circle;
            public Vector2 c;
            public float r, hx, hy;   // circle radius; half extents (a circle's are its radius)

            public bool Contains(Vector2 p)
            {
                float dx = p.x - c.x, dy = p.y - c.y;
                return circle ? dx * dx + dy * dy <= r * r : Mathf.Abs(dx) <= hx && Mathf.Abs(dy) <= hy;
            }
        }

        // Layer collision matrix (Project Settings > Physics 2D in Unity): pairs of layers that pass through each other.
        static readonly bool[,] ignoredLayers = new bool[32, 32];

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            ignoredLayers[layer1, layer2] = ignore;
            ignoredLayers[layer2, layer1] = ignore;
        }

        sealed class RefComparer : IEqualityComparer<(Collider2D, Collider2D)>
        {
            public bool Equals((Collider2D, Collider2D) a, (Collider2D, Collider2D) b) =>
                ReferenceEquals(a.Item1, b.Item1) && ReferenceEquals(a.Item2, b.Item2);
            public int GetHashCode((Collider2D, Collider2D) p) =>
                RuntimeHelpers.GetHashCode(p.Item1) * 31 + RuntimeHelpers.GetHashCode(p.Item2);
        }

        // Pairs touching at the end of the last step (both orders), so Enter messages go out once per contact.
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>(new RefComparer());

        // Moves every body by its velocity (in sub-steps no longer than half its smallest shape, so a fast
        // ball cannot pass a thin brick), pushes moving bodies out of solid colliders and bounces them, and
        // sends OnCollisionEnter2D / OnTriggerEnter2D to both objects when a contact starts.
        internal static void Step(float dt)
        {
            var colliders = Component.All<Collider2D>().Where(c => c.enabled).ToList();
            var bodyOf = new Dictionary<Collider2D, Rigidbody2D>(ReferenceEqualityComparer.Instance);
            foreach (var c in colliders) bodyOf[c] = c.attachedRigidbody;
            var now = new HashSet<(Collider2D, Collider2D)>(new RefComparer());
            var started = new List<(Collider2D a, Collider2D b, bool trigger)>();

            foreach (var body in Component.All<Rigidbody2D>().ToList())
            {
                body.ApplyForce(dt);
                var own = colliders.Where(c => ReferenceEquals(bodyOf[c], body)).ToList();
                float speed = body.velocity.magnitude;
                int n = 1;
                if (speed > 0 && own.Count > 0)
                {
                    float smallest = own.Min(c => { var s = c.WorldShape(); return Mathf.Min(s.hx, s.hy); });
                    n = Mathf.Clamp(Mathf.CeilToInt(speed * dt / Mathf.Max(smallest * 0.5f, 0.001f)), 1, 500);
                }
                for (int i = 0; i < n; i++)
                {
                    if (body.velocity.magnitude > 0)
                        body.transform.position = body.transform.position + (Vector3)(body.velocity * (dt / n));
                    Touch(body, own, colliders, bodyOf, now, started);
                }
            }
            touching = now;

            foreach (var (a, b, trigger) in started)
            {
                if (a == null || b == null) continue;
                if (trigger)
                {
                    a.gameObject.SendMessage("OnTriggerEnter2D", b, SendMessageOptions.DontRequireReceiver);
                    if (a != null && b != null)
                        b.gameObject.SendMessage("OnTriggerEnter2D", a, SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    a.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = b }, SendMessageOptions.DontRequireReceiver);
                    if (a != null && b != null)
                        b.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = a }, SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        static void Touch(Rigidbody2D body, List<Collider2D> own, List<Collider2D> colliders,
            Dictionary<Collider2D, Rigidbody2D> bodyOf, HashSet<(Collider2D, Collider2D)> now,
            List<(Collider2D, Collider2D, bool)> started)
        {
            foreach (var a in own)
                foreach (var b in colliders)
                {
                    if (ReferenceEquals(bodyOf[b], body)) continue;
                    if (ignoredLayers[a.gameObject.layer & 31, b.gameObject.layer & 31]) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool moving = body.velocity.magnitude > 0;
                    if (!trigger && !moving) continue;   // a resting body only meets triggers
                    if (!Overlap(a.WorldShape(), b.WorldShape(), out float nx, out float ny, out float depth)) continue;
                    if (!trigger)
                    {
                        Vector3 p = body.transform.position;
                        body.transform.position = new Vector3(p.x + nx * (depth + 0.001f), p.y + ny * (depth + 0.001f), p.z);
                        float dot = body.velocity.x * nx + body.velocity.y * ny;
                        if (dot < 0) body.velocity = new Vector2(body.velocity.x - 2 * dot * nx, body.velocity.y - 2 * dot * ny);
                    }
                    if (now.Contains((a, b))) continue;
                    now.Add((a, b));
                    now.Add((b, a));
                    if (!touching.Contains((a, b))) started.Add((a, b, trigger));
                }
        }

        // Whether two shapes overlap; (nx, ny) is the unit normal pushing a out of b, depth how far.
        static bool Overlap(Shape a, Shape b, out float nx, out float ny, out float depth)
        {
            nx = 0; ny = 1; depth = 0;
            if (a.circle && b.circle)
            {
                float dx = a.c.x - b.c.x, dy = a.c.y - b.c.y, d = Mathf.Sqrt(dx * dx + dy * dy);
                depth = a.r + b.r - d;
                if (depth <= 0) return false;
                if (d > 1e-6f) { nx = dx / d; ny = dy / d; }
                return true;
            }
            if (!a.circle && !b.circle)
            {
                float dx = a.c.x - b.c.x, dy = a.c.y - b.c.y;
                float ox = a.hx + b.hx - Mathf.Abs(dx), oy = a.hy + b.hy - Mathf.Abs(dy);
                if (ox <= 0 || oy <= 0) return false;
                if (ox < oy) { nx = dx < 0 ? -1 : 1; ny = 0; depth = ox; }
                else { nx = 0; ny = dy < 0 ? -1 : 1; depth = oy; }
                return true;
            }
            bool flip = !a.circle;   // work as circle a against box b, then turn the normal round
            Shape circle = flip ? b : a, box = flip ? a : b;
            float rx = circle.c.x - box.c.x, ry = circle.c.y - box.c.y;
            if (Mathf.Abs(rx) <= box.hx && Mathf.Abs(ry) <= box.hy)
            {
                // centre inside the box: leave by the nearest side
                float ox = box.hx - Mathf.Abs(rx), oy = box.hy - Mathf.Abs(ry);
                if (ox < oy) { nx = rx < 0 ? -1 : 1; ny = 0; depth = ox + circle.r; }
                else { nx = 0; ny = ry < 0 ? -1 : 1; depth = oy + circle.r; }
            }
            else
            {
                float qx = rx - Mathf.Clamp(rx, -box.hx, box.hx), qy = ry - Mathf.Clamp(ry, -box.hy, box.hy);
                float d = Mathf.Sqrt(qx * qx + qy * qy);
                depth = circle.r - d;
                if (depth <= 0) return false;
                nx = qx / d; ny = qy / d;
            }
            if (flip) { nx = -nx; ny = -ny; }
            return true;
        }

        // The last-created live, active, enabled collider (triggers included) whose shape holds the point.
        internal static Collider2D PointerHit(Vector2 world)
        {
            Collider2D hit = null;
            foreach (var c in Component.All<Collider2D>())
                if (c.enabled && c.WorldShape().Contains(world)) hit = c;
            return hit;
        }
    }
}
