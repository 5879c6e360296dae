// Stand-in for Unity's MeshRenderer (engine stand-in): a Renderer that holds its material; nothing is drawn.
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
