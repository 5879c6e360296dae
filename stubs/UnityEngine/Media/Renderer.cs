// Stand-in for Unity's Renderer (engine stand-in): holds its material; nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;

        private Material _material;
        private Renderer _materialOwner;

        // Like Unity, the first read gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (_material == null || !ReferenceEquals(_materialOwner, this))
                {
                    _material = sharedMaterial != null ? new Material(sharedMaterial) : new Material(Shader.Find(DefaultShaderName));
                    _materialOwner = this;
                }
                return _material;
            }
            set
            {
                _material = value;
                _materialOwner = this;
                sharedMaterial = value;
            }
        }

        internal virtual string DefaultShaderName
        {
            get { return "Standard"; }
        }
    }
}
