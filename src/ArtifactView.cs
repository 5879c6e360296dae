/*
 * One icon cell for an artifact. Clicking it sends UpdateSelectedArtifact with the cell itself as
 * data, and UpdateSelect turns its highlight on or off.
 */
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ArtifactView : BaseView
{
    public ArtifactData artifactData;

    private GameObject bg;
    private Image icon;
    private Button button;
    private GameObject select;

    private void Awake()
    {
        bg = GetChild("bg");
        icon = GetChildComponent<Image>("icon");
        button = GetChildComponent<Button>("icon");
        button.onClick.AddListener(() =>
        {
            Select();
        });
        select = GetChild("select");
    }

    public void UpdateIcon(ArtifactData artifactData, bool canSelected)
    {
        this.artifactData = artifactData;
        // A cell that can't be selected shows bg, disables its button and drops its highlight; a
        // selectable cell keeps whatever highlight it had.
        bg.SetActive(!canSelected);
        icon.sprite = artifactData.Icon;
        button.interactable = canSelected;
        if (!canSelected)
        {
            select.SetActive(canSelected);
        }
    }

    public void Select()
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_UI_Click);
        Singleton<UINotify>.Get().SendNotification(UIEvent.UpdateSelectedArtifact, new object[] { this });
    }

    public void UpdateSelect(bool active)
    {
        select.SetActive(active);
    }
}
