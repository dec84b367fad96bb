// Stand-in for UnityEngine's physics, navigation and particles: plain axis-aligned bounds, rays,
// rigidbodies pushed out of what they overlap, trigger messages; not Unity's PhysX or NavMesh.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public Vector3 normal;
        public float distance;
    }

    public class Collider : Component
    {
        public bool isTrigger;
        /// <summary>
        /// This stub gives a zero-size box at the transform position, whereas Unity's
        /// Collider.bounds covers the collider's shape in world space.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        public Vector3 ClosestPointOnBounds(Vector3 p) => bounds.ClosestPoint(p);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        /// <summary>
        /// The size is used as given, unscaled and unrotated by the transform, unlike Unity, whose
        /// bounds follow the transform.
        /// </summary>
        public override Bounds bounds => new Bounds(transform.TransformPoint(center), size);
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float height = 2;
        public float radius = 0.5f;
        /// <summary>
        /// The capsule always stands along y and ignores scale here, while Unity's capsule follows
        /// its direction axis and the transform.
        /// </summary>
        public override Bounds bounds => new Bounds(transform.TransformPoint(center), new Vector3(2 * radius, Mathf.Max(height, 2 * radius), 2 * radius));
    }

    public class Rigidbody : Component
    {
        /// <summary>
        /// Only velocity is simulated, with no gravity, unlike Unity's Rigidbody, which falls under
        /// gravity by default.
        /// </summary>
        public Vector3 velocity;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        private static readonly Vector3[] axes = { Vector3.right, Vector3.up, Vector3.forward };

        private static IEnumerable<Collider> OnLayers(int mask) => Engine.Live<Collider>().Where(c => (mask & (1 << c.gameObject.layer)) != 0);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            direction = direction.normalized;
            if (direction == Vector3.zero) return false;
            bool found = false;
            foreach (Collider c in OnLayers(layerMask))
            {
                Bounds b = c.bounds;
                if (b.Contains(origin) || !b.IntersectRay(origin, direction, out float d) || d > maxDistance || (found && d >= hitInfo.distance)) continue;
                Vector3 p = origin + direction * d;
                hitInfo = new RaycastHit { collider = c, point = p, distance = d, normal = FaceNormal(b, p) };
                found = true;
            }
            return found;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) => Raycast(origin, direction, out _, maxDistance, layerMask);

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
        {
            float length = (end - start).magnitude;
            return Raycast(start, end - start, out hitInfo, length, layerMask) && hitInfo.distance < length - 1e-4f;
        }

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask) => Linecast(start, end, out _, layerMask);

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
            OnLayers(layerMask).Where(c => c.bounds.SqrDistance(position) <= radius * radius).ToArray();

        private static Vector3 FaceNormal(Bounds b, Vector3 p)
        {
            Vector3 normal = Vector3.up;
            float nearest = float.MaxValue;
            foreach (Vector3 axis in axes)
            {
                float toMin = Vector3.Dot(p - b.min, axis), toMax = Vector3.Dot(b.max - p, axis);
                if (toMin < nearest) { nearest = toMin; normal = -axis; }
                if (toMax < nearest) { nearest = toMax; normal = axis; }
            }
            return normal;
        }

        /// <summary>Moves rigidbodies by their velocity, resolves overlaps, sends trigger and particle messages.</summary>
        internal static void Step()
        {
            List<Collider> colliders = Engine.Live<Collider>();
            var now = new HashSet<(Collider, Collider)>();
            foreach (Rigidbody rb in Engine.Live<Rigidbody>())
            {
                rb.transform.position += rb.velocity * Time.deltaTime;
                foreach (Collider own in rb.GetComponents<Collider>())
                {
                    foreach (Collider other in colliders.Where(o => o.gameObject != rb.gameObject && o.bounds.Intersects(own.bounds)))
                    {
                        if (other.isTrigger || own.isTrigger)
                        {
                            Collider trigger = other.isTrigger ? other : own, body = other.isTrigger ? own : other;
                            // Only OnTriggerEnter is sent here; Unity also sends OnTriggerStay and
                            // OnTriggerExit.
                            if (now.Add((body, trigger)) && !touching.Contains((body, trigger)))
                            {
                                Engine.SendToObject(body.gameObject, "OnTriggerEnter", trigger);
                                Engine.SendToObject(trigger.gameObject, "OnTriggerEnter", body);
                            }
                            continue;
                        }
                        PushOut(rb, own.bounds, other.bounds);
                    }
                }
            }
            touching = now;
            foreach (ParticleSystem ps in Engine.Live<ParticleSystem>()) ps.Collide();
        }

        private static void PushOut(Rigidbody rb, Bounds a, Bounds b)
        {
            Vector3 push = Vector3.zero;
            float least = float.MaxValue;
            foreach (Vector3 axis in axes)
            {
                float up = Vector3.Dot(b.max - a.min, axis), down = Vector3.Dot(a.max - b.min, axis);
                if (up < least) { least = up; push = axis * up; }
                if (down < least) { least = down; push = -axis * down; }
            }
            rb.transform.position += push;
            Vector3 n = push.normalized;
            float into = Vector3.Dot(rb.velocity, n);
            if (into < 0) rb.velocity -= n * into;
        }
    }

    public struct ParticleCollisionEvent
    {
        public Vector3 intersection;
        internal GameObject other;
    }

    /// <summary>While playing, its particles fly along its forward and collide where that ray meets a collider.</summary>
    public class ParticleSystem : Component
    {
        internal readonly List<ParticleCollisionEvent> collisions = new List<ParticleCollisionEvent>();
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;

        internal void Collide()
        {
            collisions.Clear();
            // Each step casts one ray along forward and yields at most one collision, unlike
            // Unity, which simulates each particle.
            if (!isPlaying || !Physics.Raycast(transform.position, transform.forward, out RaycastHit hit)) return;
            collisions.Add(new ParticleCollisionEvent { intersection = hit.point, other = hit.collider.gameObject });
            Engine.SendToObject(gameObject, "OnParticleCollision", hit.collider.gameObject);
        }
    }

    public static class ParticlePhysicsExtensions
    {
        public static int GetCollisionEvents(this ParticleSystem ps, GameObject go, List<ParticleCollisionEvent> collisionEvents)
        {
            collisionEvents.Clear();
            collisionEvents.AddRange(ps.collisions.Where(e => e.other == go));
            return collisionEvents.Count;
        }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        private Vector3 target;
        private bool hasTarget;
        public float speed = 3.5f;
        public Vector3 destination { get => target; set { target = value; hasTarget = true; } }

        internal void Move()
        {
            // The agent moves straight at its destination, unlike Unity, which follows a NavMesh
            // path.
            if (hasTarget) transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
        }
    }
}
