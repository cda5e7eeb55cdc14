// Stand-in for Unity's UnityEngine.Rigidbody (engine code, not available here): holds a velocity and moves its object by it each fixed step.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        // Every rigidbody ever created; Physics drops destroyed ones as it goes.
        internal static readonly List<Rigidbody> all = new List<Rigidbody>();

        private Vector3 m_Velocity = Vector3.zero;
        private bool m_IsKinematic;
        private float m_Mass = 1f;

        public Rigidbody()
        {
            all.Add(this);
        }

        public Vector3 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        // A kinematic body is moved only by its transform, never by its velocity.
        public bool isKinematic
        {
            get { return m_IsKinematic; }
            set { m_IsKinematic = value; }
        }

        public float mass
        {
            get { return m_Mass; }
            set { m_Mass = value; }
        }

        // The live rigidbody on this very object, or null.
        internal static Rigidbody On(GameObject go)
        {
            for (int i = 0; i < all.Count; i++)
            {
                Rigidbody body = all[i];
                if ((object)body != null && body != null && body.gameObject == go)
                    return body;
            }
            return null;
        }

        // Moves the object by velocity * dt (no gravity, no forces: the game sets none).
        internal void Move(float dt)
        {
            if (m_IsKinematic || !gameObject.activeInHierarchy)
                return;
            if (m_Velocity.x == 0f && m_Velocity.y == 0f && m_Velocity.z == 0f)
                return;
            transform.position = transform.position + m_Velocity * dt;
        }
    }
}
