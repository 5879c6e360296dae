/*
 * Minimap cell for one room. Locate paints it as the current location with its active marker
 * shown, or as an explored room with the marker hidden, and Awake starts the marker hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoomView : BaseView
{
    Image room;
    GameObject active;

    void Awake()
    {
        room = GetChildComponent<Image>("bg", true);
        active = GetChild("active", room.gameObject, true);
        active.SetActive(false);
    }

    public void Locate(bool located)
    {
        room.color = located ? UIConstants.Color_UI_Minimap_CurrentLocation : UIConstants.Color_UI_Minimap_Explored;

        active.SetActive(located);
    }
}
