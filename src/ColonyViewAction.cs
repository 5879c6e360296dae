/*
 * Routes UI notifications to the colony screen. RegisterNotifications lists the events this action
 * subscribes to. HandleNotification casts the bound ViewComponent to ColonyView once, caches it,
 * and forwards each event to the matching view method, unboxing payload values from data.Data.
 * Events that arrive while the view is missing or inactive in the hierarchy are dropped, not
 * queued.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ColonyViewAction : BaseViewAction
{
    private ColonyView colonyView;

    public override List<UIEvent> RegisterNotifications()
    {
        return new List<UIEvent>()
        {
            UIEvent.OnGuideTriggerEnter,
            UIEvent.UpdateCoin,
            UIEvent.DashStart,
            UIEvent.UpdateDashMask,
            UIEvent.UpdatePickUpButton,

            UIEvent.ShowView,
            UIEvent.HideView,
            UIEvent.CloseView,
        };
    }

    public override void HandleNotification(NotificationData data)
    {
        // The cast result is cached so later notifications skip it. A direct cast throws if
        // ViewComponent holds a different view type.
        if (colonyView == null)
        {
            colonyView = ((ColonyView) ViewComponent);
        }

        if (colonyView == null || !colonyView.gameObject.activeInHierarchy)
        {
            return;
        }

        switch (data.Name)
        {
            case UIEvent.ShowView:
                colonyView.ShowView();
                break;
            case UIEvent.HideView:
                colonyView.HideView();
                break;
            case UIEvent.CloseView:
                colonyView.Destroy();
                break;

            case UIEvent.UpdateCoin:
                // Payload slots are a contract with the sender. Data[0] must be a boxed int here,
                // a float for UpdateDashMask and a bool for UpdatePickUpButton, or the unbox
                // throws.
                colonyView.UpdateCoin((int)data.Data[0]);
                break;
            case UIEvent.DashStart:
                colonyView.DashStart();
                break;
            case UIEvent.UpdateDashMask:
                colonyView.UpdateDashMask((float)data.Data[0]);
                break;
            case UIEvent.UpdatePickUpButton:
                colonyView.UpdatePickUpButton((bool)data.Data[0]);
                break;
            case UIEvent.OnGuideTriggerEnter:
                colonyView.OnGuideTriggerEnter();
                break;
        }
    }
}
