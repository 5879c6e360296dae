// One slot of ArtifactObserver.ArtifactsList: the relic whose id is the slot index + 1 (null for an unused id).
namespace MoreMountains.Tools
{
    public class ArtifactEntry
    {
        public ArtifactData data;
    }
}
