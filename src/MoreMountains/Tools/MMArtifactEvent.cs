// The game's relic event, delivered through MMEventManager like the other MM events.
namespace MoreMountains.Tools
{
    public struct MMArtifactEvent
    {
        public MMArtifactEventType EventType;
        public ArtifactData Artifact;

        static MMArtifactEvent e;
        public static void Trigger(MMArtifactEventType eventType, ArtifactData artifact)
        {
            e.EventType = eventType;
            e.Artifact = artifact;
            MMEventManager.TriggerEvent(e);
        }
    }
}
