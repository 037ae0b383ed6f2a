// Stand-in for UnityEngine.Sprite: a named rectangle of a texture (no pixels are drawn).
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        // Stand-in only: a blank 100x100 sprite (placeholders).
        public Sprite()
            : this(new Texture2D(100, 100), new Rect(0f, 0f, 100f, 100f), new Vector2(0.5f, 0.5f), 100f)
        {
        }

        private Sprite(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            this.texture = texture;
            this.rect = rect;
            this.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            this.pixelsPerUnit = pixelsPerUnit;
        }

        public Texture2D texture { get; }
        public Rect rect { get; }
        public Vector2 pivot { get; }
        public float pixelsPerUnit { get; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            if (ReferenceEquals(texture, null))
            {
                Debug.LogError("Texture is null");
                return null;
            }
            if (rect.xMin < 0f || rect.yMin < 0f || rect.xMax > texture.width || rect.yMax > texture.height)
            {
                Debug.LogError("Could not create sprite (" + rect.x + ", " + rect.y + ", " + rect.width + ", " + rect.height + ") from a " + texture.width + "x" + texture.height + " texture.");
                return null;
            }
            // In this stub the sprite takes its texture's name, while a sprite made by Unity's
            // Sprite.Create has an empty name.
            return new Sprite(texture, rect, pivot, pixelsPerUnit) { name = texture.name };
        }
    }
}
