/*
 * Looks up sprites by atlas and name from Resources. On the first request for an atlas, its full
 * sprite list is loaded and cached, so later lookups only search that list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

public enum UIAtlasType
{
    UIAtlas_None = -1,
    UIAtlas_All,
    UIAtlas_All_New
}

public class UIAtlasManager : Singleton<UIAtlasManager>
{
    private string atlasResourcePath = "Atlas/";

    private Map<UIAtlasType, List<Sprite>> spriteAtlasList = new Map<UIAtlasType, List<Sprite>>();

    public Sprite GetSprite(UIAtlasType uiAtlas, string spriteName)
    {
        if (!spriteAtlasList.ContainsKey(uiAtlas))
        {
            // The atlas name is appended to "Atlas/", and UIAtlas_None maps to "". The loaded list
            // is cached even when empty, so a missing atlas is not reloaded on later calls.
            List<Sprite> spriteList = new List<Sprite>(Resources.LoadAll<Sprite>(atlasResourcePath + GetAtlasName(uiAtlas)));
            spriteAtlasList.Add(uiAtlas, spriteList);
        }
        // Find scans the list linearly and returns the first sprite whose name matches exactly, or
        // null when none matches.
        return spriteAtlasList[uiAtlas].Find(x => x.name.Equals(spriteName));
    }
    private string GetAtlasName(UIAtlasType uiAtlas)
    {
        switch (uiAtlas)
        {
            case UIAtlasType.UIAtlas_All:
                return "atlas_all";
            case UIAtlasType.UIAtlas_All_New:
                return "new_character";

            default:
                return "";
        }
    }

}
