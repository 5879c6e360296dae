// Holds the relics taken this run: each MMArtifactEvent Use adds one and shows it on the HUD.
using System.Collections.Generic;
using MoreMountains.Tools;

public class ArtifactManager : SingletonMonoBehaviour<ArtifactManager>, MMEventListener<MMArtifactEvent>
{
    // 为 false 时遗物只加属性，不再发放护甲、血量、弹药、金币
    public static bool NeedUpdateProperty = true;

    public List<ArtifactData> Content = new List<ArtifactData>();

    public void OnMMEvent(MMArtifactEvent artifactEvent)
    {
        if (artifactEvent.EventType == MMArtifactEventType.Use)
        {
            Content.Add(artifactEvent.Artifact);
            Singleton<UINotify>.Get().SendNotification(UIEvent.AddArtifact, artifactEvent.Artifact);
        }
    }

    protected virtual void OnEnable()
    {
        this.MMEventStartListening<MMArtifactEvent>();
    }

    protected virtual void OnDisable()
    {
        this.MMEventStopListening<MMArtifactEvent>();
    }
}
