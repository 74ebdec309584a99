/*
 * Builds the result screen when enabled, branching on GameManager's state. On a clear it draws
 * stars one by one, applies stage-specific rewards and buttons, and sometimes offers an optional
 * ad. On a game over it shows the fail panel; in endless mode it instead counts gold and kills up
 * and shows the rank. The restart and next-stage buttons add the run's kills to the saved total,
 * set restart values in PlayerPrefs and reload the play scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
public class ResultManager : MonoBehaviour
{
    public GameObject[] Starts;
    public Text NoDamage, FullCombo;
    public GameManager GM;
    public GameObject ClearUI, FailedUI, OverUI, ExtraAds, RewardBoard;
    public ParticleSystem[] Eff_Reward;
    public Image RankImg;
    public int StarCount;

    public Text GoldTxt;
    public Text KillTxt;
    public AudioSource AS;
    public AudioClip[] StarSound;

    private int Gold, Kill;
    void OnEnable()
    {
        // Both outcomes use clip index 2, played once without looping.
        GM.BackGroundAS.loop = false;
        if (GM.GS == GameState.Clear)
            GM.BackGroundAS.clip = GM.BackGroundAC[2];
        if (GM.GS == GameState.Over)
            GM.BackGroundAS.clip = GM.BackGroundAC[2];


        GM.BackGroundAS.Play();
               
        if (GM.GS == GameState.Clear)
        {
            ClearUI.SetActive(true);
            StartCoroutine("DrawStar");
            GameObject next = ClearUI.transform.Find("Button_NextStage").gameObject;
            
            // The first clear of stage 2 grants Have_Item1 once; stages 30, 60, 90 and 120 hide
            // the next-stage button.
            switch(GM.Stage)
            {
                case 2:
                    int HaveCorn = PlayerPrefs.GetInt("Have_Item1");
                    if(HaveCorn == 0)
                    {
                        PlayerPrefs.SetInt("Have_Item1", 1);
                        RewardBoard.SetActive(true);                        
                        Eff_Reward[0].Play();
                        Eff_Reward[1].Play();
                    }
                    break;
                case 30:
                    next.SetActive(false);
                    break;
                case 60:
                    next.SetActive(false);
                    break;
                case 90:
                    next.SetActive(false);
                    break;
                case 120:
                    next.SetActive(false);
                    break;
            }

            // One clear in three (roll 0 of 0–2) offers the ad, and only if the placement is
            // ready; an endless game over uses one in two.
            int CanShow = Random.Range(0, 3);
            if(CanShow == 0)
            {
                if (Advertisement.IsReady("extraRewardedVideo"))
                {
                    ExtraAds.SetActive(true);
                }
            }
            
        }
        if (GM.GS == GameState.Over)
        {
            // Any other WaveState on game over shows no panel.
            if (GM.WS == WaveState.OneStage || GM.WS == WaveState.Jungle || GM.WS == WaveState.RunMode)
            {
                FailedUI.SetActive(true);
            }
            if(GM.WS == WaveState.Endless)
            {
                OverUI.SetActive(true);
                StartCoroutine("ResultGold");
                StartCoroutine("ResultKill");
                StartCoroutine("DrawRank");
                int CanShow = Random.Range(0, 2);
                if (CanShow == 0)
                {
                    if (Advertisement.IsReady("extraRewardedVideo"))
                    {
                        ExtraAds.SetActive(true);
                    }
                }                    
            }
        }
    }

    /// <summary>
    /// Jumps both counters to their final values; a running ResultGold or ResultKill then finds its
    /// target reached and stops.
    /// </summary>
    public void ResultSkip()
    {
        Gold = GM.InstanteGold;
        GoldTxt.text = string.Format("{0}", Gold);
        Kill = GM.KillCount;
        KillTxt.text = string.Format("{0}", Kill);
    }

    public void ReStart()
    {        
        if (GM.WS == WaveState.OneStage)
        {
            PlayerPrefs.SetInt("TotalKill", PlayerPrefs.GetInt("TotalKill") + this.GM.KillCount);
            // ReStartStageNum holds the current stage here, while NextStage stores stage + 1.
            PlayerPrefs.SetInt("ReStartStage", 1);
            PlayerPrefs.SetInt("ReStartStageNum", GM.Stage);
            GM.MM.SceneCover.gameObject.SetActive(true);
            GM.MM.SceneClose();
            SceneManager.LoadScene("Scene_Play");
        }
        if (GM.WS == WaveState.Endless)
        {
            PlayerPrefs.SetInt("TotalKill", PlayerPrefs.GetInt("TotalKill") + this.GM.KillCount);
            PlayerPrefs.SetInt("ReStartEndless", 1);
            GM.MM.SceneCover.gameObject.SetActive(true);
            GM.MM.SceneClose();
            SceneManager.LoadScene("Scene_Play");
        }
    }

    public void NextStage()
    {
        PlayerPrefs.SetInt("TotalKill", PlayerPrefs.GetInt("TotalKill") + this.GM.KillCount);
        PlayerPrefs.SetInt("ReStartStage", 1);
        PlayerPrefs.SetInt("ReStartStageNum", GM.Stage+1);
        GM.MM.SceneCover.gameObject.SetActive(true);
        GM.MM.SceneClose();
        SceneManager.LoadScene("Scene_Play");
    }

    /// <summary>
    /// Shows one star every 0.5 s until StarCount reaches StageRate, then after another 0.5 s shows
    /// the no-damage and full-combo labels. With StageRate 3 and a count starting at 0, stars
    /// appear at 0.5, 1.0 and 1.5 s and the labels at 2.0 s; at least one star always shows.
    /// </summary>
    IEnumerator DrawStar()
    {
        yield return new WaitForSeconds(0.5f);
        int StarSoundRandom = Random.Range(0, 3);
        AS.clip = StarSound[StarSoundRandom];
        AS.Play();
        Starts[StarCount].SetActive(true);
        StarCount++;
        if (StarCount < GM.StageRate)
        {
            StartCoroutine("DrawStar");
        }
        else
        {
            yield return new WaitForSeconds(0.5f);
            if (this.GM.NoDamage)
            {
                this.NoDamage.gameObject.SetActive(true);
            }
            if (this.GM.FullCombo)
            {
                this.FullCombo.gameObject.SetActive(true);
            }
        }        
    }

    IEnumerator DrawRank()
    {
        yield return new WaitForSeconds(0.5f);
        RankImg.gameObject.SetActive(true);
        // GM.Rank indexes RankImgs directly.
        RankImg.sprite = GM.RankImgs[GM.Rank];
    }

    /// <summary>
    /// Each call adds at most one and restarts itself after the wait, so the count advances by at
    /// most one per frame; 300 gold takes about 5 s at 60 fps.
    /// </summary>
    IEnumerator ResultGold()
    {
        if (Gold < GM.InstanteGold)
            Gold++;
        GoldTxt.text = string.Format("{0}", Gold);
        yield return new WaitForSeconds(0.01f);
        if (Gold < GM.InstanteGold)
        {
            StartCoroutine("ResultGold");
        }
    }
    IEnumerator ResultKill()
    {
        if (Kill < GM.KillCount)
            Kill++;
        KillTxt.text = string.Format("{0}", Kill);
        yield return new WaitForSeconds(0.01f);
        if (Kill < GM.KillCount)
        {
            StartCoroutine("ResultKill");
        }
    }
}
