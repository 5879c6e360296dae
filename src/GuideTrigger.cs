using MoreMountains.Tools;
using MoreMountains.TopDownEngine;
using UnityEngine;

/// <summary>
/// 引导触发区：关卡里的触发区域挂这个组件，玩家角色走进时通知引导界面（OnGuideTriggerEnter），只触发一次。
/// </summary>
public class GuideTrigger : MonoBehaviour
{
    private bool triggered;

    protected virtual void OnTriggerEnter2D(Collider2D collidingObject)
    {
        //检查激活物是不是玩家角色（子弹、敌人不算）
        Character character = collidingObject.gameObject.MMGetComponentNoAlloc<Character>();
        // A zone walked into again sends nothing, so it does not block input a second time.
        if (!triggered && character != null && character.CharacterType == Character.CharacterTypes.Player)
        {
            triggered = true;
            Singleton<UINotify>.Get().SendNotification(UIEvent.OnGuideTriggerEnter);
        }
    }
}
