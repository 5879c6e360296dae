// Replacement for MoreMountains.Tools.MMGameEvent: a named game signal sent through MMEventManager.
namespace MoreMountains.Tools
{
    public struct MMGameEvent
    {
        public string EventName;

        public MMGameEvent(string newName)
        {
            EventName = newName;
        }

        public static void Trigger(string newName)
        {
            MMEventManager.TriggerEvent(new MMGameEvent(newName));
        }
    }
}
