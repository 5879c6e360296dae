// Base of the spawned effects: placed at (or attached to) its target, fires onDelay after delayTime, and goes back to FxManager's pool after lifeTime (0 = kept).
using System;
using UnityEngine;

public class FxBase : MonoBehaviour
{
    public float lifeTime;
    public float lifeTimer;
    public float delayTime;
    public Action onDelay;

    private float _delayTimer;

    public virtual void Awake()
    {
    }

    // param[0]: a Vector3 position, or a Component (Transform, Character) to follow.
    public virtual void OnSpawn(params object[] param)
    {
        lifeTimer = lifeTime;
        _delayTimer = delayTime;
        Transform target = null;
        if (param.Length > 0)
        {
            if (param[0] is Vector3 position)
            {
                transform.position = position;
            }
            else if (param[0] is Component component)
            {
                target = component.transform;
            }
        }
        if (target != null)
        {
            transform.SetParent(target, false);
            transform.localPosition = Vector3.zero;
        }
    }

    protected virtual void Update()
    {
        if (onDelay != null)
        {
            _delayTimer -= Time.deltaTime;
            if (_delayTimer <= 0f)
            {
                Action action = onDelay;
                onDelay = null;
                action();
            }
        }

        if (lifeTime > 0f)
        {
            lifeTimer -= Time.deltaTime;
            if (lifeTimer <= 0f)
            {
                Singleton<FxManager>.Get().DespawnFx(this);
            }
        }
    }
}
