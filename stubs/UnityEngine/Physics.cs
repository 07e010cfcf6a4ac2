// Stand-in for Unity's physics: colliders as axis-aligned boxes in world space, a Rigidbody that only falls,
// ray and sphere queries, and the collision messages of each fixed step.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>An axis-aligned box.</summary>
    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            extents = size * 0.5f;
        }

        public Vector3 size => extents * 2f;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;

        /// <summary>True when the two boxes overlap with some volume (touching faces do not count).</summary>
        internal bool Overlaps(Bounds other)
        {
            Vector3 a0 = min, a1 = max, b0 = other.min, b1 = other.max;
            return a0.x < b1.x && b0.x < a1.x && a0.y < b1.y && b0.y < a1.y && a0.z < b1.z && b0.z < a1.z;
        }

        /// <summary>Distance along the ray to where it enters the box; negative when the origin is inside.</summary>
        internal bool Enter(Ray ray, out float distance)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            Vector3 lo = min, hi = max;
            distance = 0;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i], d = ray.direction[i];
                if (Math.Abs(d) < 1e-12f)
                {
                    if (o < lo[i] || o > hi[i]) return false;
                    continue;
                }
                float t1 = (lo[i] - o) / d, t2 = (hi[i] - o) / d;
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                near = Math.Max(near, t1);
                far = Math.Min(far, t2);
            }
            if (near > far || far < 0) return false;
            distance = near;
            return true;
        }

        internal float SqrDistance(Vector3 p)
        {
            Vector3 lo = min, hi = max;
            Vector3 c = new Vector3(Mathf.Clamp(p.x, lo.x, hi.x), Mathf.Clamp(p.y, lo.y, hi.y), Mathf.Clamp(p.z, lo.z, hi.z));
            return (c - p).sqrMagnitude;
        }

        /// <summary>The world box around a local box of the transform (its 8 corners, placed by position, rotation and scale).</summary>
        internal static Bounds Around(Transform t, Vector3 center, Vector3 size)
        {
            Vector3 h = size * 0.5f;
            Vector3 lo = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
            Vector3 hi = -lo;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z);
                Vector3 p = t.TransformPoint(corner);
                lo = new Vector3(Math.Min(lo.x, p.x), Math.Min(lo.y, p.y), Math.Min(lo.z, p.z));
                hi = new Vector3(Math.Max(hi.x, p.x), Math.Max(hi.y, p.y), Math.Max(hi.z, p.z));
            }
            return new Bounds((lo + hi) * 0.5f, hi - lo);
        }
    }

    /// <summary>A half-line: origin and a unit direction.</summary>
    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    /// <summary>An infinite plane; the scripts intersect the mouse ray with the ground plane.</summary>
    public struct Plane
    {
        public Vector3 normal;
        public float distance;

        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            normal = inNormal.normalized;
            distance = -Vector3.Dot(normal, inPoint);
        }

        public bool Raycast(Ray ray, out float enter)
        {
            float along = Vector3.Dot(ray.direction, normal);
            float toPlane = -Vector3.Dot(ray.origin, normal) - distance;
            if (Math.Abs(along) < 1e-6f)
            {
                enter = 0;
                return false;
            }
            enter = toPlane / along;
            return enter > 0;
        }
    }

    /// <summary>A set of layers, as a bit mask.</summary>
    public struct LayerMask
    {
        int mask;

        public int value { get { return mask; } set { mask = value; } }

        public static implicit operator int(LayerMask m) => m.mask;
        public static implicit operator LayerMask(int bits) => new LayerMask { mask = bits };
    }

    /// <summary>What a ray query hit.</summary>
    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;

        public Transform transform => collider != null ? collider.transform : null;
    }

    /// <summary>The other side of a collision, as the collision messages receive it.</summary>
    public class Collision
    {
        internal Collision(Collider other)
        {
            collider = other;
            Rigidbody body = other.attachedRigidbody;
            gameObject = body != null ? body.gameObject : other.gameObject;
        }

        public Collider collider { get; }
        public GameObject gameObject { get; }
        public Transform transform => gameObject.transform;
    }

    /// <summary>Base of the colliders: each one is an axis-aligned box in world space.</summary>
    public abstract class Collider : Behaviour
    {
        public bool isTrigger;

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        public Bounds bounds => WorldBounds();

        internal abstract Bounds WorldBounds();
    }

    /// <summary>A box of size around center, in local space.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override Bounds WorldBounds() => Bounds.Around(transform, center, size);
    }

    /// <summary>A sphere, taken as the box around it; the radius grows with the largest scale.</summary>
    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal override Bounds WorldBounds()
        {
            Vector3 s = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * r));
        }
    }

    /// <summary>A mesh collider: whatever the mesh, a unit box around the pivot times the transform.</summary>
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        public bool convex;

        internal override Bounds WorldBounds() => Bounds.Around(transform, Vector3.zero, Vector3.one);
    }

    /// <summary>A body: a non-kinematic one moves by its velocity, and with useGravity falls.</summary>
    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
        public Vector3 velocity;
    }

    /// <summary>Ray and sphere queries, and the collision messages of each fixed step.</summary>
    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = -1;
        static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);

        /// <summary>Collider pairs that touched in the last step.</summary>
        static List<Pair> touching = new List<Pair>();

        static IEnumerable<Collider> Colliders(int layerMask) =>
            Engine.Live<Collider>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (Collider c in Colliders(layerMask).ToList())
            {
                // A ray that starts inside a collider does not hit it.
                if (!c.WorldBounds().Enter(ray, out float d) || d < 0 || d > maxDistance) continue;
                if (found && d >= hitInfo.distance) continue;
                found = true;
                hitInfo = new RaycastHit { point = ray.GetPoint(d), distance = d, collider = c };
            }
            return found;
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
        {
            Vector3 d = end - start;
            if (d.sqrMagnitude == 0)
            {
                hitInfo = new RaycastHit();
                return false;
            }
            return Raycast(new Ray(start, d), out hitInfo, d.magnitude, layerMask);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            return Colliders(layerMask).Where(c => c.WorldBounds().SqrDistance(position) <= radius * radius).ToArray();
        }

        /// <summary>
        /// Called by the core after FixedUpdate: moves the bodies, then sends OnCollisionEnter/Stay/Exit
        /// for every pair of overlapping non-trigger colliders where one side has a non-kinematic Rigidbody.
        /// </summary>
        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            foreach (Rigidbody body in Engine.Live<Rigidbody>().ToList())
            {
                if (body.isKinematic) continue;
                if (body.useGravity) body.velocity += gravity * dt;
                body.transform.position += body.velocity * dt;
            }

            List<Collider> all = Engine.Live<Collider>().Where(c => c.enabled && !c.isTrigger).ToList();
            Rigidbody[] bodies = all.Select(c => c.attachedRigidbody).ToArray();
            bool[] moving = bodies.Select(b => b != null && !b.isKinematic).ToArray();
            List<Pair> now = new List<Pair>();
            if (moving.Any(m => m))
            {
                // Sweep along x: only boxes whose x ranges overlap are compared.
                Bounds[] boxes = all.Select(c => c.WorldBounds()).ToArray();
                int[] order = Enumerable.Range(0, all.Count).OrderBy(i => boxes[i].min.x).ToArray();
                List<int> open = new List<int>();
                foreach (int j in order)
                {
                    float start = boxes[j].min.x;
                    open.RemoveAll(i => boxes[i].max.x <= start);
                    foreach (int i in open)
                    {
                        if (!moving[i] && !moving[j]) continue;
                        if (all[i].gameObject == all[j].gameObject || bodies[i] != null && bodies[i] == bodies[j]) continue;
                        if (boxes[i].Overlaps(boxes[j])) now.Add(new Pair(all[i], all[j]));
                    }
                    open.Add(j);
                }
            }

            HashSet<Pair> before = new HashSet<Pair>(touching);
            HashSet<Pair> after = new HashSet<Pair>(now);
            List<Pair> ended = touching.Where(p => !after.Contains(p)).ToList();
            touching = now;

            foreach (Pair p in ended) Tell(p, "OnCollisionExit");
            foreach (Pair p in now) Tell(p, before.Contains(p) ? "OnCollisionStay" : "OnCollisionEnter");
        }

        /// <summary>Sends the message to both sides still alive, each with a Collision describing the other.</summary>
        static void Tell(Pair p, string message)
        {
            Send(p.a, p.b, message);
            Send(p.b, p.a, message);
        }

        static void Send(Collider to, Collider other, string message)
        {
            if (to == null) return;
            Rigidbody body = to.attachedRigidbody;
            GameObject target = body != null ? body.gameObject : to.gameObject;
            if (!target.activeInHierarchy) return;
            Engine.Send(target, message, new Collision(other));
        }

        /// <summary>Two colliders, equal in either order.</summary>
        struct Pair : IEquatable<Pair>
        {
            public readonly Collider a, b;

            public Pair(Collider a, Collider b)
            {
                this.a = a;
                this.b = b;
            }

            public bool Equals(Pair o) =>
                ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b) || ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a);
            public override bool Equals(object o) => o is Pair p && Equals(p);
            public override int GetHashCode() => RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b);
        }
    }
}
