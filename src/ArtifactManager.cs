// Holds the relics taken this run: each MMArtifactEvent Use adds one, puts its relic prefab on the hero and shows it on the HUD; a floor's "Load" grants the saved ones again.
using System.Collections;
using System.Collections.Generic;
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;

public class ArtifactManager : SingletonMonoBehaviour<ArtifactManager>, MMEventListener<MMArtifactEvent>, MMEventListener<MMGameEvent>
{
    // 为 false 时遗物只加属性，不再发放护甲、血量、弹药、金币
    public static bool NeedUpdateProperty = true;

    public List<ArtifactData> Content = new List<ArtifactData>();

    public void OnMMEvent(MMArtifactEvent artifactEvent)
    {
        if (artifactEvent.EventType == MMArtifactEventType.Use)
        {
            Content.Add(artifactEvent.Artifact);
            // 遗物挂在主角身上，设定持有者后生效
            CharacterArtifact characterArtifact = FindObjectOfType<CharacterArtifact>();
            Character owner = characterArtifact.GetComponent<Character>();
            Artifact artifact = Instantiate(artifactEvent.Artifact.ArtifactPrefab, owner.transform);
            artifact.SetOwner(owner, characterArtifact, owner.CharacterHandleWeapon);
            artifact.CaseArtifactUse();
            Singleton<UINotify>.Get().SendNotification(UIEvent.AddArtifact, artifactEvent.Artifact);
        }
    }

    public void OnMMEvent(MMGameEvent gameEvent)
    {
        if (gameEvent.EventName == "Load")
        {
            StartCoroutine(LoadArtifacts());
        }
    }

    // "Load" comes before the hero is made, so the saved relics are granted a frame later, without their one-off gifts
    protected virtual IEnumerator LoadArtifacts()
    {
        yield return null;
        NeedUpdateProperty = false;
        foreach (int id in ES3.Load<int[]>(Datas.ArtifactList))
        {
            MMArtifactEvent.Trigger(MMArtifactEventType.Use, ArtifactObserver.GetArtifactData(id));
        }
        NeedUpdateProperty = true;
    }

    protected virtual void OnEnable()
    {
        this.MMEventStartListening<MMArtifactEvent>();
        this.MMEventStartListening<MMGameEvent>();
    }

    protected virtual void OnDisable()
    {
        this.MMEventStopListening<MMArtifactEvent>();
        this.MMEventStopListening<MMGameEvent>();
    }
}
