/*
 * Runs the main menu screen. On Start it loads the saved currencies, level, stat points, rebirth
 * cost and rank data from PlayerPrefs and shows them in the UI, then starts coroutines that fade
 * the scene cover and tick once per second. TimeCheck and RewardTimer share RewardTime, ReFillTime
 * and CurrentTime. Each second they clear the rank-reward flag, roll the reward deadline forward
 * to the next 6:00 or 18:00, and refill Bamboo and Key on GM toward their caps. The button
 * handlers spend RP and write the results straight back to PlayerPrefs. The Gold and RP properties
 * clamp their value and refresh their label on every assignment.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.UI;
using System;
using Vibration;

using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class MainManager : MonoBehaviour
{
    /// <summary>
    /// Local clock time, refreshed at the start of every TimeCheck and RewardTimer tick and read by
    /// both.
    /// </summary>
    public DateTime CurrentTime;
    /// <summary>
    /// Raw DateTime.ToBinary value parsed from the "RewardTime" string key.
    /// </summary>
    public long RewardTimeLong;
    public DateTime RewardTime;
    public TimeSpan CompareTime;
    public GameObject RewardWindow;
    public Text RewardTimeLeft;
    /// <summary>
    /// Deadline of the next Bamboo/Key refill, saved under "ReFillTime" as a ToBinary string.
    /// </summary>
    public DateTime ReFillTime;
    public long ReFillTimeLong;
    /// <summary>
    /// Minutes between refills. It is truncated to int and used as a divisor, so it must be at
    /// least 1.
    /// </summary>
    public double RefillCoolTime;
    public Text ReFillTimeTxt;
    public DateTime   CalenderTime;
    public long CalenderTimeLong;
    public DateTime KeyReFillTime;
    public long KeyReFillTimeLong;
    public int ReFill = 0;

    public GameObject BambooStore;
    public GameObject KeyStore;
    public GameObject Button_Rebirth;
    public GameObject Button_Plus;

    public int CalenderCheck;
    public int AppRatingCheck = 0;
    public GameObject AppRatingMenu;

    public GameManager GM;
    public Text Txt_Gold;
    public Text Txt_RP;
    public Text Txt_Bamboo;
    public Text Txt_Key;
    public GameObject CalenderAlert;
    public Image SceneCover;
    public bool SceneCoverState;
    public GameObject BoxAlert;
    public int[] BoxCount;

    public ButtonSoundManager BSM;
    public AudioSource UIAS;
    public AudioClip[] UIAC;

    /// <summary>
    /// Private copy of the saved level, set only in Start and CheatLvUp.
    /// </summary>
    int Lv;
    public Text LvTxt;
    int StatPoint;
    public Text StatPointTxt;
    public Sprite WhiteCover;

    public int RebirthCount;
    public int NeedLevel;
    public int NeedRP;

    public bool DevelopMode;
    public GameObject FieldBox;

    public GameObject obj_donation;
    public GameObject obj_thanks;
    
    public GameObject obj_reply_alba_popup;
    
    public void GoToApp()
    {
        // The flag is saved first so PopUp.instance reads the stored value back rather than a
        // separate copy.
        PlayerPrefs.SetInt("reply_alba_clicked", 1);
        PopUp.instance.reply_alba_clicked = PlayerPrefs.GetInt("reply_alba_clicked");
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.valsalin.replyalba");
        
        // The popup closes once the store page has been requested.
        obj_reply_alba_popup.SetActive(false);
    }

    private void Awake()
    {
        // Runs in Awake, so the frame cap is in place before any Start method.
        Application.targetFrameRate = 60;
    }

    private void Start()
    {
        // WaitForSeconds uses scaled time, so every timer coroutine here needs a time scale of 1
        // to advance in real seconds.
        Time.timeScale = 1f;
        // These assignments go through the properties, so the values are clamped and the labels
        // updated. The RP setter also writes back to PlayerPrefs.
        Gold = PlayerPrefs.GetInt("Gold");
        RP = PlayerPrefs.GetInt("RP");
        AppRatingCheck = PlayerPrefs.GetInt("AppRatingCheck");
        CurrentTime = System.DateTime.Now;

        RebirthCount = PlayerPrefs.GetInt("RebirthCount");
        // The rebirth level requirement grows by 5 per rebirth: 0 rebirths need 20, 3 need 35, and
        // 4 or more stay at 40.
        if (RebirthCount < 4)
        {
            NeedLevel = 20 + RebirthCount * 5;
        }
        if (RebirthCount >= 4)
        {
            NeedLevel = 40;
        }
        // The RP cost grows quadratically: 0 rebirths cost 750, 1 costs 900, 2 cost 1250 and 3
        // cost 1800.
        NeedRP = 750 + RebirthCount * (50 + RebirthCount * 100);

        Lv = PlayerPrefs.GetInt("Lv");
        LvTxt.text = string.Format("{0}", Lv);
        // The rebirth button is only shown here, never hidden. Rebirth itself checks RP but not
        // NeedLevel.
        if (Lv >= NeedLevel)
        {
            Button_Rebirth.SetActive(true);
        }

        StatPoint = PlayerPrefs.GetInt("StatPoint");
        StatPointTxt.text = string.Format("{0}", StatPoint);

        if (StatPoint > 0)
        {
            Button_Plus.SetActive(true);
        }

        // The cover starts fully opaque near-black, so _SceneOpen fades it out from alpha 1.
        SceneCover.color = new Color(0.1f,0.1f,0.1f,1);
        StartCoroutine("SceneOpen");


        // On first run Bamboo is seeded with GM.BambooOrigin, the full cap. Later runs use the
        // saved count.
        if (PlayerPrefs.HasKey("Bamboo"))
        {
            GM.Bamboo = PlayerPrefs.GetInt("Bamboo");
        }
        else
        {
            PlayerPrefs.SetInt("Bamboo", GM.BambooOrigin);
            GM.Bamboo = PlayerPrefs.GetInt("Bamboo");
        }
        Txt_Bamboo.text = string.Format("x{0}", GM.Bamboo);

        GM.Key = PlayerPrefs.GetInt("Key");
        Txt_Key.text = string.Format("{0}/7", GM.Key);

        // Restores the refill deadline from its binary string. It must be set before RewardTimer's
        // first tick subtracts from it.
        ReFillTimeLong = Convert.ToInt64(PlayerPrefs.GetString("ReFillTime"));
        ReFillTime = DateTime.FromBinary(ReFillTimeLong);
        // Both coroutines restart themselves every second for as long as this object lives.
        StartCoroutine("TimeCheck");
        StartCoroutine("RewardTimer");


        if (PlayerPrefs.HasKey("top_rank"))
        {
            GM.top_rank = PlayerPrefs.GetInt("top_rank");
        }
        else
        {
            PlayerPrefs.SetInt("top_rank", 0);
            GM.top_rank = PlayerPrefs.GetInt("top_rank");
        }

        GM.top_rank = PlayerPrefs.GetInt("top_rank");

        // top_rank indexes both RankImgs and RankTxts, so it must stay within both arrays'
        // lengths.
        GM.RankIcons[0].sprite = GM.RankImgs[GM.top_rank];
        GM.RankTxt.text = GM.RankTxts[GM.top_rank];


        // A positive GM.Rank opens the reward window and may raise the best rank. Rank is then
        // zeroed and RankReward set to 1, so this block skips on a later Start unless Rank becomes
        // positive again.
        if (GM.Rank > 0)
        {

            RewardWindow.SetActive(true);
            GM.RankIcons[1].sprite = GM.RankImgs[0];

            if (PlayerPrefs.HasKey("top_rank"))
            {
                GM.top_rank = PlayerPrefs.GetInt("top_rank");
            }
            else
            {
                PlayerPrefs.SetInt("top_rank", 0);
                GM.top_rank = PlayerPrefs.GetInt("top_rank");
            }

            // Example: with top_rank 2 and Rank 4, top_rank becomes 4 and the best-rank icon and
            // text switch to entry 4.
            if (GM.Rank > GM.top_rank)
            {
                PlayerPrefs.SetInt("top_rank", GM.Rank);
                GM.top_rank = PlayerPrefs.GetInt("top_rank");
                GM.RankIcons[0].sprite = GM.RankImgs[GM.top_rank];
                GM.RankTxt.text = GM.RankTxts[GM.top_rank];
            }

            PlayerPrefs.SetInt("Rank", 0);
            GM.Rank = PlayerPrefs.GetInt("Rank");

            PlayerPrefs.SetInt("RankReward", 1);
            GM.RankReward = PlayerPrefs.GetInt("RankReward");


       }

        //EndlessRestart
        if (PlayerPrefs.GetInt("ReStartEndless") == 1)
        {
            // A saved ReStartEndless of 1 starts endless mode at once. The flag is then cleared so
            // it triggers only on this load.
            GM.SE.EndlessStart();
            PlayerPrefs.SetInt("ReStartEndless", 0);
        }

        if (PlayerPrefs.GetInt("ReStartStage") == 1)
        {
            // The stage number must be assigned before StageStart runs. The flag is cleared
            // afterwards, as with the endless restart.
            GM.SE.Stage = PlayerPrefs.GetInt("ReStartStageNum");
            GM.SE.StageStart();
            PlayerPrefs.SetInt("ReStartStage", 0);
        }


        GM.TM.TutorialArrow();

        // Range's int upper bound is exclusive, so the values are 0–2 and the field box is
        // attempted one time in three.
        int FieldBoxRandomCheck = UnityEngine.Random.Range(0, 3);
        if (FieldBoxRandomCheck == 0)
        {
          StartCoroutine("FieldBoxReady");
        }


    }

    /// <summary>
    /// Polls every 0.5 s by restarting itself until the rewarded-video placement reports ready,
    /// then shows FieldBox. It keeps polling for as long as the ad is not ready.
    /// </summary>
    IEnumerator FieldBoxReady()
    {
        yield return new WaitForSeconds(0.5f);

        if (Advertisement.IsReady("extraRewardedVideo") )
        {
            FieldBox.SetActive(true);
        }
        else
        {
            StartCoroutine("FieldBoxReady");
        }
 
    }


    private void Update()
    {
        
    }

    private int _Gold;
    public int Gold
    {
        get
        {
            return _Gold;
        }
        set
        {
            // Clamps to 0..9999999, so an overspend stops at 0 and large grants stop at the cap.
            // Unlike RP, this setter does not save, so callers write "Gold" themselves.
            _Gold = Mathf.Clamp(value, 0, 9999999);
            Txt_Gold.text = string.Format("{0}", _Gold);
        }
    }

    private int _RP;
    public int RP
    {
        get
        {
            return _RP;
        }
        set
        {
            _RP = Mathf.Clamp(value, 0, 9999999);
            Txt_RP.text = string.Format("{0}", _RP);
            // RP saves on every assignment, so callers' own SetInt("RP") calls write the same
            // value again.
            PlayerPrefs.SetInt("RP", RP);
        }
    }

    /// <summary>
    /// Re-reads both balances from PlayerPrefs so the labels match whatever is currently saved.
    /// </summary>
    public void RefreshMoney()
    {
        RP = PlayerPrefs.GetInt("RP");
        Gold = PlayerPrefs.GetInt("Gold");
    }

    public void CheatRP()
    {
        // Adds 100000 to each balance. The setters still clamp the totals at 9999999.
        RP += 100000;
        Gold += 100000;
        PlayerPrefs.SetInt("RP", RP);
        PlayerPrefs.SetInt("Gold", Gold);
    }

    public void ClearData()
    {
        // Wipes every saved key, so the title scene reloads with every value back at its default.
        PlayerPrefs.DeleteAll();
        SceneManager.LoadScene("Scene_Title");
    }
    
    public void ClearMoney()
    {
        PlayerPrefs.SetInt("RP", 0);
        PlayerPrefs.SetInt("Gold", 0);
        RP = PlayerPrefs.GetInt("RP");
        Gold = PlayerPrefs.GetInt("Gold");
    } 

    public void CheatStage()
    {
        // Marks 150 stages cleared and reloads the play scene so the new value is read.
        PlayerPrefs.SetInt("ClearStage", 150);
        SceneManager.LoadScene("Scene_Play");
    }


    /// <summary>
    /// Mirrors a level-up. It raises Lv and TotalLevel, grants one Box0, zeroes EXP, plays the
    /// effects and level-up sound, and recomputes the EXP needed.
    /// </summary>
    public void CheatLvUp()
    {
        Lv ++;
        PlayerPrefs.SetInt("Lv", Lv);
        LvTxt.text = string.Format("{0}", Lv);
        GM.PM.EXP = 0;

        // Lv is reloaded after the save, so it matches the stored value before the ExpOrigin
        // formula uses it.
        Lv = PlayerPrefs.GetInt("Lv");

        int TempInt = PlayerPrefs.GetInt("TotalLevel");
        TempInt ++;
        PlayerPrefs.SetInt("TotalLevel", TempInt);

        int TempBox = PlayerPrefs.GetInt("Box0");
        TempBox ++;
        PlayerPrefs.SetInt("Box0", TempBox);
        
        GM.Eff_Circle.Play();
        GM.Eff_Light.Play();

        GM.MM.UIAS.clip =  GM.PM.LevelUpSound;
        GM.MM.UIAS.Play();

        PlayerPrefs.SetInt("Exp", GM.PM.EXP);

        if (Lv < 30)
        {
            // Example: at Lv 10 the next level needs 1000 + 10 × (500 + 1500) = 21000, and at Lv
            // 29 it needs 141650. From Lv 30 the need is fixed at 151000.
            GM.PM.ExpOrigin = 1000 + Lv * (500 + Lv * 150);
        }
        else
        {
            GM.PM.ExpOrigin = 151000;
        }
    }

    

    /// <summary>
    /// Both methods start their fade coroutine by name, so each call begins a new self-repeating
    /// chain.
    /// </summary>
    public void SceneOpen()
    {
        StartCoroutine("_SceneOpen");

    }

    public void SceneClose()
    {
        StartCoroutine("_SceneClose");
    }

    public void BuyBamboo()
    {
        // If RP is short, nothing happens and the store stays open.
        if (RP >= GM.BambooPrice)
        {
            RP -= GM.BambooPrice;
            PlayerPrefs.SetInt("RP", RP);
            // Adds a full BambooOrigin without capping, so a purchase can push Bamboo past the
            // refill cap. For example, with an origin of 5, a count of 3 becomes 8.
            GM.Bamboo += GM.BambooOrigin;
            PlayerPrefs.SetInt("Bamboo", GM.Bamboo);
            Txt_Bamboo.text = string.Format("x{0}", GM.Bamboo);
            BSM.ClickBuy();
            BambooStore.SetActive(false);
        }
    }



    public void BuyKey()
    {
        if (RP >= GM.KeyPrice)
        {
            RP -= GM.KeyPrice;
            PlayerPrefs.SetInt("RP", RP);
            GM.Key += GM.KeyOrigin;
            PlayerPrefs.SetInt("Key", GM.Key);
            // The label always shows the count over 7, whatever GM.KeyOrigin is.
            Txt_Key.text = string.Format("{0}/7", GM.Key);
            BSM.ClickBuy();
            KeyStore.SetActive(false);
        }
    }

    /// <summary>
    /// Lowers alpha by 0.1 every 0.05 s, about ten steps (0.5 s) from fully opaque, then sets
    /// SceneCoverState false and deactivates the cover. The first step also turns the colour to
    /// pure black.
    /// </summary>
    IEnumerator _SceneOpen()
    {
        float Alpha = SceneCover.color.a;
        SceneCover.color = new Color(0, 0, 0, Alpha - 0.1f);

        yield return new WaitForSeconds(0.05f);

        if (SceneCover.color.a > 0)
        {
            StartCoroutine("_SceneOpen");
        }
        else
        {
            SceneCoverState = false;
            SceneCover.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Raises alpha by 0.1 every 0.05 s until it reaches 1, then sets SceneCoverState true.
    /// </summary>
    IEnumerator _SceneClose()
    {
        float Alpha = SceneCover.color.a;
        SceneCover.color = new Color(0.1f, 0.1f, 0.1f, Alpha + 0.1f);

        yield return new WaitForSeconds(0.05f);

        if (SceneCover.color.a < 1f)
        {
            StartCoroutine("_SceneClose");
        }
        else
        {
            SceneCoverState = true;
        }

    }

    /// <summary>
    /// Activates the cover, swaps to the white sprite and fades it to opaque white, then loads
    /// Scene_Play. Rebirth uses it to leave the menu.
    /// </summary>
    IEnumerator _WhiteSceneClose()
    {
        SceneCover.gameObject.SetActive(true);
        float Alpha = SceneCover.color.a;
        SceneCover.sprite = WhiteCover;
        SceneCover.color = new Color(1f, 1f, 1f, Alpha + 0.1f);

        yield return new WaitForSeconds(0.05f);

        if (SceneCover.color.a < 1f)
        {
            StartCoroutine("_WhiteSceneClose");
        }
        else
        {
            SceneManager.LoadScene("Scene_Play");
        }

    }

    /// <summary>
    /// Reloads RewardTime from PlayerPrefs every second, so values saved by RewardTimer are picked
    /// up. Past the deadline it clears only the saved RankReward flag; GM.RankReward is left as it
    /// is.
    /// </summary>
    IEnumerator TimeCheck()
    {

        CurrentTime = System.DateTime.Now;

        RewardTimeLong = Convert.ToInt64(PlayerPrefs.GetString("RewardTime"));
        RewardTime = DateTime.FromBinary(RewardTimeLong);
        CompareTime = RewardTime - CurrentTime;

        if (CompareTime.TotalSeconds <= 0)
        {
            if (GM.RankReward == 1)
            {
                PlayerPrefs.SetInt("RankReward", 0);
            }
        }

        yield return new WaitForSeconds(1f);
        StartCoroutine("TimeCheck");
    }

    IEnumerator RewardTimer()
    {
        CurrentTime = System.DateTime.Now;
        CompareTime = RewardTime - CurrentTime;
        // Hours ignores whole days, so 1 day 2 hours left shows as 2:0:0. A passed deadline shows
        // negative parts.
        RewardTimeLeft.text = string.Format("{0}:{1}:{2}", CompareTime.Hours, CompareTime.Minutes, CompareTime.Seconds);

        yield return new WaitForSeconds(1f);

        // Uses the CompareTime computed before the one-second wait, so deadline handling can lag
        // the display by a tick.
        if (CompareTime.TotalSeconds <= 0f)
        {

            if (GM.RankReward == 0)
            {
                if (CurrentTime >= RewardTime)
                {
                    // A pending rank at the deadline is paid out as the reward window. Rank is
                    // then zeroed and RankReward set to 1, which also allows the rollover below on
                    // this same tick.
                    if (GM.Rank > 0)
                    {
                            RewardWindow.SetActive(true);
                            GM.RankIcons[0].sprite = GM.RankImgs[0];
                            GM.RankIcons[1].sprite = GM.RankImgs[0];
                            GM.RankTxt.text = GM.RankTxts[0];
                            PlayerPrefs.SetString("RewardTime", RewardTime.ToBinary().ToString());
                            PlayerPrefs.SetInt("Rank", 0);
                            GM.Rank = PlayerPrefs.GetInt("Rank");
                            PlayerPrefs.SetInt("RankReward", 1);
                            GM.RankReward = PlayerPrefs.GetInt("RankReward");
                    }

                    PlayerPrefs.SetInt("CalenderCheck", 0);
                }

                // Rolls the deadline forward one step per tick: before 6:00 it moves to 6:00
                // today, from 6 to 17 it moves to 18:00 today, and from 18:00 on it moves to the
                // old deadline plus 12 h. Example: a deadline of yesterday 6:00 checked at 20:00
                // becomes yesterday 18:00, then today 6:00, then today 18:00, then tomorrow 6:00
                // over four ticks.
                if (GM.Rank == 0 && CurrentTime > RewardTime)
                {

                    if (CurrentTime.Hour < 6)
                    {
                        RewardTime = new DateTime(CurrentTime.Year, CurrentTime.Month, CurrentTime.Day, 6, 0, 0);
                    }
                    if (6 <= CurrentTime.Hour && CurrentTime.Hour < 18)
                    {
                        RewardTime = new DateTime(CurrentTime.Year, CurrentTime.Month, CurrentTime.Day, 18, 0, 0);
                    }
                    if (18 <= CurrentTime.Hour && CurrentTime.Hour < 24)
                    {
                        RewardTime = RewardTime.AddHours(12);
                    }
                    PlayerPrefs.SetString("RewardTime", RewardTime.ToBinary().ToString());
                }

            }

            Txt_Bamboo.text = string.Format("x{0}", GM.Bamboo);

            Txt_Key.text = string.Format("{0}/7", GM.Key);

        }


        // The label uses only Minutes and Seconds, so a wait of an hour or more shows only its
        // remainder.
        TimeSpan LeftTime = ReFillTime - CurrentTime;

        if (GM.Bamboo < GM.BambooOrigin || GM.Key < GM.KeyOrigin)
        {
            ReFillTimeTxt.text = string.Format("{0:00}:{1:00}", LeftTime.Minutes, LeftTime.Seconds);
        }
        else
        {
            ReFillTimeTxt.text = "FULL";
        }


        if (LeftTime.TotalSeconds <= 0)
        {
            if (GM.Bamboo < GM.BambooOrigin)
            {
                TimeSpan CoolTime = CurrentTime - ReFillTime;
                // The cast applies to TotalMinutes before the division. Example: with a 10-minute
                // cooldown and a deadline passed 25 minutes ago, 25 / 10 + 1 = 3 units are added,
                // capped at BambooOrigin.
                int FillBamboo = (int)CoolTime.TotalMinutes / (int)RefillCoolTime + 1;
                if (FillBamboo + GM.Bamboo > GM.BambooOrigin)
                {
                    GM.Bamboo = GM.BambooOrigin;
                }
                else
                {
                    GM.Bamboo = GM.Bamboo + FillBamboo;
                }

                PlayerPrefs.SetInt("Bamboo", GM.Bamboo);
                Txt_Bamboo.text = string.Format("x{0}", GM.Bamboo);
            }

            if (GM.Key < GM.KeyOrigin)
            {
                TimeSpan CoolTime = CurrentTime - ReFillTime;
                // Keys use the same elapsed-time formula and cap rule as Bamboo, against
                // KeyOrigin.
                int FillKey = (int)CoolTime.TotalMinutes / (int)RefillCoolTime + 1;

                if (FillKey + GM.Key > GM.KeyOrigin)
                {
                    GM.Key = GM.KeyOrigin;
                }
                else
                {
                    GM.Key = GM.Key + FillKey;
                }

                PlayerPrefs.SetInt("Key", GM.Key);
                Txt_Key.text = string.Format("{0}/7", GM.Key);
            }

            // The next deadline counts from now, not from the old deadline, so leftover minutes
            // are dropped. This also runs when both resources are full, so the deadline keeps
            // moving forward.
            ReFillTime = CurrentTime.AddMinutes(RefillCoolTime);
            PlayerPrefs.SetString("ReFillTime", ReFillTime.ToBinary().ToString());

        }
        StartCoroutine("RewardTimer");
    }

    /// <summary>
    /// Checks only RP. It spends NeedRP, adds one stat point, resets the saved Lv to 1 and Exp to
    /// 0, and increments RebirthCount. The white fade then reloads Scene_Play, where the new values
    /// are read.
    /// </summary>
    public void Rebirth()
    {
        if (RP >= NeedRP)
        {
            RP -= NeedRP;
            PlayerPrefs.SetInt("RP", RP);
            StatPoint = PlayerPrefs.GetInt("StatPoint") + 1;
            PlayerPrefs.SetInt("StatPoint", StatPoint);
            PlayerPrefs.SetInt("Lv", 1);
            PlayerPrefs.SetInt("Exp", 0);
            RebirthCount++;
            PlayerPrefs.SetInt("RebirthCount", RebirthCount);

            StartCoroutine("_WhiteSceneClose");
        }
    }


    /// <summary>
    /// Reports 100% progress for the achievement matching the current best rank; ranks outside 1–6
    /// report nothing. It also reports the first-clear achievement and each owned skin's
    /// achievement.
    /// </summary>
    public void AcivementCheck()
    {
        switch (GM.top_rank)
        {
            case 1:
                Social.ReportProgress("ACHIEVEMENT_ID_RANK_1", 100f, (bool success) =>
                {
                    success = true;
                });
                break;
            case 2:
                Social.ReportProgress("ACHIEVEMENT_ID_RANK_2", 100f, (bool success) =>
                {
                    success = true;
                });
                break;
            case 3:
                Social.ReportProgress("ACHIEVEMENT_ID_RANK_3", 100f, (bool success) =>
                {
                    success = true;
                });
                break;
            case 4:
                Social.ReportProgress("ACHIEVEMENT_ID_RANK_4", 100f, (bool success) =>
                {
                    success = true;
                });
                break;
            case 5:
                Social.ReportProgress("ACHIEVEMENT_ID_RANK_5", 100f, (bool success) =>
                {
                    success = true;
                });
                break;
            case 6:
                Social.ReportProgress("ACHIEVEMENT_ID_RANK_6", 100f, (bool success) =>
                {
                    success = true;
                });
                break;

        }


        if (GM.ClearStage >= 1)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_FIRST_CLEAR", 100f, (bool success) =>
            {
                success = true;
            });
        }


        if (PlayerPrefs.GetInt("Have_Skin1") == 1)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_SKIN_1", 100f, (bool success) =>
            {
                success = true;
            });

        }

        if (PlayerPrefs.GetInt("Have_Skin2") == 1)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_SKIN_2", 100f, (bool success) =>
            {
                success = true;
            });

        }
    }


    /// <summary>
    /// Submits the saved TotalLevel and TotalKill totals to two leaderboards through the active
    /// social platform.
    /// </summary>
    public void RankingCheck()
    {
        Social.Active.ReportScore(PlayerPrefs.GetInt("TotalLevel"), "LEADERBOARD_ID_TOTAL_LEVEL", (bool success) =>
        {
            success = true;
        });

        Social.Active.ReportScore(PlayerPrefs.GetInt("TotalKill"), "LEADERBOARD_ID_KILLER", (bool success) =>
        {
            success = true;
        });
    }


    private void AdCheck()
    {
    }

}
