// A relic's data asset: an inventory item (Prefab is its pickup) with its relic prefab, a price, texts, and its reward class (1 or 2; other values stay out of the reward pools).
using MoreMountains.InventoryEngine;
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;
using UnityEngine;

public class ArtifactData : InventoryItem
{
    // 发放时挂到主角身上的遗物
    public Artifact ArtifactPrefab;
    public int Price;
    public int Class = 1;
    public string ShortDescription;
    public string Description;
    public string UIDescription;

    // 拾取（掉落、商店的遗物由 ItemPicker 调用）：还没持有就发放；奖励界面和引导已先发了 Use，不再重复
    public override bool Pick()
    {
        if (!ArtifactManager.Get().Content.Contains(this))
        {
            MMArtifactEvent.Trigger(MMArtifactEventType.Use, this);
        }
        return true;
    }
}
