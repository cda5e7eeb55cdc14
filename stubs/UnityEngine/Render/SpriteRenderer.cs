// Stand-in for Unity's UnityEngine.SpriteRenderer (engine code, not available here): sprite and colour kept as state.
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        public SpriteRenderer()
        {
        }

        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;

        // The sprite's box scaled by the transform (rotation ignored); with no sprite, as a blank one-unit sprite.
        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                if (ReferenceEquals(sprite, null))
                {
                    return new Bounds(transform.position, Abs(scale));
                }
                Bounds local = sprite.bounds;
                Vector3 center = transform.position + new Vector3(local.center.x * scale.x, local.center.y * scale.y, local.center.z * scale.z);
                Vector3 size = Abs(new Vector3(local.size.x * scale.x, local.size.y * scale.y, local.size.z * scale.z));
                return new Bounds(center, size);
            }
        }
    }
}
