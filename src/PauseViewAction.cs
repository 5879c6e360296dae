/*
 * Passes the selected-artifact notification to PauseView, caching the cast view and ignoring the
 * event while the view is missing or inactive.
 */
using System.Collections.Generic;
using DG.Tweening;
using MoreMountains.TopDownEngine;
using UnityEngine;
using UnityEngine.UI;

public class PauseViewAction : BaseViewAction
{
    private PauseView pauseView;

    public override List<UIEvent> RegisterNotifications()
    {
        return new List<UIEvent>()
        {
            UIEvent.UpdateSelectedArtifact,
        };
    }

    public override void HandleNotification(NotificationData data)
    {
        if (pauseView == null)
        {
            pauseView = ((PauseView) ViewComponent);
        }

        if (pauseView == null || !pauseView.gameObject.activeInHierarchy)
        {
            return;
        }

        switch (data.Name)
        {
            case UIEvent.UpdateSelectedArtifact:
                // Data[0] must be an ArtifactView reference. A null is passed through; any other
                // type throws InvalidCastException.
                pauseView.UpdateSelectedArtifact((ArtifactView)data.Data[0]);
            break;
        }
    }
}
