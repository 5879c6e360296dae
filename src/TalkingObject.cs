// Something the hero can talk to: while the hero is inside its trigger the pick-up button shows, and the "Talking" game event calls Talking().
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;
using UnityEngine;

public class TalkingObject : MonoBehaviour, MMEventListener<MMGameEvent>
{
    /// <summary>
    /// True only between the hero entering and leaving the trigger; it gates the Talking call.
    /// </summary>
    protected bool isActive;

    /// <summary>
    /// Empty here; a subclass supplies what talking does.
    /// </summary>
    protected virtual void Talking()
    {
    }

    protected virtual void OnTriggerEnter2D(Collider2D collider)
    {
        if (IsPlayer(collider))
        {
            isActive = true;
            Singleton<UINotify>.Get().SendNotification(UIEvent.UpdatePickUpButton, true);
        }
    }

    protected virtual void OnTriggerExit2D(Collider2D collider)
    {
        if (IsPlayer(collider))
        {
            isActive = false;
            Singleton<UINotify>.Get().SendNotification(UIEvent.UpdatePickUpButton, false);
        }
    }

    public virtual void OnMMEvent(MMGameEvent gameEvent)
    {
        // Every enabled TalkingObject receives the event, and only those with the hero inside
        // their trigger respond, so overlapping triggers all talk.
        if (gameEvent.EventName == "Talking" && isActive)
        {
            Talking();
        }
    }

    protected virtual void OnEnable()
    {
        // The object listens only while enabled, so a disabled object ignores "Talking" even while
        // the hero stands inside its trigger.
        this.MMEventStartListening<MMGameEvent>();
    }

    protected virtual void OnDisable()
    {
        this.MMEventStopListening<MMGameEvent>();
    }

    private bool IsPlayer(Collider2D collider)
    {
        // Colliders without a Character, or whose Character is not the Player type, such as AI
        // characters, are ignored.
        Character character = collider.gameObject.MMGetComponentNoAlloc<Character>();
        return character != null && character.CharacterType == Character.CharacterTypes.Player;
    }
}
