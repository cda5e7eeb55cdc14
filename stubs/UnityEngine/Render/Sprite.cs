// Stand-in for Unity's UnityEngine.Sprite (engine code, not available here): a rectangle of a texture, its pivot and pixels per unit.
namespace UnityEngine
{
    public class Sprite : Object
    {
        // A blank placeholder sprite is 100 x 100 pixels at 100 pixels per unit: one world unit, pivot in the centre.
        internal Sprite()
        {
            rect = new Rect(0f, 0f, Texture.PlaceholderSize, Texture.PlaceholderSize);
            pivot = new Vector2(Texture.PlaceholderSize / 2f, Texture.PlaceholderSize / 2f);
            pixelsPerUnit = 100f;
        }

        public Texture2D texture { get; private set; }

        public Rect rect { get; private set; }

        // In pixels from the rect's bottom-left corner, as Unity.
        public Vector2 pivot { get; private set; }

        public float pixelsPerUnit { get; private set; }

        // Local box in world units, centred as the pivot puts it.
        public Bounds bounds
        {
            get
            {
                float w = rect.width / pixelsPerUnit;
                float h = rect.height / pixelsPerUnit;
                Vector3 center = new Vector3(w / 2f - pivot.x / pixelsPerUnit, h / 2f - pivot.y / pixelsPerUnit, 0f);
                return new Bounds(center, new Vector3(w, h, 0f));
            }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            Sprite sprite = new Sprite();
            sprite.texture = texture;
            sprite.rect = rect;
            sprite.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            sprite.pixelsPerUnit = pixelsPerUnit > 0f ? pixelsPerUnit : 100f;
            if (!ReferenceEquals(texture, null))
            {
                sprite.name = texture.name;
            }
            return sprite;
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f);
        }
    }
}
