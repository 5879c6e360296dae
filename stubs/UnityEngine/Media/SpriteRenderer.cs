// Stand-in for Unity's SpriteRenderer (engine stand-in): holds sprite and colour; nothing is drawn.
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        internal override string DefaultShaderName
        {
            get { return "Sprites/Default"; }
        }
    }
}
