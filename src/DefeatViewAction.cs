/*
 * Forwards enemy-info updates to the defeat screen. It caches the view through a safe cast, so a
 * ViewComponent of another type yields null and the notification is ignored.
 */
using MoreMountains.TopDownEngine;
using System.Collections.Generic;
using UnityEngine;

public class DefeatViewAction : BaseViewAction
{
    private DefeatView defeatView;

    public override List<UIEvent> RegisterNotifications()
    {
        return new List<UIEvent>()
        {
            UIEvent.UpdateEnemyInfo,
        };
    }

    public override void HandleNotification(NotificationData data)
    {
        if (defeatView == null)
        {
            defeatView = ViewComponent as DefeatView;
        }

        if (defeatView == null || !defeatView.gameObject.activeInHierarchy)
        {
            return;
        }

        switch (data.Name)
        {
            case UIEvent.UpdateEnemyInfo:
                // An empty first slot clears the shown enemy by passing null to UpdateEnemy.
                // Otherwise the slot must hold EnemyData.
                if (data.Data[0] != null)
                {
                    defeatView.UpdateEnemy((EnemyData)data.Data[0]);
                }
                else
                {
                    defeatView.UpdateEnemy(null);
                }
                break;
        }
    }
}
