// Kinds of relic events.
namespace MoreMountains.Tools
{
    public enum MMArtifactEventType
    {
        Use,
    }
}
