/*
 * Forwards tutorial-related notifications to GuideView after caching the cast view. Events are
 * dropped while the view is missing or inactive. It subscribes to the weapon-ammo events the HUD
 * also uses, but calls GuideView's own methods UpdateAmmo, UpdateSecWeaponAmmo and
 * UpdateSecWeapon. The payload layouts are the same ones GameViewAction reads.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GuideViewAction : BaseViewAction
{
    private GuideView guideView;

    public override List<UIEvent> RegisterNotifications()
    {
        return new List<UIEvent>()
        {
            UIEvent.OnGuideTriggerEnter,
            UIEvent.DashStart,
            UIEvent.UpdateDashMask,
            UIEvent.UpdatePickUpButton,
            UIEvent.UpdateFirstWeaponAmmo,
            UIEvent.UpdateSecondWeaponAmmo,
            UIEvent.UpdateSecondWeapon,

            UIEvent.ShowView,
            UIEvent.HideView,
            UIEvent.CloseView,
        };
    }

    public override void HandleNotification(NotificationData data)
    {
        if (guideView == null)
        {
            guideView = ((GuideView) ViewComponent);
        }

        if (guideView == null || !guideView.gameObject.activeInHierarchy)
        {
            return;
        }

        switch (data.Name)
        {
            case UIEvent.DashStart:
                guideView.DashStart();
                break;
            case UIEvent.UpdateDashMask:
                guideView.UpdateDashMask((float)data.Data[0]);
                break;
            case UIEvent.UpdatePickUpButton:
                guideView.UpdatePickUpButton((bool)data.Data[0]);
                break;
            case UIEvent.UpdateFirstWeaponAmmo:
                // Same three-int layout as the first-weapon ammo event in GameViewAction.
                // UpdateFirstWeapon is not subscribed here, so first-weapon sprite changes never
                // reach this view.
                guideView.UpdateAmmo((int)data.Data[0], (int)data.Data[1], (int)data.Data[2]);
                break;
            case UIEvent.UpdateSecondWeaponAmmo:
                guideView.UpdateSecWeaponAmmo((int)data.Data[0], (int)data.Data[1]);
                break;
            case UIEvent.UpdateSecondWeapon:
                // Slot order matches GameViewAction: bool, Sprite, int, int.
                guideView.UpdateSecWeapon((bool)data.Data[0], (Sprite)data.Data[1], (int)data.Data[2], (int)data.Data[3]);
                break;
            case UIEvent.ShowView:
                guideView.ShowView();
                break;
            case UIEvent.HideView:
                guideView.HideView();
                break;
            case UIEvent.CloseView:
                guideView.Destroy();
                break;
            case UIEvent.OnGuideTriggerEnter:
                guideView.OnGuideTriggerEnter();
                break;

        }
    }
}
