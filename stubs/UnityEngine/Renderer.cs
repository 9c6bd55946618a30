// Stand-in for Unity's renderers (Renderer, SpriteRenderer, MeshRenderer, SkinnedMeshRenderer, ParticleRenderer): nothing is drawn headless.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] _materials;
        public string sortingLayerName = "Default";

        public Material[] materials
        {
            // Returns the kept array itself, unlike Unity, which returns a copy.
            get { return _materials ?? (_materials = new Material[] { new Material() }); }
            set { _materials = value; }
        }

        public Material material
        {
            get { return materials[0]; }
            set { materials[0] = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class ParticleRenderer : Renderer
    {
    }
}
