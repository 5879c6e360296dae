/*
 * Sets up the game at startup. It seeds default save data on first launch, records the screen
 * resolution and two scaled tiers, and keeps the display awake at 60 frames per second. It then
 * starts the UI manager and forces a fixed resolution. The save defaults are written through ES3
 * and guarded by a single key, so they are written only while that key is absent from the save
 * store.
 */
using UnityEngine;

public class App : Singleton<App>
{
    public EditorAssetsLoadType AssetsLoadType;
    public int highResolutionWidth;
    public int highResolutionHeight;
    public int mediumResolutionWidth;
    public int mediumResolutionHeight;
    public int lowResolutionWidth;
    public int lowResolutionHeight;

    public void Start()
    {
        ResetFirstGame();

        highResolutionWidth = Screen.currentResolution.width;
        highResolutionHeight = Screen.currentResolution.height;
        // The tiers are 80 and 60 percent of the screen, truncated and then increased by one. For
        // a 1920 by 1080 screen this gives 1537 by 865 and 1153 by 649.
        mediumResolutionWidth = (int)(Screen.currentResolution.width *0.8f)+1;
        mediumResolutionHeight = (int)(Screen.currentResolution.height * 0.8f) + 1;
        lowResolutionWidth = (int)(Screen.currentResolution.width * 0.6f) + 1;
        lowResolutionHeight = (int)(Screen.currentResolution.height * 0.6f) + 1;


        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.targetFrameRate = 60;
        Singleton<UIManager>.Get().Start();
        // This runs last, so the tier fields above were computed from the resolution before it was
        // forced to 1920 by 879.
        ChangeResolution();
    }
    private void ResetFirstGame()
    {
        
        // Only the existence of CG is checked, and it is saved as false, so its value plays no
        // part in this guard.
        if (!ES3.KeyExists("CG"))
        {
            ES3.Save("CG", false);
            ES3.Save("GuideIndex", 0);
            ES3.Save("ChallengeGuide", false);
            ES3.Save("CoinGuide", false);
            ES3.Save("ShopGuide", false);
            ES3.Save("TreasureGuide", false);

            ES3.Save("WeaponGuide", false);
            ES3.Save("SpaceEssence", 0);
            ES3.Save("CurrentWorld", 1);
            ES3.Save("CurrentLevel", 1);
            ES3.Save("CharacterId", 1);
            // Only the first character starts unlocked, and every character starts at level 1.
            // CharacterLv must be at least as long as CharacterUnlock.
            for (int i = 0; i < Datas.CharacterUnlock.Length; i++)
            {
                ES3.Save(Datas.CharacterUnlock[i], i == 0);
                ES3.Save(Datas.CharacterLv[i], 1);
            }

            ES3.Save("CurrentHealth", -1);
            ES3.Save("MaximumHealth", -1);
            ES3.Save("CurrentArmor", -1);
            ES3.Save("MaximumArmor", -1);
            ES3.Save("ArtifactList", new int[]{ });
            ES3.Save("WeaponIndex", 0);

            ES3.Save("FreeSpaceEssenceDay", -1);
            ES3.Save("ExtraArtifactDonateAd", 0);
            ES3.Save("ExtraArtifactProgress", 0);

            ES3.Save("TemporaryArtifact71Lv", 1);
            ES3.Save("TemporaryArtifact72Lv", 1);
            ES3.Save("TemporaryArtifact71Actived", false);
            ES3.Save("TemporaryArtifact72Actived", false);
            ES3.Save("TemporaryArtifact71Ad", 0);
            ES3.Save("TemporaryArtifact72Ad", 0);

            // TemporaryWeaponActived and TemporaryWeaponProgress are indexed up to the length of
            // TemporaryWeaponLv, so they must be at least as long.
            for (int i = 0; i < Datas.TemporaryWeaponLv.Length; i++)
            {
                ES3.Save(Datas.TemporaryWeaponLv[i], 1);
                ES3.Save(Datas.TemporaryWeaponActived[i], false);
                ES3.Save(Datas.TemporaryWeaponProgress[i], 0);
            }

            ES3.Save("ExtraArmor", 0);
            ES3.Save("ExtraHealth", 0);
            ES3.Save("ExtraMagazine", 0f);
        }

    }

    public void Update()
    {
       
    }

    public void FixedUpdate()
    {

    }
    public void LateUpdate()
    {

    }
    public void OnApplicationPause(bool isPause)
    {

    }
    public void OnApplicationQuit()
    {

    }
    public void ChangeResolution()
    {
        Screen.SetResolution(1920, 879, true);
    }
}
