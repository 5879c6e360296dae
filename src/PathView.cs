using UnityEngine.UI;

public class PathView : BaseView
{
    #region Component
    private Image path;
    #endregion

    #region UIViewComponent's Method
    private void Awake()
    {
        path = this.GetChildComponent<Image>("bg");
    }
    #endregion

    #region Method
    // 定位
    public void Locate(bool located)
    {
        // Shows a minimap path as the current location or as already explored.
        path.color = located ? UIConstants.Color_UI_Minimap_CurrentLocation : UIConstants.Color_UI_Minimap_Explored;
    }
    #endregion
}
