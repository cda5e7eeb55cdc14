// Stand-in for Unity's UnityEngine.Physics, RaycastHit and Collision (engine code, not available here): rays against world boxes, overlap events.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        private Collider m_Collider;
        private Vector3 m_Point;
        private Vector3 m_Normal;
        private float m_Distance;

        internal RaycastHit(Collider collider, Vector3 point, Vector3 normal, float distance)
        {
            m_Collider = collider;
            m_Point = point;
            m_Normal = normal;
            m_Distance = distance;
        }

        public Collider collider { get { return m_Collider; } }
        public Vector3 point { get { return m_Point; } set { m_Point = value; } }
        public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
        public float distance { get { return m_Distance; } set { m_Distance = value; } }
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
        public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
    }

    // What OnCollisionEnter receives: the other side of the contact.
    public class Collision
    {
        /// <summary>
        /// Only the other collider and rigidbody are kept, with no contact points, impulse or
        /// relative velocity as Unity's Collision has.
        /// </summary>
        private readonly Collider m_Collider;
        private readonly Rigidbody m_Rigidbody;

        internal Collision(Collider other, Rigidbody otherBody)
        {
            m_Collider = other;
            m_Rigidbody = otherBody;
        }

        public Collider collider { get { return m_Collider; } }
        public Rigidbody rigidbody { get { return m_Rigidbody; } }
        // As in Unity: the other rigidbody's object if it has one, else the other collider's object.
        public GameObject gameObject { get { return m_Rigidbody != null ? m_Rigidbody.gameObject : m_Collider.gameObject; } }
        public Transform transform { get { return gameObject.transform; } }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        // The nearest box hit along the ray within maxDistance, on the layers of layerMask. Triggers are hit too (Unity's default).
        // A box that holds the ray's origin is not hit.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, direction.normalized, out hitInfo, maxDistance, layerMask);
        }

        private static bool Cast(Vector3 o, Vector3 d, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            if (d.x == 0f && d.y == 0f && d.z == 0f)
                return false;
            Collider best = null;
            float bestT = float.PositiveInfinity;
            int bestAxis = 0;
            List<Collider> all = Collider.all;
            for (int i = 0; i < all.Count; i++)
            {
                Collider c = all[i];
                if (!InMask(c, layerMask) || !c.IsLive())
                    continue;
                Vector3 min, max;
                c.WorldBox(out min, out max);
                float t;
                int axis;
                if (HitBox(o, d, min, max, out t, out axis) && t <= maxDistance && t < bestT)
                {
                    best = c;
                    bestT = t;
                    bestAxis = axis;
                }
            }
            if (best == null)
                return false;
            Vector3 normal = Vector3.zero;
            if (bestAxis == 0) normal.x = d.x > 0f ? -1f : 1f;
            else if (bestAxis == 1) normal.y = d.y > 0f ? -1f : 1f;
            else normal.z = d.z > 0f ? -1f : 1f;
            hitInfo = new RaycastHit(best, o + d * bestT, normal, bestT);
            return true;
        }

        private static bool InMask(Collider c, int layerMask)
        {
            if ((object)c == null || c == null)
                return false;
            GameObject go = c.gameObject;
            if (go == null)
                return false;
            int layer = go.layer;
            return layer >= 0 && layer < 32 && (layerMask & (1 << layer)) != 0;
        }

        // Slab test. Entry distance t >= 0 and the axis of the face entered; false when the origin is inside the box.
        private static bool HitBox(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float t, out int axis)
        {
            t = 0f;
            axis = 0;
            if (o.x >= min.x && o.x <= max.x && o.y >= min.y && o.y <= max.y && o.z >= min.z && o.z <= max.z)
                return false;
            float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
            if (!Slab(o.x, d.x, min.x, max.x, 0, ref tNear, ref tFar, ref axis)) return false;
            if (!Slab(o.y, d.y, min.y, max.y, 1, ref tNear, ref tFar, ref axis)) return false;
            if (!Slab(o.z, d.z, min.z, max.z, 2, ref tNear, ref tFar, ref axis)) return false;
            if (tNear > tFar || tNear < 0f)
                return false;
            t = tNear;
            return true;
        }

        private static bool Slab(float o, float d, float min, float max, int thisAxis, ref float tNear, ref float tFar, ref int axis)
        {
            if (d == 0f)
                return o >= min && o <= max;
            float t1 = (min - o) / d;
            float t2 = (max - o) / d;
            if (t1 > t2)
            {
                float tmp = t1; t1 = t2; t2 = tmp;
            }
            if (t1 > tNear)
            {
                tNear = t1;
                axis = thisAxis;
            }
            if (t2 < tFar)
                tFar = t2;
            return tNear <= tFar;
        }

        // ---- Overlap events (called by the core frame loop after each FixedUpdate pass) ----

        private struct Entry
        {
            public Collider collider;
            public GameObject body;      // the object the collider moves with: its rigidbody's object, else its own
            public Rigidbody rigidbody;
            public Vector3 min, max;
        }

        // An unordered pair of colliders; equal whichever way round.
        private struct Pair : IEquatable<Pair>
        {
            public readonly Collider a, b;

            public Pair(Collider a, Collider b)
            {
                this.a = a;
                this.b = b;
            }

            public bool Equals(Pair other)
            {
                return (ReferenceEquals(a, other.a) && ReferenceEquals(b, other.b))
                    || (ReferenceEquals(a, other.b) && ReferenceEquals(b, other.a));
            }

            public override bool Equals(object obj)
            {
                return obj is Pair && Equals((Pair)obj);
            }

            public override int GetHashCode()
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(a)
                    ^ System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(b);
            }
        }

        private class Contact
        {
            public bool trigger;       // a trigger pair (either side a trigger) or a solid one
            public Entry ea, eb;
        }

        private static Dictionary<Pair, Contact> lastContacts = new Dictionary<Pair, Contact>();
        private static readonly List<Entry> entries = new List<Entry>();

        // Forget all contacts (a fresh world).
        internal static void Reset()
        {
            lastContacts = new Dictionary<Pair, Contact>();
            Collider.all.RemoveAll(c => (object)c == null || c == null);
            Rigidbody.all.RemoveAll(r => (object)r == null || r == null);
        }

        // Moves rigidbodies by their velocity, then compares box overlaps with the previous step:
        // start -> OnCollisionEnter(Collision) on both sides when both are solid, OnTriggerEnter(Collider) when either is a trigger;
        // still -> OnTriggerStay; end -> OnTriggerExit. A pair whose kind changes (isTrigger switched) ends as the old kind and starts
        // as the new. Colliders that are disabled, inactive or destroyed leave their pairs silently.
        // Colliders of one body (same object, same rigidbody, or one object under the other) never pair.
        internal static void StepFixed()
        {
            Rigidbody.all.RemoveAll(r => (object)r == null || r == null);
            float dt = Time.deltaTime;
            for (int i = 0; i < Rigidbody.all.Count; i++)
                Rigidbody.all[i].Move(dt);

            Collider.all.RemoveAll(c => (object)c == null || c == null);
            entries.Clear();
            for (int i = 0; i < Collider.all.Count; i++)
            {
                Collider c = Collider.all[i];
                if (!c.IsLive())
                    continue;
                Entry e = new Entry();
                e.collider = c;
                e.rigidbody = Rigidbody.all.Count > 0 ? c.attachedRigidbody : null;
                e.body = e.rigidbody != null ? e.rigidbody.gameObject : c.gameObject;
                c.WorldBox(out e.min, out e.max);
                entries.Add(e);
            }
            // Broad phase: sweep along x.
            entries.Sort((p, q) => p.min.x.CompareTo(q.min.x));

            Dictionary<Pair, Contact> now = new Dictionary<Pair, Contact>();
            for (int i = 0; i < entries.Count; i++)
            {
                Entry a = entries[i];
                for (int j = i + 1; j < entries.Count; j++)
                {
                    Entry b = entries[j];
                    if (b.min.x > a.max.x)
                        break;
                    if (b.min.y > a.max.y || a.min.y > b.max.y || b.min.z > a.max.z || a.min.z > b.max.z)
                        continue;
                    if (SameBody(a, b))
                        continue;
                    // Any two overlapping colliders pair here, whatever their layers and even with
                    // no rigidbody on either side. Unity applies the layer collision matrix and
                    // sends contact messages only when at least one side has a rigidbody.
                    Contact contact = new Contact();
                    contact.trigger = a.collider.isTrigger || b.collider.isTrigger;
                    contact.ea = a;
                    contact.eb = b;
                    now[new Pair(a.collider, b.collider)] = contact;
                }
            }

            Dictionary<Pair, Contact> before = lastContacts;
            lastContacts = now;

            // Ended pairs (both colliders still in the world) and pairs that changed kind.
            foreach (KeyValuePair<Pair, Contact> kv in before)
            {
                Contact old = kv.Value;
                Contact cur;
                bool still = now.TryGetValue(kv.Key, out cur);
                if (still && cur.trigger == old.trigger)
                    continue;
                if (!old.ea.collider.IsLive() || !old.eb.collider.IsLive())
                    continue;
                if (old.trigger)
                    RaiseBoth(old.ea, old.eb, "OnTriggerExit", false);
            }

            foreach (KeyValuePair<Pair, Contact> kv in now)
            {
                Contact cur = kv.Value;
                Contact old;
                bool wasTouching = before.TryGetValue(kv.Key, out old) && old.trigger == cur.trigger;
                if (cur.trigger)
                    RaiseBoth(cur.ea, cur.eb, wasTouching ? "OnTriggerStay" : "OnTriggerEnter", false);
                else if (!wasTouching)
                    RaiseBoth(cur.ea, cur.eb, "OnCollisionEnter", true);
            }
        }

        private static bool SameBody(Entry a, Entry b)
        {
            if (a.body == b.body)
                return true;
            Transform ta = a.collider.transform, tb = b.collider.transform;
            return IsUnder(ta, tb) || IsUnder(tb, ta);
        }

        private static bool IsUnder(Transform t, Transform ancestor)
        {
            for (Transform p = t.parent; p != null; p = p.parent)
            {
                if (p == ancestor)
                    return true;
            }
            return false;
        }

        private static void RaiseBoth(Entry a, Entry b, string message, bool collision)
        {
            Raise(a, b, message, collision);
            Raise(b, a, message, collision);
        }

        // Sends the message to the collider's object and, if different, to its rigidbody's object; the argument names the other side.
        private static void Raise(Entry self, Entry other, string message, bool collision)
        {
            if (self.collider == null || other.collider == null)
                return;
            object arg = collision ? (object)new Collision(other.collider, other.rigidbody) : other.collider;
            GameObject target = self.collider.gameObject;
            target.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            if (self.body != null && self.body != target && self.body)
                self.body.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }
    }
}
