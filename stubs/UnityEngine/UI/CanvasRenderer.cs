// Stand-in for Unity's CanvasRenderer (engine stand-in): nothing is drawn; it holds the tint and cull flag and works out the draw order within its root canvas.
namespace UnityEngine
{
    public sealed class CanvasRenderer : Component
    {
        private Color m_Color = Color.white;
        private bool m_Cull;

        public bool cull
        {
            get { return m_Cull; }
            set { m_Cull = value; }
        }

        // Index in the root canvas's draw order (parents before children, siblings in order), -1 when not drawn.
        public int absoluteDepth
        {
            get
            {
                var graphic = GetComponent<UnityEngine.UI.Graphic>();
                if (graphic == null || !graphic.isActiveAndEnabled)
                {
                    return -1;
                }
                Transform root = null;
                for (var t = transform; t != null; t = t.parent)
                {
                    var canvas = t.GetComponent<Canvas>();
                    if (canvas != null)
                    {
                        if (!canvas.enabled)
                        {
                            return -1;
                        }
                        root = t;
                    }
                }
                if (root == null)
                {
                    return -1;
                }
                int index = 0;
                return FindInDrawOrder(root, ref index) ? index : -1;
            }
        }

        public void SetColor(Color color)
        {
            m_Color = color;
        }

        public Color GetColor()
        {
            return m_Color;
        }

        private bool FindInDrawOrder(Transform t, ref int index)
        {
            var renderer = t.GetComponent<CanvasRenderer>();
            if (renderer == this)
            {
                return true;
            }
            if (renderer != null)
            {
                var graphic = t.GetComponent<UnityEngine.UI.Graphic>();
                if (graphic != null && graphic.enabled)
                {
                    index++;
                }
            }
            for (int i = 0; i < t.childCount; i++)
            {
                var child = t.GetChild(i);
                if (child.gameObject.activeSelf && FindInDrawOrder(child, ref index))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
