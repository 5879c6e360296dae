// A UI notification: its event, payload, sender and optional callback.
using System;

public class NotificationData
{
    public UIEvent Name;
    /// <summary>
    /// Left null by the name-only constructor, so a reader must check it before indexing.
    /// </summary>
    public object[] Data;
    public object Sender;
    /// <summary>
    /// Only the last constructor sets this. Sender is likewise set only by the third constructor;
    /// any other constructor leaves it null.
    /// </summary>
    public Action<object> CallBack;

    public NotificationData(UIEvent name)
    {
        Name = name;
    }

    public NotificationData(UIEvent name, object[] data)
    {
        Name = name;
        Data = data;
    }

    public NotificationData(UIEvent name, object[] data, object sender)
    {
        Name = name;
        Data = data;
        Sender = sender;
    }

    public NotificationData(UIEvent name, object[] data, Action<object> callBack)
    {
        Name = name;
        Data = data;
        CallBack = callBack;
    }
}
