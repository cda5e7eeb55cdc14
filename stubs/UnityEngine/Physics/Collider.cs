// Stand-in for Unity's UnityEngine.Collider and BoxCollider (engine code, not available here): a box in world space, enabled, trigger flag.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        // Every collider ever created, in creation order; Physics drops destroyed ones as it goes.
        internal static readonly List<Collider> all = new List<Collider>();
        private bool m_Enabled = true;
        private bool m_IsTrigger;

        public Collider()
        {
            all.Add(this);
        }

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        // As in Unity: the Rigidbody on this object or the nearest one up the hierarchy.
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = Rigidbody.On(t.gameObject);
                    if (body != null)
                        return body;
                }
                return null;
            }
        }

        // World axis-aligned box; as in Unity an empty box at the origin while the collider is disabled or its object inactive.
        public Bounds bounds
        {
            get
            {
                if (!IsLive())
                    return new Bounds(Vector3.zero, Vector3.zero);
                Vector3 min, max;
                WorldBox(out min, out max);
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        // The box in the object's own space; a plain Collider has none (a point).
        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        internal virtual Vector3 LocalSize { get { return Vector3.zero; } }

        // In the physics world: not destroyed, enabled, on an active object.
        internal bool IsLive()
        {
            if (!m_Enabled || this == null)
                return false;
            GameObject go = gameObject;
            return go != null && !go.isAsset && go.activeInHierarchy;
        }

        // The 8 corners of center +- size/2, scaled by the lossy scale, rotated and moved by the transform; min/max of them.
        internal void WorldBox(out Vector3 min, out Vector3 max)
        {
            Transform t = transform;
            Vector3 scale = t.lossyScale;
            Quaternion q = t.rotation;
            Vector3 c = LocalCenter;
            Vector3 s = LocalSize;
            Vector3 localCenter = new Vector3(c.x * scale.x, c.y * scale.y, c.z * scale.z);
            float hx = System.Math.Abs(s.x * scale.x) * 0.5f;
            float hy = System.Math.Abs(s.y * scale.y) * 0.5f;
            float hz = System.Math.Abs(s.z * scale.z) * 0.5f;

            // Rotation matrix of the (normalised) quaternion.
            float x = q.x, y = q.y, z = q.z, w = q.w;
            float n = x * x + y * y + z * z + w * w;
            if (n < 1e-12f)
            {
                x = 0f; y = 0f; z = 0f; w = 1f; n = 1f;
            }
            float k = 2f / n;
            float m00 = 1f - k * (y * y + z * z), m01 = k * (x * y - w * z), m02 = k * (x * z + w * y);
            float m10 = k * (x * y + w * z), m11 = 1f - k * (x * x + z * z), m12 = k * (y * z - w * x);
            float m20 = k * (x * z - w * y), m21 = k * (y * z + w * x), m22 = 1f - k * (x * x + y * y);

            Vector3 p = t.position;
            Vector3 center = new Vector3(
                p.x + m00 * localCenter.x + m01 * localCenter.y + m02 * localCenter.z,
                p.y + m10 * localCenter.x + m11 * localCenter.y + m12 * localCenter.z,
                p.z + m20 * localCenter.x + m21 * localCenter.y + m22 * localCenter.z);
            // Half-size of the box around the rotated corners: |R| times the half-size.
            Vector3 half = new Vector3(
                System.Math.Abs(m00) * hx + System.Math.Abs(m01) * hy + System.Math.Abs(m02) * hz,
                System.Math.Abs(m10) * hx + System.Math.Abs(m11) * hy + System.Math.Abs(m12) * hz,
                System.Math.Abs(m20) * hx + System.Math.Abs(m21) * hy + System.Math.Abs(m22) * hz);
            min = center - half;
            max = center + half;
        }
    }

    public class BoxCollider : Collider
    {
        private Vector3 m_Center = Vector3.zero;
        private Vector3 m_Size = new Vector3(1f, 1f, 1f);

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public Vector3 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        // Old Unity's obsolete alias: half the size.
        [System.Obsolete("use BoxCollider.size instead.")]
        public Vector3 extents
        {
            get { return m_Size * 0.5f; }
            set { m_Size = value * 2f; }
        }

        internal override Vector3 LocalCenter { get { return m_Center; } }
        internal override Vector3 LocalSize { get { return m_Size; } }
    }
}
