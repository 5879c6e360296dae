/*
 * Respawn offer shown after the player dies, with three choices: give up and go to the defeat
 * screen, watch a rewarded video, or pay the respawn price in SpaceEssence read from the ES3 save.
 * OnInit shows a native ad and sets which buttons are available, and DestroyEvent closes that ad
 * when the view is torn down. Both respawn paths remove this view before calling
 * LevelManager.Respawn.
 */
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;
using UnityEngine;
using UnityEngine.UI;

public class RespawnView : BaseView
{
    Button cancelbtn;
    Button adrespawnbtn;
    Button respawnbtn;
    Text respawnbtntext;

    int SpaceEssence;

    void Awake()
    {
        cancelbtn = GetChildComponent<Button>("bottom/cancelbtn", false);
        cancelbtn.onClick.AddListener(() => { Cancel(); });
        adrespawnbtn = GetChildComponent<Button>("bottom/adrespawnbtn", false);
        adrespawnbtn.onClick.AddListener(() => { RespawnByAd(); });
        respawnbtn = GetChildComponent<Button>("bottom/respawnbtn", false);
        respawnbtn.onClick.AddListener(() => { RespawnBySpaceEssence(); });
        respawnbtntext = GetChildComponent<Text>("text", respawnbtn.gameObject, true);

        doTweenId = "respawn";
    }

    protected override void ViewBind()
    {
        base.ViewBind();
        RegisterAction(typeof(DefeatViewAction).Name);
    }

    protected override void OnInit()
    {
        AdManager.Get().PlayNativeExpress2(null);

        base.OnInit();

        // SpaceEssence is cached here from the save and reused by RespawnBySpaceEssence.
        SpaceEssence = ES3.Load<int>("SpaceEssence");

        // The video option is hidden once no ad respawns remain.
        adrespawnbtn.gameObject.SetActive(GameManager.Instance.AdRespawnTimes > 0);

        // When the balance is below the price, the button is disabled and its label turns red.
        respawnbtn.interactable = SpaceEssence >= GameConstants.Price_Respawn;
        respawnbtntext.color = SpaceEssence >= GameConstants.Price_Respawn ? Color.white : Color.red;
    }

    void Cancel()
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_UI_Click);
        
        Destroy();
        // After the defeat view is created, the killer's EnemyData is sent, or null when none is
        // recorded. The cast to object gives that null a type for the call.
        Singleton<UIManager>.Get().CreateView(UI_Type_Enum.E_Defeat);
        if (LevelManager.Instance.KillPlayerCharacter)
        {
            Singleton<UINotify>.Get().SendNotification(UIEvent.UpdateEnemyInfo, (EnemyData)LevelManager.Instance.KillPlayerCharacter.Data);
        }
        else
        {
            Singleton<UINotify>.Get().SendNotification(UIEvent.UpdateEnemyInfo, (object)null);
        }
    }

    void RespawnByAd()
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_UI_Click);
        // The counter is decremented and the respawn happens only inside the reward callback.
        AdManager.Get().PlayRewardVideo(() => {
            GameManager.Instance.AdRespawnTimes--;
            Destroy(); //移除当前UI
            LevelManager.Instance.Respawn(); //复活
        });
    }

    void RespawnBySpaceEssence()
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_UI_Click);
        // The price is checked again against the cached balance, and the new balance is saved
        // before respawning. For example, a balance of 120 against a price of 100 saves 20.
        if (SpaceEssence >= GameConstants.Price_Respawn)
        {
            SpaceEssence -= GameConstants.Price_Respawn;
            ES3.Save("SpaceEssence", SpaceEssence);

            Destroy(); //移除当前UI
            LevelManager.Instance.Respawn(); //复活
        }
    }
    
    protected override void DestroyEvent(bool isPushInPool = true)
    {
        base.DestroyEvent(isPushInPool);

        // The native ad is closed after the base teardown.
        AdManager.Get().CloseNativeExpress();
    }
}
