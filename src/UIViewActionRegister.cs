// Knows every BaseViewAction class by name and binds a new action to a view, subscribing it to its UI events.
using System;
using System.Collections.Generic;

public class UIViewActionRegister
{
    /// <summary>
    /// Types are keyed by their short class name, so two action classes with the same name in
    /// different namespaces overwrite each other.
    /// </summary>
    private readonly Dictionary<string, Type> _actionTypes = new Dictionary<string, Type>();

    /// <summary>
    /// Must run before RegisterViewComponent. Only the assembly that holds BaseViewAction is
    /// scanned.
    /// </summary>
    public void RegisterViewActions()
    {
        foreach (Type type in typeof(BaseViewAction).Assembly.GetTypes())
        {
            if (type.IsSubclassOf(typeof(BaseViewAction)) && !type.IsAbstract)
            {
                _actionTypes[type.Name] = type;
            }
        }
    }

    public BaseViewAction RegisterViewComponent(string actionName, BaseView view)
    {
        Map<string, BaseViewAction> actions = Singleton<UIManager>.Get().BaseViewActionDic;
        UINotify notify = Singleton<UINotify>.Get();
        // 旧视图已销毁时，取消旧逻辑的监听
        if (actions.ContainsKey(actionName) && actions[actionName].ViewComponent == null)
        {
            // An old action is unsubscribed only when its view is gone. If its view still exists,
            // its subscriptions stay while the map entry is replaced below.
            BaseViewAction old = actions[actionName];
            foreach (UIEvent uiEvent in old.RegisterNotifications())
            {
                notify.RemoveObserver(uiEvent, old);
            }
        }

        // An actionName that was never registered throws at this lookup. The action class needs a
        // public parameterless constructor.
        BaseViewAction action = (BaseViewAction)Activator.CreateInstance(_actionTypes[actionName]);
        action.ViewComponent = view;
        foreach (UIEvent uiEvent in action.RegisterNotifications())
        {
            notify.RegisterObserver(uiEvent, action);
        }
        // The new action replaces any earlier entry under the same name.
        actions[actionName] = action;
        return action;
    }
}
