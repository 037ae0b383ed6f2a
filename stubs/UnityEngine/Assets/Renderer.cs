// Stand-in for UnityEngine.Renderer, SpriteRenderer and LineRenderer: drawing settings kept as plain state.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material m_SharedMaterial;
        private Material m_Material;

        // The renderer's own copy of its material, made on first use, as in Unity.
        public Material material
        {
            get
            {
                if (ReferenceEquals(m_Material, null))
                {
                    m_Material = ReferenceEquals(m_SharedMaterial, null) ? new Material() : new Material(m_SharedMaterial);
                    m_Material.name = (m_SharedMaterial?.name ?? "Default-Material") + " (Instance)";
                }
                return m_Material;
            }
            set
            {
                m_Material = value;
                m_SharedMaterial = value;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] m_Positions = new Vector3[0];

        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;

        public int positionCount
        {
            get => m_Positions.Length;
            set
            {
                var resized = new Vector3[System.Math.Max(0, value)];
                System.Array.Copy(m_Positions, resized, System.Math.Min(m_Positions.Length, resized.Length));
                m_Positions = resized;
            }
        }

        public void SetPositions(Vector3[] positions)
        {
            if (positions == null)
                return;
            int n = System.Math.Min(positions.Length, m_Positions.Length);
            System.Array.Copy(positions, m_Positions, n);
        }
    }
}
