/*
 * Returns a spent bullet GameObject to the shared shot bank while the bank is below its maximum
 * size, and destroys it otherwise; each path lowers the global active-bullet count once.
 */
using MoreMountains.Tools;
using ND_VariaBULLET;
using UnityEngine;

public class IPool : MonoBehaviour ,IRePoolable
{
    protected virtual void RePool(GameObject go)
    {
        if (GlobalShotBank.Instance.PoolCount < GlobalShotBank.Instance.PoolMaxSize) 
        {
            GlobalShotBank.Instance.AddToPool(go, GlobalShotBank.Instance.transform);               
            GlobalShotManager.Instance.ActiveBullets--;
        }
        else 
        {    
            Kill(go);          
        }
    }

    protected virtual void Kill(GameObject go) 
    {
        Destroy(go); 
        GlobalShotManager.Instance.ActiveBullets--;
    }

    /// <summary>
    /// The pooler argument is ignored; this component always repools its own GameObject.
    /// </summary>
    public void RePool(IPooler poolingScript)
    {
        RePool(gameObject);
    }
}
