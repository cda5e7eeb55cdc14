// Stand-in for Unity's UnityEngine.UI.ScrollRect (engine code, not available here): scroll positions (0..1) and content, state only.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        private RectTransform m_Content;
        private float m_HorizontalNormalizedPosition;
        private float m_VerticalNormalizedPosition;
        private Vector2 m_Velocity;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        // 0 = left edge shown, 1 = right edge shown; the content cannot be scrolled past either edge.
        public float horizontalNormalizedPosition
        {
            get { return m_HorizontalNormalizedPosition; }
            set { m_HorizontalNormalizedPosition = Mathf.Clamp01(value); }
        }

        // 0 = bottom edge shown, 1 = top edge shown.
        public float verticalNormalizedPosition
        {
            get { return m_VerticalNormalizedPosition; }
            set { m_VerticalNormalizedPosition = Mathf.Clamp01(value); }
        }

        public Vector2 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }
    }
}
