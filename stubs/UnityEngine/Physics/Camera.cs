// Stand-in for Unity's UnityEngine.Camera and FlareLayer (engine code, not available here): maps world and screen by a plain orthographic rule.
using System.Collections.Generic;

namespace UnityEngine
{
    // Plain rule, whatever the camera's rotation or projection: the camera looks along +z from its position; screen (0,0) is the
    // bottom-left corner; the view is 2 * orthographicSize world units high and that times Screen.width / Screen.height wide,
    // centred on the camera's x and y; a point's screen/viewport z is its distance along +z from the camera. Rays start at the
    // camera's z and go along +z. The viewport rect and the target texture are kept but do not change the mapping.
    public class Camera : Behaviour
    {
        // Every camera ever created, in creation order.
        internal static readonly List<Camera> all = new List<Camera>();

        private float m_OrthographicSize = 5f;
        private float m_NearClipPlane = 0.3f;
        private float m_FarClipPlane = 1000f;
        private Rect m_Rect = new Rect(0f, 0f, 1f, 1f);
        private RenderTexture m_TargetTexture;

        public Camera()
        {
            all.Add(this);
        }

        // The first enabled camera on an active object tagged "MainCamera", else the first enabled camera on an active object.
        public static Camera main
        {
            get
            {
                all.RemoveAll(c => (object)c == null || c == null);
                Camera first = null;
                foreach (Camera c in all)
                {
                    if (!c.IsLive())
                        continue;
                    if (c.gameObject.tag == "MainCamera")
                        return c;
                    if (first == null)
                        first = c;
                }
                return first;
            }
        }

        public float orthographicSize
        {
            get { return m_OrthographicSize; }
            set { m_OrthographicSize = value; }
        }

        public float nearClipPlane
        {
            get { return m_NearClipPlane; }
            set { m_NearClipPlane = value; }
        }

        public float farClipPlane
        {
            get { return m_FarClipPlane; }
            set { m_FarClipPlane = value; }
        }

        public Rect rect
        {
            get { return m_Rect; }
            set { m_Rect = value; }
        }

        public RenderTexture targetTexture
        {
            get { return m_TargetTexture; }
            set { m_TargetTexture = value; }
        }

        private float ViewHeight { get { return 2f * m_OrthographicSize; } }
        private float ViewWidth { get { return ViewHeight * Screen.width / Screen.height; } }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (position.x - 0.5f) * ViewWidth, p.y + (position.y - 0.5f) * ViewHeight, p.z + position.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            return new Vector3((position.x - p.x) / ViewWidth + 0.5f, (position.y - p.y) / ViewHeight + 0.5f, position.z - p.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        // From the camera's z through the screen point along +z; a host-tapped finger's point gives the forced-target ray (see Input).
        public Ray ScreenPointToRay(Vector3 position)
        {
            Ray forced;
            if (Input.ForcedRay(position, out forced))
                return forced;
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), Vector3.forward);
        }

        private bool IsLive()
        {
            return this != null && enabled && gameObject != null && gameObject.activeInHierarchy;
        }

        // The camera that shows a world point: Camera.main if the point is in its view, else the first live camera that has it in
        // view, else Camera.main.
        internal static Camera Seeing(Vector3 world)
        {
            Camera main = Camera.main;
            if (main != null && main.InView(world))
                return main;
            foreach (Camera c in all)
            {
                if (c.IsLive() && c.InView(world))
                    return c;
            }
            return main;
        }

        private bool InView(Vector3 world)
        {
            Vector3 v = WorldToViewportPoint(world);
            return v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f && v.z >= 0f && v.z <= m_FarClipPlane;
        }
    }

    public class FlareLayer : Behaviour
    {
    }
}
