/*
 * Keeps, for each UIEvent, the list of views to notify. RegisterObserver adds a view at most once
 * per event. Each SendNotification overload wraps its arguments in a NotificationData and calls
 * HandleNotification on every registered view, in the order they registered. Sending an event with
 * no observers does nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UINotify : Singleton<UINotify>
{
    /// <summary>
    /// A key is only present while its list holds at least one observer, since Register always adds
    /// one and Remove deletes the key once the list is empty.
    /// </summary>
    public Dictionary<UIEvent, List<BaseViewAction>> m_observersDic = new Dictionary<UIEvent, List<BaseViewAction>>();

    public void RegisterObserver(UIEvent name, BaseViewAction observer)
    {
        if (!m_observersDic.ContainsKey(name))
        {
            m_observersDic.Add(name, new List<BaseViewAction>());
        }
        List<BaseViewAction> observers = m_observersDic[name];
        if (!observers.Contains(observer))
        {
            observers.Add(observer);
        }
    }

    public void SendNotification(UIEvent name)
    {
        SendNotification(new NotificationData(name));
    }

    /// <summary>
    /// A call with only the event name binds to the overload above, not this params one.
    /// </summary>
    public void SendNotification(UIEvent name, params object[] data)
    {
        SendNotification(new NotificationData(name, data));
    }

    public void SendNotification(UIEvent name, object[] data, object sender)
    {
        SendNotification(new NotificationData(name, data, sender));
    }

    public void SendNotification(UIEvent name, object[] data, Action<object> callBack)
    {
        SendNotification(new NotificationData(name, data, callBack));
    }

    private void SendNotification(NotificationData data)
    {
        List<BaseViewAction> observers = null;
        if (m_observersDic.ContainsKey(data.Name))
        {
            // A copy, so an observer that registers or removes one while handling this doesn't
            // change who gets it.
            observers = new List<BaseViewAction>(m_observersDic[data.Name]);
        }
        if (observers != null)
        {
            for (int i = 0; i < observers.Count; i++)
            {
                observers[i].HandleNotification(data);
            }
        }
    }

    public void RemoveObserver(UIEvent name, BaseViewAction observer)
    {
        if (!m_observersDic.ContainsKey(name))
        {
            return;
        }
        List<BaseViewAction> observers = m_observersDic[name];
        if (observers.Contains(observer))
        {
            observers.Remove(observer);
            // The emptied list is dropped so the key-present rule above holds.
            if (observers.Count == 0)
            {
                m_observersDic.Remove(name);
            }
        }
    }
}
