// Stand-in for TextMesh Pro's TextMeshPro (engine stand-in): holds the string; nothing is drawn.
namespace TMPro
{
    public class TextMeshPro : UnityEngine.UI.MaskableGraphic
    {
        [UnityEngine.SerializeField] protected string m_text = string.Empty;

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value ?? string.Empty; }
        }
    }
}
