// Stand-in for UnityEngine.Material: a material that keeps its colour.
namespace UnityEngine
{
    public class Material : Object
    {
        // Stand-in only: a blank white material (placeholders).
        public Material()
        {
        }

        public Material(Material source)
        {
            if (!ReferenceEquals(source, null))
            {
                name = source.name;
                color = source.color;
                mainTexture = source.mainTexture;
            }
        }

        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
    }
}
