/*
 * Shows the end-of-run results after a defeat and pays the run's reward into the saved
 * SpaceEssence balance. OnInit reads the old balance, rolls one random per-unit rate each for
 * rooms, bosses and artifacts, and saves the new balance at once. It then starts ScoreAnimation,
 * which counts each row up frame by frame and passes the sum to TotalScoreAnimation. The ad button
 * is activated only at the end of that chain. Ad then saves the reward a second time on top and
 * runs AdTotalScoreAnimation from where the first count stopped. Restart and Quit close the view
 * and load a different scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;
using DG.Tweening;

public class DefeatView : BaseView
{
    /// <summary>
    /// Each row pairs a count text with a score text, all found by child path in Awake.
    /// </summary>
    private Text roomcount, roomscore;
    private Text bosscount, bossscore;
    private Text artifactcount, artifactscore;
    private Text totalscore;
    /// <summary>
    /// Enabled only while the total counts up in TotalScoreAnimation.
    /// </summary>
    private DOTweenAnimation totalscoreDotween;
    /// <summary>
    /// Shows the running "+score" gain, then floats up and fades when the total starts counting.
    /// </summary>
    private Text totalscoretemp;
    private Image enemy;
    private Text enemyname;
    private Button restartbtn,quitbtn, ad;
    private CharacterData characterData;

    /// <summary>
    /// Running sum built by ScoreAnimation from the same three products as reward, so it reaches
    /// reward when the counters are unchanged since OnInit.
    /// </summary>
    private int score;
    private int oldTotalScore;
    /// <summary>
    /// Whole payout of this run, fixed in OnInit; Ad saves it a second time on top.
    /// </summary>
    private int reward;
    /// <summary>
    /// Per-unit rates, rolled once per OnInit and reused by the animation so the shown rows match
    /// the saved payout.
    /// </summary>
    private int reward_passroom;
    private int reward_defeatboss;
    private int reward_gainartifact;

    void Awake()
    {
        roomcount = GetChildComponent<Text>("main/score/room/value");
        roomscore = GetChildComponent<Text>("main/score/room/score");
        bosscount = GetChildComponent<Text>("main/score/boss/value");
        bossscore = GetChildComponent<Text>("main/score/boss/score");
        artifactcount = GetChildComponent<Text>("main/score/artifact/value");
        artifactscore = GetChildComponent<Text>("main/score/artifact/score");
        totalscore = GetChildComponent<Text>("main/score/total/score");
        totalscoreDotween = totalscore.GetComponent<DOTweenAnimation>();
        totalscoretemp = GetChildComponent<Text>("main/score/total/tempscore");
        enemy = GetChildComponent<Image>("main/enemy/monster");
        enemyname = GetChildComponent<Text>("main/enemy/name");

        // The restart action is bound to the cancelbtn child and quit to confirmbtn.
        restartbtn = GetChildComponent<Button>("btns/cancelbtn");
        restartbtn.onClick.AddListener(()=> { Restart(); });
        quitbtn = GetChildComponent<Button>("btns/confirmbtn");
        quitbtn.onClick.AddListener(()=> { Quit(); });
        ad = GetChildComponent<Button>("btns/ad");
        ad.onClick.AddListener(() => { Ad(); });

        doTweenId = "defeat";
    }

    protected override void ViewBind()
    {
        base.ViewBind();
        RegisterAction(typeof(DefeatViewAction).Name);
    }

    protected override void OnInit()
    {
        base.OnInit();

        characterData = (CharacterData)LevelManager.Instance.Players[0].Data;
        // oldTotalScore keeps the balance from before this run's payout. The animations and the
        // ad bonus all count up from it.
        oldTotalScore = ES3.Load<int>("SpaceEssence");
        totalscore.text = oldTotalScore.ToString();

        // The artifact count is written back to GameManager before the reward formula and
        // ScoreAnimation read it.
        GameManager.Instance.GainArtifactCount = ArtifactManager.Instance.Content.Count;

        // Random.Range with ints excludes its max, so +1 makes Max a possible roll; Min 5 and Max
        // 8 give 5 to 8.
        reward_passroom = UnityEngine.Random.Range(GameConstants.Score_PassRoom_Min, GameConstants.Score_PassRoom_Max + 1);
        reward_defeatboss = UnityEngine.Random.Range(GameConstants.Score_DefeatBoss_Min, GameConstants.Score_DefeatBoss_Max + 1);
        reward_gainartifact = UnityEngine.Random.Range(GameConstants.Score_GainArtifact_Min, GameConstants.Score_GainArtifact_Max + 1);
        // Example: 3 rooms at 6, 1 boss at 50 and 2 artifacts at 20 give 18 + 50 + 40 = 108.
        reward = GameManager.Instance.PassRoomCount * reward_passroom + GameManager.Instance.DefeatBossCount * reward_defeatboss + GameManager.Instance.GainArtifactCount * reward_gainartifact;
        // The balance is saved here, before any animation runs, so leaving the view early still
        // keeps the payout; a zero reward leaves the stored value as it is.
        if (reward > 0)
        {
            ES3.Save<int>("SpaceEssence", oldTotalScore + reward);
        }

        StartCoroutine(ScoreAnimation());
    }

    public void UpdateEnemy(EnemyData enemyData)
    {
        // With no enemy data the icon is hidden and a fixed label is shown in place of a name.
        if (enemyData != null)
        {
            enemy.enabled = true;
            enemy.sprite = enemyData.Icon;
            enemy.SetNativeSize();
            enemyname.text = enemyData.Name;
        }
        else
        {
            enemy.enabled = false;
            enemyname.text = "陷阱";
        }
    }


    IEnumerator ScoreAnimation()
    {
        score = 0;

        // A zero count still waits 0.5 s twice, so each row takes visible time before the next one
        // starts.
        if (GameManager.Instance.PassRoomCount == 0)
        {
            yield return new WaitForSeconds(0.5f);
            roomcount.text = "0";
            yield return new WaitForSeconds(0.5f);
            roomscore.text = "0";
        }
        else
        {
            yield return new WaitForSeconds(0.5f);
            score += GameManager.Instance.PassRoomCount * reward_passroom;
            // The count text rises by one per frame, so a count of 4 takes 4 frames.
            float times = GameManager.Instance.PassRoomCount;
            float delta = 1;
            float shown = 0;
            for (int x = 0; x < times; x++)
            {
                shown += delta;
                roomcount.text = shown.ToString();
                yield return new WaitForEndOfFrame();
            }

            yield return new WaitForSeconds(0.5f);
            times = 10;
            // Float division spreads the row's score over 10 frames; 3 rooms at 7 make 21, so each
            // frame adds 2.1 and the text shows the rounded sum.
            delta = GameManager.Instance.PassRoomCount * reward_passroom / times;
            shown = 0;

            for (int x = 0; x < times; x++)
            {
                shown += delta;
                roomscore.text = Mathf.RoundToInt(shown).ToString();
                yield return new WaitForEndOfFrame();
            }
            // The exact product is written after the loop so float steps can't leave the text one
            // off.
            roomscore.text = (GameManager.Instance.PassRoomCount * reward_passroom).ToString();
            // The "+score" text includes every row finished so far, not just this one.
            totalscoretemp.text = "+" + score;
        }

        if (GameManager.Instance.DefeatBossCount == 0)
        {
            yield return new WaitForSeconds(0.5f);
            bosscount.text = "0";
            yield return new WaitForSeconds(0.5f);
            bossscore.text = "0";
        }
        else
        {
            yield return new WaitForSeconds(0.5f);
            score += GameManager.Instance.DefeatBossCount * reward_defeatboss;
            float times = GameManager.Instance.DefeatBossCount;
            float delta = 1;
            float shown = 0;
            for (int x = 0; x < times; x++)
            {
                shown += delta;
                bosscount.text = shown.ToString();
                yield return new WaitForEndOfFrame();
            }

            yield return new WaitForSeconds(0.5f);
            times = 10;
            delta = GameManager.Instance.DefeatBossCount * reward_defeatboss / times;
            shown = 0;

            for (int x = 0; x < times; x++)
            {
                shown += delta;
                bossscore.text = Mathf.RoundToInt(shown).ToString();
                yield return new WaitForEndOfFrame();
            }
            bossscore.text = (GameManager.Instance.DefeatBossCount * reward_defeatboss).ToString();
            totalscoretemp.text = "+" + score;
        }

        if (GameManager.Instance.GainArtifactCount == 0)
        {
            yield return new WaitForSeconds(0.5f);
            artifactcount.text = "0";
            yield return new WaitForSeconds(0.5f);
            artifactscore.text = "0";
        }
        else
        {
            yield return new WaitForSeconds(0.5f);
            score += GameManager.Instance.GainArtifactCount * reward_gainartifact;
            float times = GameManager.Instance.GainArtifactCount;
            float delta = 1;
            float shown = 0;
            for (int x = 0; x < times; x++)
            {
                shown += delta;
                artifactcount.text = shown.ToString();
                yield return new WaitForEndOfFrame();
            }

            yield return new WaitForSeconds(0.5f);
            times = 10;
            delta = GameManager.Instance.GainArtifactCount * reward_gainartifact / times;
            shown = 0;

            for (int x = 0; x < times; x++)
            {
                shown += delta;
                artifactscore.text = Mathf.RoundToInt(shown).ToString();
                yield return new WaitForEndOfFrame();
            }
            artifactscore.text = (GameManager.Instance.GainArtifactCount * reward_gainartifact).ToString();
            totalscoretemp.text = "+" + score;
        }

        // When nothing was earned the total animation is skipped and the ad button appears right
        // away.
        if(score > 0)
        {
            yield return new WaitForSeconds(0.5f);
            StartCoroutine(TotalScoreAnimation(score));
        }
        else
        {
            ad.gameObject.SetActive(true);
        }

    }

    IEnumerator TotalScoreAnimation(int deltascore)
    {
        totalscoreDotween.enabled = true;
        // The gain text moves up 40 units and fades over one second while the total counts up over
        // 10 frames alongside it.
        totalscoretemp.transform.DOLocalMoveY(40, 1);
        totalscoretemp.DOFade(0, 1);
        // Counting starts at the pre-payout balance, matching the text set in OnInit.
        float shown = oldTotalScore;
        float times = 10;
        float delta = deltascore / times;

        for (int x = 0; x < times; x++)
        {
            shown += delta;
            totalscore.text = Mathf.RoundToInt(shown).ToString();
            yield return new WaitForEndOfFrame();
        }
        // The exact final value removes float drift; the ad button is enabled only after the count
        // ends.
        totalscore.text = (oldTotalScore + deltascore).ToString();
        totalscoreDotween.enabled = false;
        ad.gameObject.SetActive(true);
    }

    IEnumerator AdTotalScoreAnimation(int deltascore)
    {
        // Starts where TotalScoreAnimation ended, old + reward, and adds reward again over 10
        // frames to end at old + 2 × reward; old 500 and reward 108 run from 608 to 716.
        float shown = oldTotalScore + deltascore;
        float times = 10;
        float delta = deltascore / times;

        for (int x = 0; x < times; x++)
        {
            shown += delta;
            totalscore.text = Mathf.RoundToInt(shown).ToString();
            yield return new WaitForEndOfFrame();
        }
        totalscore.text = (oldTotalScore + deltascore * 2).ToString();
    }

    /// <summary>
    /// Restart and Quit differ only in the Destroy argument, the engine event type and the scene
    /// loaded.
    /// </summary>
    private void Restart()
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_UI_Click);
        Destroy(true);
        Singleton<UINotify>.Get().SendNotification(UIEvent.CloseView);
        TopDownEngineEvent.Trigger(TopDownEngineEventTypes.Restart, null);
        Singleton<LoadingManager>.Get().LoadLoadingScene("scene_game");
    }

    private void Quit()
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_UI_Click);
        Destroy(false);
        Singleton<UINotify>.Get().SendNotification(UIEvent.CloseView);
        TopDownEngineEvent.Trigger(TopDownEngineEventTypes.Quit, null);
        Singleton<LoadingManager>.Get().LoadLoadingScene("scene_colony");
    }

    public void Ad()
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_UI_Click);
        AdManager.Get().PlayRewardVideo(() =>
        {
            // Saving old + 2 × reward overwrites the OnInit save with the doubled gain; with zero
            // reward nothing is saved or animated, but the button is still hidden so it can't be
            // pressed again.
            if (reward > 0)
            {
                StartCoroutine(AdTotalScoreAnimation(reward));
                ES3.Save<int>("SpaceEssence", oldTotalScore + reward * 2);
            }
            ad.gameObject.SetActive(false);

        });
    }
}
