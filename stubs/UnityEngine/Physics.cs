// Stand-in for the Unity engine (UnityEngine): plain physics. Colliders are boxes; a body that is not
// kinematic falls and stops on the first solid collider it meets; triggers report the colliders that
// start to overlap them. No spin, no bounce.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider : Behaviour
    {
        private static int count;
        [NonSerialized] internal readonly int id = ++count;

        public bool isTrigger;

        internal abstract void GetBounds(out Vector3 min, out Vector3 max);
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);

        internal override void GetBounds(out Vector3 min, out Vector3 max)
        {
            Vector3 scale = transform.localScale;
            // The box stays aligned with the world axes and uses only this object's localScale.
            // Unity turns the box with the object's rotation and applies its parents' scale as
            // well.
            Vector3 half = new Vector3(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y), Math.Abs(size.z * scale.z)) / 2;
            min = transform.position - half;
            max = transform.position + half;
        }
    }

    public sealed class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 velocity;
        public float drag;
        public float angularDrag;
        [NonSerialized] internal HashSet<Collider> contacts = new HashSet<Collider>();

        /// <summary>A force over one physics step of 0.02 s, on a mass of 1.</summary>
        public void AddForce(Vector3 force)
        {
            velocity = velocity + force * 0.02f;
        }
    }

    public sealed class Collision
    {
        /// <summary>
        /// Collision carries only the other object here, with none of Unity's contact points,
        /// relative velocity or collider.
        /// </summary>
        public GameObject gameObject;
    }

    public static class Physics
    {
        private const float gravity = -9.81f;
        private static HashSet<(Collider, Collider)> overlapping = new HashSet<(Collider, Collider)>();

        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = new RaycastHit();
            float nearest = maxDistance;
            foreach (Collider c in Colliders())
            {
                c.GetBounds(out Vector3 min, out Vector3 max);
                float distance = Enter(ray, min, max);
                if (distance >= 0 && distance <= nearest)
                {
                    nearest = distance;
                    hit.collider = c;
                    hit.point = ray.origin + ray.direction * distance;
                }
            }
            return !ReferenceEquals(hit.collider, null);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return Colliders().Where(c =>
            {
                c.GetBounds(out Vector3 min, out Vector3 max);
                Vector3 nearest = new Vector3(Math.Clamp(position.x, min.x, max.x), Math.Clamp(position.y, min.y, max.y), Math.Clamp(position.z, min.z, max.z));
                return Vector3.Distance(nearest, position) <= radius;
            }).ToArray();
        }

        internal static void Step(float dt)
        {
            if (dt <= 0)
                return;
            List<Collider> colliders = Colliders();
            foreach (Rigidbody body in colliders.Select(c => c.GetComponent<Rigidbody>()).Where(b => b != null && !b.isKinematic).Distinct().ToList())
                Fall(body, colliders, dt);

            // Only what lies within reach of a trigger is checked against each trigger.
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            List<Collider> triggers = colliders.Where(c => c.isTrigger).ToList();
            if (triggers.Count == 0)
                return;
            (Vector3 min, Vector3 max)[] reach = triggers.Select(Bounds).ToArray();
            (Vector3, Vector3) all = (reach.Aggregate(reach[0].min, (m, b) => Min(m, b.min)), reach.Aggregate(reach[0].max, (m, b) => Max(m, b.max)));
            foreach (Collider other in colliders)
            {
                (Vector3, Vector3) bounds = Bounds(other);
                if (!Overlap(all, bounds))
                    continue;
                for (int i = 0; i < triggers.Count; i++)
                    if (!ReferenceEquals(other.gameObject, triggers[i].gameObject) && Overlap(reach[i], bounds))
                        now.Add(triggers[i].id < other.id ? (triggers[i], other) : (other, triggers[i]));
            }
            foreach ((Collider a, Collider b) in now)
            {
                if (overlapping.Contains((a, b)))
                    continue;
                // Any overlapping pair gets OnTriggerEnter here. Unity sends trigger messages only
                // when one side has a Rigidbody, and it also sends OnTriggerStay and
                // OnTriggerExit, which this stub never does.
                Engine.SendToAll(a.gameObject, "OnTriggerEnter", b);
                Engine.SendToAll(b.gameObject, "OnTriggerEnter", a);
            }
            overlapping = now;
        }

        /// <summary>Moves the body under gravity; where the move would bring it into a solid collider
        /// it did not touch before, it stays where it was and stops.</summary>
        private static void Fall(Rigidbody body, List<Collider> colliders, float dt)
        {
            body.velocity = (body.velocity + new Vector3(0, gravity * dt, 0)) * Math.Max(0, 1 - body.drag * dt);
            Collider own = body.GetComponent<Collider>();
            Vector3 from = body.transform.position;
            List<Collider> before = Solids(own, colliders);
            body.transform.position = from + body.velocity * dt;
            List<Collider> met = Solids(own, colliders).Except(before).ToList();
            if (met.Count > 0)
            {
                body.transform.position = from;
                body.velocity = Vector3.zero;
            }
            foreach (Collider c in met)
                if (!body.contacts.Contains(c))
                    Engine.SendToAll(body.gameObject, "OnCollisionEnter", new Collision { gameObject = c.gameObject });
            body.contacts = new HashSet<Collider>(met);
        }

        private static List<Collider> Solids(Collider own, List<Collider> colliders)
        {
            if (own == null || !own.enabled || own.isTrigger)
                return new List<Collider>();
            own.GetBounds(out Vector3 min, out Vector3 max);
            return colliders.Where(c => !c.isTrigger && !ReferenceEquals(c.gameObject, own.gameObject) && Overlap((min, max), Bounds(c))).ToList();
        }

        private static (Vector3, Vector3) Bounds(Collider c)
        {
            c.GetBounds(out Vector3 min, out Vector3 max);
            return (min, max);
        }

        private static Vector3 Min(Vector3 a, Vector3 b) { return new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z)); }

        private static Vector3 Max(Vector3 a, Vector3 b) { return new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z)); }

        private static bool Overlap((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b)
        {
            return a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y && a.min.z < b.max.z && b.min.z < a.max.z;
        }

        /// <summary>How far along the ray it enters the box, or -1 when it misses or starts inside.</summary>
        private static float Enter(Ray ray, Vector3 min, Vector3 max)
        {
            float near = float.MinValue;
            float far = float.MaxValue;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z };
            float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { min.x, min.y, min.z };
            float[] hi = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (d[i] == 0)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                        return -1;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i];
                float t2 = (hi[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near >= 0 && near <= far ? near : -1;
        }

        private static List<Collider> Colliders()
        {
            List<Collider> colliders = new List<Collider>();
            foreach (GameObject go in Engine.objects)
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is Collider collider && collider.enabled)
                            colliders.Add(collider);
            return colliders;
        }
    }
}
