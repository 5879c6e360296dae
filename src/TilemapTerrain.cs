/*
 * Base for map zones. Initialization records the zone index and adds a trigger BoxCollider2D with
 * the given size and offset. Any object entering the trigger goes through TriggerEnter, which
 * calls ActiveZone only for a Character of player type. ActiveZone sends a minimap update with the
 * index and terrain type, and subclasses build on it.
 */
using MoreMountains.Feedbacks;
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;
using UnityEngine;

public class TilemapTerrain : MonoBehaviour
{
    protected BoxCollider2D _collider2D;

    [MMReadOnly]
    public int index;

    [MMReadOnly]
    public TilemapTerrainType TilemapTerrainType;

    public virtual void Initialization(int index, Vector2 size, Vector2 offset)
    {
        this.index = index;
        // The trigger area is created here at runtime, so the zone receives no trigger events from
        // it before Initialization runs.
        _collider2D = gameObject.AddComponent<BoxCollider2D>();
        _collider2D.isTrigger = true;
        _collider2D.size = size;
        _collider2D.offset = offset;
    }

    protected virtual void OnTriggerEnter2D(Collider2D collidingObject)
    {
        TriggerEnter(collidingObject.gameObject);
    }

    protected virtual void TriggerEnter(GameObject collider)
    {
        if (!CheckConditions(collider))
        {
            return;
        }

        ActiveZone();
    }

    //判断条件
    protected virtual bool CheckConditions(GameObject collider)
    {
        //检查激活物是不是Character
        Character character = collider.gameObject.MMGetComponentNoAlloc<Character>();
        if (character == null)
        {
            return false;
        }

        // Characters of other types, such as enemies, entering the area do not activate the zone.
        if (character.CharacterType != Character.CharacterTypes.Player)
        {
            return false;
        }

        return true;
    }

    protected virtual void ActiveZone()
    {
        Singleton<UINotify>.Get().SendNotification(UIEvent.UpdateMiniMap, index, TilemapTerrainType);
    }
}
