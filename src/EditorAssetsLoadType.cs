// Where App loads assets from.
public enum EditorAssetsLoadType
{
    Resources,
    AssetBundle,
}
