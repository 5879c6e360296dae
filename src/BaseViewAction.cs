// Base of the screen logic classes: lists the UI events it observes and handles them for its view.
using System.Collections.Generic;

public class BaseViewAction
{
    public BaseView ViewComponent;

    public virtual List<UIEvent> RegisterNotifications()
    {
        return new List<UIEvent>();
    }

    public virtual void HandleNotification(NotificationData data)
    {
    }
}
