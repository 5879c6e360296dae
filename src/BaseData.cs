// Common base of the hero and enemy data assets (the type of Character.Data).
using UnityEngine;

public class BaseData : ScriptableObject
{
    public string ID;
    public string Name;
    public Sprite Icon;
}
