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
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public int targetDisplay { get; set; }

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
