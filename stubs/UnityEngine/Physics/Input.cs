// Stand-in for Unity's UnityEngine.Input, Touch and TouchPhase (engine code, not available here): touches, mouse, keys and tilt set by the host.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    // The host (UnityEngine.StandIn) queues input between frames; the core frame loop calls BeginFrame() first in a frame, which
    // makes the queued input this frame's, and EndFrame() last, which clears what lasts one frame (key and button downs and ups).
    //  - A tap is a finger that begins this frame and ends the next (touch phase Began, then Ended, then gone), and mouse button 0
    //    down then up at the same point. A hold stays Stationary until released.
    //  - The finger stands at the target's screen point: the centre of the target's collider box (else its position) mapped by the
    //    camera that sees it (Camera.main first).
    //  - "Forced target": the plain camera looks along +z, so other boxes may stand in front of the target on that line. While a
    //    finger is down, Camera.ScreenPointToRay at that finger's point returns a ray that starts just in front of the target's box
    //    and goes along +z, so the first box it hits is the target's (the ray still honours the raycast's layer mask).
    //  - OnMouseDown/OnMouseDrag/OnMouseUp/OnMouseUpAsButton: when button 0 goes down, a ray from Camera.main through the mouse
    //    point (all layers except Ignore Raycast) picks the object; it gets OnMouseDown, OnMouseDrag on the following frames while
    //    held, and OnMouseUp on release (then OnMouseUpAsButton if the ray still hits it).
    public static class Input
    {
        private class Finger
        {
            public int id;
            public GameObject target;
            public Vector2 position;
            public TouchPhase phase;
            public bool release;      // ends at the next frame
        }

        private static readonly List<Finger> fingers = new List<Finger>();
        private static readonly List<Finger> queuedFingers = new List<Finger>();
        private static readonly List<KeyCode> queuedKeys = new List<KeyCode>();
        private static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        private static readonly List<KeyCode> releaseNext = new List<KeyCode>();
        private static bool mouseHeld, mouseDown, mouseUp;
        private static Vector3 mousePos = Vector3.zero;
        private static GameObject mouseTarget;
        private static Vector3 accel = new Vector3(0f, 0f, -1f);
        private static bool multiTouch = true;

        /// <summary>
        /// Setting this to false does not limit the fingers in this stub, unlike Unity, where false
        /// reports at most one touch.
        /// </summary>
        public static bool multiTouchEnabled
        {
            get { return multiTouch; }
            set { multiTouch = value; }
        }

        public static int touchCount
        {
            get { return fingers.Count; }
        }

        public static Touch[] touches
        {
            get
            {
                Touch[] result = new Touch[fingers.Count];
                for (int i = 0; i < fingers.Count; i++)
                    result[i] = MakeTouch(fingers[i]);
                return result;
            }
        }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= fingers.Count)
                throw new System.ArgumentException("Index out of bounds.");
            return MakeTouch(fingers[index]);
        }

        public static Vector3 mousePosition
        {
            get { return mousePos; }
        }

        public static Vector3 acceleration
        {
            get { return accel; }
        }

        public static bool GetKey(KeyCode key)
        {
            return keysHeld.Contains(key) || (key == KeyCode.Mouse0 && mouseHeld);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key) || (key == KeyCode.Mouse0 && mouseDown);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return keysUp.Contains(key) || (key == KeyCode.Mouse0 && mouseUp);
        }

        /// <summary>
        /// Only button 0 ever reads true in this stub; Unity also reports the right (1) and middle
        /// (2) buttons.
        /// </summary>
        public static bool GetMouseButton(int button)
        {
            return button == 0 && mouseHeld;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && mouseDown;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && mouseUp;
        }

        private static Touch MakeTouch(Finger f)
        {
            Touch t = new Touch();
            t.fingerId = f.id;
            t.position = f.position;
            t.deltaPosition = Vector2.zero;
            t.deltaTime = Time.deltaTime;
            // Always 1 in this stub, unlike Unity, which counts quick repeated taps at the same
            // spot.
            t.tapCount = 1;
            t.phase = f.phase;
            return t;
        }

        // ---- Host entry points (called by UnityEngine.StandIn) ----

        internal static void HostTap(GameObject target)
        {
            Finger f = new Finger();
            f.target = target;
            f.release = true;
            queuedFingers.Add(f);
        }

        internal static void HostHold(GameObject target)
        {
            Finger f = new Finger();
            f.target = target;
            queuedFingers.Add(f);
        }

        internal static void HostRelease(GameObject target)
        {
            foreach (Finger f in queuedFingers)
            {
                if (f.target == target && !f.release)
                {
                    f.release = true;
                    return;
                }
            }
            foreach (Finger f in fingers)
            {
                if (f.target == target && !f.release && f.phase != TouchPhase.Ended)
                {
                    f.release = true;
                    return;
                }
            }
        }

        internal static void HostKey(KeyCode key)
        {
            queuedKeys.Add(key);
        }

        internal static void HostTilt(float x)
        {
            accel = new Vector3(Mathf.Clamp(x, -1f, 1f), accel.y, accel.z);
        }

        // Nothing held, nothing queued, device flat (a fresh world).
        internal static void Reset()
        {
            fingers.Clear();
            queuedFingers.Clear();
            queuedKeys.Clear();
            keysHeld.Clear();
            keysDown.Clear();
            keysUp.Clear();
            releaseNext.Clear();
            mouseHeld = mouseDown = mouseUp = false;
            mousePos = Vector3.zero;
            mouseTarget = null;
            accel = new Vector3(0f, 0f, -1f);
        }

        // ---- Frame hooks (called by the core frame loop) ----

        internal static void BeginFrame()
        {
            // Keys: last frame's taps come up, this frame's go down.
            foreach (KeyCode key in releaseNext)
            {
                keysHeld.Remove(key);
                keysUp.Add(key);
            }
            releaseNext.Clear();
            foreach (KeyCode key in queuedKeys)
            {
                keysDown.Add(key);
                keysHeld.Add(key);
                releaseNext.Add(key);
            }
            queuedKeys.Clear();

            // Fingers: ended ones go, released ones end, the others rest; queued ones begin.
            fingers.RemoveAll(f => f.phase == TouchPhase.Ended || f.phase == TouchPhase.Canceled);
            foreach (Finger f in fingers)
                f.phase = f.release ? TouchPhase.Ended : TouchPhase.Stationary;
            foreach (Finger f in queuedFingers)
            {
                f.id = FreeFingerId();
                f.phase = TouchPhase.Began;
                f.position = ScreenPointOf(f.target);
                fingers.Add(f);
            }
            queuedFingers.Clear();

            // Mouse button 0 follows the fingers.
            bool held = false;
            foreach (Finger f in fingers)
            {
                if (f.phase != TouchPhase.Ended && f.phase != TouchPhase.Canceled)
                    held = true;
            }
            mouseDown = held && !mouseHeld;
            mouseUp = !held && mouseHeld;
            mouseHeld = held;
            if (fingers.Count > 0)
                mousePos = fingers[0].position;

            SendMouseEvents();
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            keysUp.Clear();
            mouseDown = false;
            mouseUp = false;
        }

        private static void SendMouseEvents()
        {
            if (mouseDown)
            {
                mouseTarget = MouseHit();
                if (mouseTarget != null)
                    mouseTarget.SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
            }
            else if (mouseHeld && mouseTarget != null)
            {
                mouseTarget.SendMessage("OnMouseDrag", null, SendMessageOptions.DontRequireReceiver);
            }
            if (mouseUp)
            {
                GameObject target = mouseTarget;
                mouseTarget = null;
                if (target != null)
                {
                    target.SendMessage("OnMouseUp", null, SendMessageOptions.DontRequireReceiver);
                    if (target != null && MouseHit() == target)
                        target.SendMessage("OnMouseUpAsButton", null, SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        private static GameObject MouseHit()
        {
            Ray ray;
            Camera cam = Camera.main;
            if (cam != null)
                ray = cam.ScreenPointToRay(mousePos);
            else if (!ForcedRay(mousePos, out ray))
                return null;
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, float.PositiveInfinity, Physics.DefaultRaycastLayers))
                return hit.collider.gameObject;
            return null;
        }

        private static int FreeFingerId()
        {
            int id = 0;
            while (fingers.Exists(f => f.id == id))
                id++;
            return id;
        }

        // Screen point of the centre of the target's collider box (else of its position), through the camera that sees it.
        private static Vector2 ScreenPointOf(GameObject target)
        {
            if (target == null)
                return Vector2.zero;
            Collider c = TargetCollider(target);
            Vector3 world = c != null ? c.bounds.center : target.transform.position;
            Camera cam = Camera.Seeing(world);
            if (cam == null)
                return new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
            Vector3 p = cam.WorldToScreenPoint(world);
            return new Vector2(p.x, p.y);
        }

        // The target's own live collider, else the first live one under it.
        private static Collider TargetCollider(GameObject target)
        {
            Collider under = null;
            Transform root = target.transform;
            foreach (Collider c in Collider.all)
            {
                if (!c.IsLive())
                    continue;
                if (c.gameObject == target)
                    return c;
                if (under == null)
                {
                    for (Transform p = c.transform.parent; p != null; p = p.parent)
                    {
                        if (p == root)
                        {
                            under = c;
                            break;
                        }
                    }
                }
            }
            return under;
        }

        // The forced-target ray for a finger down at this screen point: from just in front of the target's box, along +z.
        internal static bool ForcedRay(Vector3 screenPos, out Ray ray)
        {
            ray = new Ray();
            foreach (Finger f in fingers)
            {
                if (f.target == null)
                    continue;
                if (System.Math.Abs(f.position.x - screenPos.x) > 0.5f || System.Math.Abs(f.position.y - screenPos.y) > 0.5f)
                    continue;
                Collider c = TargetCollider(f.target);
                if (c == null)
                    continue;
                Bounds b = c.bounds;
                ray = new Ray(new Vector3(b.center.x, b.center.y, b.min.z - 0.01f), Vector3.forward);
                return true;
            }
            return false;
        }
    }
}
