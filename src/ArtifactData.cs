// A relic's data asset: an inventory item with a price, texts, and its reward class (1 or 2; other values stay out of the reward pools).
using MoreMountains.InventoryEngine;
using UnityEngine;

public class ArtifactData : InventoryItem
{
    public int Price;
    public int Class = 1;
    public string ShortDescription;
    public string Description;
    public string UIDescription;
}
