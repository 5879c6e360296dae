// Stand-in for Unity's SpriteRenderer (engine stand-in): holds sprite, colour and flips; nothing is drawn.
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public bool flipY;

        internal override string DefaultShaderName
        {
            get { return "Sprites/Default"; }
        }
    }
}
