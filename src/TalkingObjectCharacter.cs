/*
 * On talk, opens the character view and fills it with this object's data. Unlock enables the
 * animator.
 */
using MoreMountains.TopDownEngine;
using UnityEngine;

public class TalkingObjectCharacter : TalkingObject
{
    public CharacterData data;
    public Animator animator;

    protected override void Talking()
    {
        (Singleton<UIManager>.Get().CreateView(UI_Type_Enum.E_Character) as CharacterView).UpdateCharacterInfo(data);
    }

    public void Unlock()
    {
        animator.enabled = true;
    }

    
}
