// Stand-in for Unity's Physics: plain integration, support from static colliders, AABB overlap messages and queries.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        private const float Touch = 1e-3f;
        private const float LandTolerance = 0.05f;

        private struct Pair
        {
            public Collider a;
            public Collider b;
            public bool trigger;
        }

        // One live collider for a step: its body (null = static), whether that body moves, its world box.
        private struct Entry
        {
            public Collider collider;
            public Rigidbody body;
            public bool dynamic;
            public bool trigger;
            public Vector3 min;
            public Vector3 max;
        }

        private static Dictionary<long, Pair> _pairs = new Dictionary<long, Pair>();

        /// <summary>
        /// This value is fixed, whereas Unity's Physics.gravity starts at this value and can be
        /// changed.
        /// </summary>
        private static readonly Vector3 Gravity = new Vector3(0f, -9.81f, 0f);

        // Host-facing: one fixed step. Called by the engine's frame loop after every FixedUpdate pass.
        public static void Simulate(float step)
        {
            Rigidbody[] bodies = Object.FindObjectsOfType<Rigidbody>();
            Vector3[] moved = new Vector3[bodies.Length];
            for (int k = 0; k < bodies.Length; k++)
            {
                if (bodies[k].isKinematic)
                {
                    bodies[k].clearForces();
                }
                else
                {
                    moved[k] = bodies[k].integrate(step, Gravity);
                }
            }

            Collider[] colliders = liveColliders();
            Entry[] entries = new Entry[colliders.Length];
            for (int i = 0; i < colliders.Length; i++)
            {
                Rigidbody body = colliders[i].attachedRigidbody;
                entries[i].collider = colliders[i];
                entries[i].body = body;
                entries[i].dynamic = body != null && !body.isKinematic;
                entries[i].trigger = colliders[i].isTrigger;
            }
            measure(entries);
            for (int k = 0; k < bodies.Length; k++)
            {
                if (!bodies[k].isKinematic)
                {
                    // Unlike Unity, which resolves contacts in every direction and between moving
                    // bodies, the only response here lifts a moving body back onto a static,
                    // kinematic or body-less non-trigger collider it has sunk into from above.
                    // Sideways overlaps and overlaps between two moving bodies pass straight
                    // through.
                    holdUp(bodies[k], moved[k].y, entries);
                }
            }
            measure(entries);

            Dictionary<long, Pair> previous = _pairs;
            Dictionary<long, Pair> current = new Dictionary<long, Pair>();
            HashSet<long> entered = new HashSet<long>();
            // Pairs come from world boxes that overlap or lie within 0.001 of each other, not from
            // the real shapes. A sphere therefore meets others wherever its box does.
            for (int i = 0; i < entries.Length; i++)
            {
                Entry a = entries[i];
                for (int j = i + 1; j < entries.Length; j++)
                {
                    Entry b = entries[j];
                    if (!touching(a, b) || (a.body is object && ReferenceEquals(a.body, b.body)))
                    {
                        continue;
                    }
                    bool trigger = a.trigger || b.trigger;
                    bool reacts = trigger ? a.body is object || b.body is object : a.dynamic || b.dynamic;
                    if (!reacts)
                    {
                        continue;
                    }
                    long key = pairKey(a.collider, b.collider);
                    current[key] = new Pair { a = a.collider, b = b.collider, trigger = trigger };
                    if (!previous.ContainsKey(key))
                    {
                        entered.Add(key);
                    }
                }
            }
            _pairs = current;

            foreach (KeyValuePair<long, Pair> pair in current)
            {
                dispatch(pair.Value, entered.Contains(pair.Key) ? "Enter" : "Stay");
            }
            foreach (KeyValuePair<long, Pair> pair in previous)
            {
                if (!current.ContainsKey(pair.Key))
                {
                    dispatch(pair.Value, "Exit");
                }
            }
        }

        private static void measure(Entry[] entries)
        {
            for (int i = 0; i < entries.Length; i++)
            {
                Bounds b = entries[i].collider.bounds;
                entries[i].min = b.min;
                entries[i].max = b.max;
            }
        }

        // A body whose collider bottom sinks through a static collider's top is put back on top of it.
        private static void holdUp(Rigidbody body, float droppedY, Entry[] entries)
        {
            float lift = 0f;
            for (int i = 0; i < entries.Length; i++)
            {
                Entry b = entries[i];
                if (!ReferenceEquals(b.body, body) || b.trigger)
                {
                    continue;
                }
                for (int j = 0; j < entries.Length; j++)
                {
                    Entry s = entries[j];
                    if (s.trigger || s.dynamic)
                    {
                        continue;
                    }
                    bool over = b.min.x < s.max.x && b.max.x > s.min.x && b.min.z < s.max.z && b.max.z > s.min.z;
                    if (over && b.min.y < s.max.y && b.min.y - droppedY >= s.max.y - LandTolerance)
                    {
                        lift = Math.Max(lift, s.max.y - b.min.y);
                    }
                }
            }
            if (lift > 0f)
            {
                body.transform.position += new Vector3(0f, lift, 0f);
                Vector3 v = body.velocity;
                if (v.y < 0f)
                {
                    body.velocity = new Vector3(v.x, 0f, v.z);
                }
            }
        }

        private static void dispatch(Pair pair, string phase)
        {
            if (!isLive(pair.a) || !isLive(pair.b))
            {
                return;
            }
            string name = (pair.trigger ? "OnTrigger" : "OnCollision") + phase;
            send(pair.a, pair.b, name, pair.trigger);
            if (isLive(pair.a) && isLive(pair.b))
            {
                send(pair.b, pair.a, name, pair.trigger);
            }
        }

        // To the receiver's GameObject and, if different, its rigidbody's GameObject.
        private static void send(Collider receiver, Collider other, string name, bool trigger)
        {
            object arg = other;
            if (!trigger)
            {
                Bounds rb = receiver.bounds;
                Bounds ob = other.bounds;
                // The contact point is the centre of the overlap of the two boxes, not a point on
                // the shapes as in Unity.
                Vector3 point = (Vector3.Max(rb.min, ob.min) + Vector3.Min(rb.max, ob.max)) * 0.5f;
                ContactPoint contact = new ContactPoint(point);
                arg = new Collision(other, velocityOf(other) - velocityOf(receiver), contact);
            }
            GameObject go = receiver.gameObject;
            go.SendMessage(name, arg, SendMessageOptions.DontRequireReceiver);
            Rigidbody body = receiver.attachedRigidbody;
            if (body != null && body.gameObject != go)
            {
                body.gameObject.SendMessage(name, arg, SendMessageOptions.DontRequireReceiver);
            }
        }

        private static Vector3 velocityOf(Collider c)
        {
            Rigidbody body = c.attachedRigidbody;
            return body == null ? Vector3.zero : body.velocity;
        }

        private static bool isLive(Collider c)
        {
            return c != null && c.enabled && c.gameObject.activeInHierarchy;
        }

        private static bool touching(Entry a, Entry b)
        {
            return a.min.x <= b.max.x + Touch && a.max.x >= b.min.x - Touch
                && a.min.y <= b.max.y + Touch && a.max.y >= b.min.y - Touch
                && a.min.z <= b.max.z + Touch && a.max.z >= b.min.z - Touch;
        }

        private static long pairKey(Collider a, Collider b)
        {
            long x = a.GetInstanceID();
            long y = b.GetInstanceID();
            return x < y ? (x << 32) | (uint)y : (y << 32) | (uint)x;
        }

        private static Collider[] liveColliders()
        {
            List<Collider> list = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (c.enabled)
                {
                    list.Add(c);
                }
            }
            return list.ToArray();
        }

        private static bool inMask(Collider c, int layerMask)
        {
            return ((1 << c.gameObject.layer) & layerMask) != 0;
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            Vector3 d = direction.normalized;
            if (d == Vector3.zero)
            {
                return hits.ToArray();
            }
            foreach (Collider c in liveColliders())
            {
                if (!inMask(c, layerMask))
                {
                    continue;
                }
                // Only the world box is tested, so a sphere or rotated box is hit wherever its box
                // is. The hits are also sorted by distance here, while Unity's RaycastAll promises
                // no order.
                Bounds b = c.bounds;
                float enter;
                if (slab(b, origin, d, out enter) && enter <= maxDistance)
                {
                    hits.Add(new RaycastHit(c, enter));
                }
            }
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits.ToArray();
        }

        // Entry distance of a ray into a box; a ray starting inside the box does not hit it.
        private static bool slab(Bounds b, Vector3 origin, Vector3 d, out float enter)
        {
            enter = float.NegativeInfinity;
            float exit = float.PositiveInfinity;
            Vector3 min = b.min;
            Vector3 max = b.max;
            for (int k = 0; k < 3; k++)
            {
                if (Math.Abs(d[k]) < 1e-9f)
                {
                    if (origin[k] < min[k] || origin[k] > max[k])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (min[k] - origin[k]) / d[k];
                float t2 = (max[k] - origin[k]) / d[k];
                if (t1 > t2)
                {
                    float swap = t1;
                    t1 = t2;
                    t2 = swap;
                }
                if (t1 > enter)
                {
                    enter = t1;
                }
                exit = Math.Min(exit, t2);
                if (enter > exit)
                {
                    return false;
                }
            }
            return enter >= 0f;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            List<Collider> list = new List<Collider>();
            foreach (Collider c in liveColliders())
            {
                // This uses the distance to the collider's world box rather than to its shape, so
                // it can include colliders Unity's OverlapSphere would miss.
                if (inMask(c, layerMask) && c.bounds.SqrDistance(position) <= radius * radius)
                {
                    list.Add(c);
                }
            }
            return list.ToArray();
        }
    }
}
