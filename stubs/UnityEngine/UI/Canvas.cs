// Stand-in for Unity's Canvas and RenderMode (engine stand-in): holds its settings; when it is switched on or off its graphics move between canvases.
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    public sealed class Canvas : Behaviour
    {
        [SerializeField] private RenderMode m_RenderMode;
        [SerializeField] private Camera m_Camera;
        [SerializeField] private int m_SortingOrder;
        [SerializeField] private int m_SortingLayerID;
        [SerializeField] private int m_TargetDisplay;

        public RenderMode renderMode
        {
            get { return m_RenderMode; }
            set { m_RenderMode = value; }
        }

        public Camera worldCamera
        {
            get { return m_Camera; }
            set { m_Camera = value; }
        }

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }

        public int sortingLayerID
        {
            get { return m_SortingLayerID; }
            set { m_SortingLayerID = value; }
        }

        public int targetDisplay
        {
            get { return m_TargetDisplay; }
            set { m_TargetDisplay = value; }
        }

        private void OnEnable()
        {
            NotifyGraphics();
        }

        private void OnDisable()
        {
            NotifyGraphics();
        }

        // Like Unity's OnCanvasHierarchyChanged message: the graphics below pick their canvas again.
        private void NotifyGraphics()
        {
            foreach (var graphic in GetComponentsInChildren<UnityEngine.UI.Graphic>())
            {
                graphic.CanvasHierarchyChanged();
            }
        }
    }
}
