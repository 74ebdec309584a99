/*
 * Title screen flow. On start it sets up saved timers and sound. The title button then opens the
 * language menu on first launch, or the play scene afterwards. Choosing a language opens an intro
 * cartoon, and its last page loads the play scene. First-launch defaults are written by
 * GameSetting, which sets "FirstStart" last so that later launches skip setup. Times are stored in
 * PlayerPrefs as DateTime.ToBinary strings.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TitleManager : MonoBehaviour {
    public GameObject Title;
    public GameObject Menu_Language;

    public GameObject Cartoon;
    public Image CartoonPage;
    public Sprite[] CartoonImgs;
    public int Page;

    int FirstStart;

    public System.DateTime CurrentTime;

    public long RewardTimeLong;
    public System.DateTime RewardTime;
    public System.TimeSpan CompareTime;
     public int RankReward;

    public double RefillCoolTime;

    public System.DateTime ReFillTime;
    public long ReFillTimeLong;

    public System.DateTime KeyReFillTime;

    void Start() {
        FirstStart = PlayerPrefs.GetInt("FirstStart");
        if (FirstStart == 0) {
            PlayerPrefs.SetInt("Sound", 1);
        }

        CurrentTime = System.DateTime.Now;
        // A missing or unparsable string leaves 0, and FromBinary(0) is the minimum DateTime. The
        // comparison then counts as expired.
        long.TryParse(PlayerPrefs.GetString("RewardTime"), out RewardTimeLong);
        RewardTime = System.DateTime.FromBinary(RewardTimeLong);
        CompareTime = RewardTime - CurrentTime;
        RankReward = PlayerPrefs.GetInt("RankReward");
        // Once the saved reward time has passed, a claimed rank reward (1) is reset so that it can
        // be earned again.
        if (CompareTime.TotalSeconds <= 0 && RankReward == 1) {
            PlayerPrefs.SetInt("RankReward", 0);
        }

        // This runs only once. It stores the next 06:00 as the calendar reset. For example, 14:30
        // gives tomorrow 06:00, and 03:00 gives today 06:00.
        if (PlayerPrefs.GetInt("FixCalenderTime") == 0) {
            System.DateTime ResetTime;
            if (6 <= CurrentTime.Hour && CurrentTime.Hour < 24) {
                ResetTime = new System.DateTime(CurrentTime.Year, CurrentTime.Month, CurrentTime.Day, 6, 0, 0).AddDays(1);
            } else {
                ResetTime = new System.DateTime(CurrentTime.Year, CurrentTime.Month, CurrentTime.Day, 6, 0, 0);
            }
            PlayerPrefs.SetString("CalenderTime", ResetTime.ToBinary().ToString());
            PlayerPrefs.SetInt("FixCalenderTime", 1);
        }

        if (PlayerPrefs.GetInt("Sound") == 0) {
            GetComponent<AudioSource>().volume = 0f;
        }

    }

    public void TitleButton() {
        Title.SetActive(false);
        // FirstStart was read in Start. 0 means setup has not run, so the player picks a language
        // before anything else.
        switch (FirstStart) {
            case 0:
                Menu_Language.SetActive(true);
                GameSetting();
                break;

            case 1:
                SceneManager.LoadScene("Scene_Play");
                break;
        }
    }

    /// <summary>
    /// Each language button stores its own index from 0 to 4, which the shop panels use as the
    /// InfoTable row.
    /// </summary>
    public void SelectEnglish() {
        Title.SetActive(false);
        PlayerPrefs.SetInt("Language", 0);
        Cartoon.SetActive(true);
        Menu_Language.SetActive(false);
    }
    public void SelectKorean() {
        Title.SetActive(false);
        PlayerPrefs.SetInt("Language", 1);
        Cartoon.SetActive(true);
        Menu_Language.SetActive(false);
    }
    public void SelectPortuguese() {
        Title.SetActive(false);
        PlayerPrefs.SetInt("Language", 2);
        Cartoon.SetActive(true);
        Menu_Language.SetActive(false);
    }
    public void Selectspanish() {
        Title.SetActive(false);
        PlayerPrefs.SetInt("Language", 3);
        Cartoon.SetActive(true);
        Menu_Language.SetActive(false);
    }
    public void SelectTaiwan() {
        Title.SetActive(false);
        PlayerPrefs.SetInt("Language", 4);
        Cartoon.SetActive(true);
        Menu_Language.SetActive(false);
    }
    public void CartoonNext() {
        // Pages are numbered from 0. With 3 images, Next on page 2 loads the play scene instead of
        // going further.
        if (Page == CartoonImgs.Length - 1) {
            SceneManager.LoadScene("Scene_Play");
        } else if (Page < CartoonImgs.Length) {
            Page += 1;
            CartoonPage.sprite = CartoonImgs[Page];
        }
    }
    public void CartoonPrev() {
        // Going back stops at the first page.
        if (Page > 0) {
            Page -= 1;
            CartoonPage.sprite = CartoonImgs[Page];
        }
    }

    void GameSetting() {
        // These are the starting values for a new save. Item, skill, skin and stance 0 are owned
        // from the start.
        PlayerPrefs.SetFloat("MapPosition", 105);
        PlayerPrefs.SetInt("Sound", 1);
        PlayerPrefs.SetInt("Vibration", 1);
        PlayerPrefs.SetInt("Have_Stance0", 1);
        PlayerPrefs.SetInt("Have_Item0", 1);
        PlayerPrefs.SetInt("Have_Skill0", 1);
        PlayerPrefs.SetInt("Have_Skin0", 1);
        PlayerPrefs.SetInt("Lv", 1);
        PlayerPrefs.SetInt("TotalLevel", 1);

        PlayerPrefs.SetInt("Key", 7);
        PlayerPrefs.SetInt("Bamboo", 10);

        CurrentTime = System.DateTime.Now;
        // The reward time is the next 06:00 or 18:00. For example, before 06:00 it is today 06:00,
        // at 10:00 it is today 18:00, and at 20:00 it is tomorrow 06:00.
        if (CurrentTime.Hour < 6) {
            RewardTime = new System.DateTime(CurrentTime.Year, CurrentTime.Month, CurrentTime.Day, 6, 0, 0);
        }
        if (6 <= CurrentTime.Hour && CurrentTime.Hour < 18) {
            RewardTime = new System.DateTime(CurrentTime.Year, CurrentTime.Month, CurrentTime.Day, 18, 0, 0);
        }
        if (18 <= CurrentTime.Hour && CurrentTime.Hour < 24) {
            RewardTime = new System.DateTime(CurrentTime.Year, CurrentTime.Month, CurrentTime.Day, 6, 0, 0).AddDays(1);
        }
        Debug.Log(RewardTime);
        // The value is stored as a binary string and read back, so the field holds the same value
        // that Start will parse.
        PlayerPrefs.SetString("RewardTime", RewardTime.ToBinary().ToString());
        RewardTimeLong = System.Convert.ToInt64(PlayerPrefs.GetString("RewardTime"));
        RewardTime = System.DateTime.FromBinary(RewardTimeLong);

        // The first refill is due RefillCoolTime minutes from now.
        ReFillTime = CurrentTime.AddMinutes(RefillCoolTime);
        PlayerPrefs.SetString("ReFillTime", ReFillTime.ToBinary().ToString());

        // This is written last, so the defaults above are all set before later launches are
        // treated as returning.
        PlayerPrefs.SetInt("FirstStart", 1);
    }
}
