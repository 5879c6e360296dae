/*
 * Bridges gameplay notifications to the in-game HUD. HandleNotification lazily caches the GameView
 * cast from ViewComponent. While that view is active in the hierarchy, it unpacks each event's
 * object[] payload by position and calls the GameView method with the same name. Lifecycle events
 * (ShowView, HideView, CloseView) take the same path as data updates, so any notification sent
 * while the GameObject is inactive is dropped, lifecycle ones included.
 */
using System.Collections.Generic;
using DG.Tweening;
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameViewAction : BaseViewAction
{
    private GameView gameView;

    public override List<UIEvent> RegisterNotifications()
    {
        return new List<UIEvent>()
        {
            UIEvent.UpdateCoin,
            UIEvent.UpdateKey,
            UIEvent.UpdatePlayerHp,
            UIEvent.UpdateFirstWeaponAmmo,
            UIEvent.UpdateFirstWeapon,
            UIEvent.UpdateSecondWeaponAmmo,
            UIEvent.UpdateSecondWeapon,
            UIEvent.GenerateMiniMap,
            UIEvent.UpdateMiniMap,
            UIEvent.DashStart,
            UIEvent.UpdateDashMask,
            UIEvent.AddArtifact,
            UIEvent.InitBossHp,
            UIEvent.UpdateBossHp,
            UIEvent.UpdatePickUpButton,
            UIEvent.PlayHurtFx,
            UIEvent.PlayPickHpFx,
            UIEvent.PlayPickShieldFx,
            UIEvent.PlayRoomClearFx,
            UIEvent.PlaySceneClearFx,

            UIEvent.ShowView,
            UIEvent.HideView,
            UIEvent.CloseView,
            UIEvent.RoomGuide,

            UIEvent.BossShowingUp,
            
        };
    }

    public override void HandleNotification(NotificationData data)
    {
        if (gameView == null)
        {
            gameView = ((GameView)ViewComponent);
        }

        // Because activeInHierarchy is checked, disabling any parent of the view also silences it.
        if (gameView == null || !gameView.gameObject.activeInHierarchy)
        {
            return;
        }

        switch (data.Name)
        {
            case UIEvent.ShowView:
                gameView.ShowView();
                break;
            case UIEvent.HideView:
                gameView.HideView();
                break;
            case UIEvent.CloseView:
                gameView.Destroy();
                break;
            case UIEvent.UpdateCoin:
                gameView.UpdateCoin((int)data.Data[0]);
                break;
            case UIEvent.UpdateKey:
                gameView.UpdateKey((int)data.Data[0]);
                break;
            case UIEvent.UpdatePlayerHp:
                // Three ints are read in order. The sender must box exact int values, since
                // unboxing a boxed long or float to int throws.
                gameView.UpdatePlayerHp((int)data.Data[0], (int)data.Data[1], (int)data.Data[2]);
                break;
            case UIEvent.UpdateFirstWeaponAmmo:
                gameView.UpdateFirstWeaponAmmo((int)data.Data[0], (int)data.Data[1], (int)data.Data[2]);
                break;
            case UIEvent.UpdateFirstWeapon:
                gameView.UpdateFirstWeapon((Sprite)data.Data[0]);
                break;
            case UIEvent.UpdateSecondWeaponAmmo:
                gameView.UpdateSecondWeaponAmmo((int)data.Data[0], (int)data.Data[1]);
                break;
            case UIEvent.UpdateSecondWeapon:
                // Payload layout is [0] bool, [1] Sprite, [2] and [3] ints. GuideViewAction reads
                // this event with the same layout, so both must change together.
                gameView.UpdateSecondWeapon((bool)data.Data[0], (Sprite)data.Data[1], (int)data.Data[2], (int)data.Data[3]);
                break;
            case UIEvent.GenerateMiniMap:
                // Six slots in order: three ints, two List<Vector2Int>, then one more int. A null
                // list slot passes through the cast to GenerateMiniMap unchecked.
                gameView.GenerateMiniMap((int)data.Data[0], (int)data.Data[1], (int)data.Data[2], (List<Vector2Int>)data.Data[3], (List<Vector2Int>)data.Data[4],(int)data.Data[5]);
                break;
            case UIEvent.UpdateMiniMap:
                gameView.UpdateMiniMap((int)data.Data[0],(TilemapTerrainType)data.Data[1]);
                break;
            case UIEvent.DashStart:
                gameView.DashStart();
                break;
            case UIEvent.UpdateDashMask:
                gameView.UpdateDashMask((float)data.Data[0]);
                break;
            case UIEvent.AddArtifact:
                gameView.AddArtifact((ArtifactData)data.Data[0]);
                break;
            case UIEvent.InitBossHp:
                // The boss bar is initialised from a string in slot 0 and an int in slot 1. Later
                // UpdateBossHp events carry only the int.
                gameView.InitBossHp((string)data.Data[0],(int)data.Data[1]);
                break;
            case UIEvent.UpdateBossHp:
                gameView.UpdateBossHp((int)data.Data[0]);
                break;
            case UIEvent.UpdatePickUpButton:
                gameView.UpdatePickUpButton((bool)data.Data[0]);
                break;
            case UIEvent.PlayHurtFx:
                gameView.PlayHurtFx();
                break;
            case UIEvent.PlayPickHpFx:
                gameView.PlayPickHpFx();
                break;
            case UIEvent.PlayPickShieldFx:
                gameView.PlayPickShieldFx();
                break;
            case UIEvent.PlayRoomClearFx:
                gameView.PlayRoomClearFx();
                break;
            case UIEvent.PlaySceneClearFx:
                gameView.PlaySceneClearFx();
                break;
            case UIEvent.RoomGuide:
                // Slot 0 must hold a TilemapRoomType value.
                gameView.RoomGuide((TilemapRoomType)data.Data[0]);
                break;
            case UIEvent.BossShowingUp:
                // BossShowingUp reads a single int from slot 0.
                gameView.BossShowingUp((int)data.Data[0]);
                break;

        }
    }
}
