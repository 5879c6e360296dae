/*
 * Toggles one of two health icons by index, so UpdateHp accepts only 0 or 1, matching the two
 * icons found in Awake.
 */
using UnityEngine;

public class HpView : BaseView
{
    #region Component
    private GameObject[] hp;
    #endregion
    
    #region UIViewComponent's Method
    private void Awake()
    {
        hp = new GameObject[2];
        hp[0] = GetChild("hpicon/hpicon1");
        hp[1] = GetChild("hpicon/hpicon2");
    }
    #endregion
    
    #region Method
    // 更新血量图标
    public void UpdateHp(int index, bool active)
    {
        hp[index].SetActive(active);
    }
    #endregion
}
