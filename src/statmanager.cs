/*
 * Stat upgrade panel. OnEnable loads the point count and four stat levels from PlayerPrefs, shows
 * their derived values, and decides which upgrade buttons appear. Each LvUp method spends one
 * point, saves the new level, redraws its line, and reruns ButtonCheck. The methods have no check
 * of their own, so hiding the buttons is the only thing that limits points and levels.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatManager : MonoBehaviour {
    int StatPoint;

    int TotalLevel;
    int TotalKill;

    int ATRLevel;
    int HpLevel;
    int GoldLevel;
    int RPLevel;

    public MainManager MM;

    public GameObject BtnATR;
    public GameObject BtnHP;
    public GameObject BtnGold;
    public GameObject BtnRP;

    public Text TxtTotalLevel;
    public Text TxtTotalKill;

    public Text TxtStatPoint;
    public Text TxtATR;
    public Text TxtHP;
    public Text TxtGold;
    public Text TxtRP;

    void OnEnable() {
        MM.Button_Plus.SetActive(false);

        StatPoint = PlayerPrefs.GetInt("StatPoint");
        TxtStatPoint.text = string.Format("{0}", StatPoint);

        TotalLevel = PlayerPrefs.GetInt("TotalLevel");
        TxtTotalLevel.text = string.Format("{0}", TotalLevel);

        TotalKill = PlayerPrefs.GetInt("TotalKill");
        // The count gets thousands separators. For example, 12345 shows as "12,345".
        TxtTotalKill.text = string.Format("{0:#,##0}", TotalKill);

        ATRLevel = PlayerPrefs.GetInt("ATRLevel");
        // Attack shows 37 plus 2 per level. For example, level 3 shows 43.
        TxtATR.text = string.Format("{0}", 37 + (ATRLevel * 2));

        HpLevel = PlayerPrefs.GetInt("HpLevel");
        // HP shows a multiplier of 2 plus the level. For example, level 1 shows "x3".
        TxtHP.text = string.Format("x{0}", 2 + HpLevel);

        GoldLevel = PlayerPrefs.GetInt("GoldLevel");
        // Gold shows a bonus of 5% plus 5% per level. For example, level 2 shows "+15%".
        TxtGold.text = string.Format("+{0}%", 5 + (GoldLevel * 5));

        RPLevel = PlayerPrefs.GetInt("RPLevel");
        // RP shows 10% plus 8% per level. For example, level 2 shows "26%".
        TxtRP.text = string.Format("{0}%", 10 + (RPLevel * 8));

        ButtonCheck();
    }

    /// <summary>
    /// A button stays visible while points remain and the level is at or under its limit. One more
    /// click is still allowed at the limit, so the top levels are attack 6, HP 4, gold 6 and RP 3.
    /// </summary>
    void ButtonCheck() {
        BtnATR.SetActive(StatPoint > 0 && ATRLevel <= 5);
        BtnHP.SetActive(StatPoint > 0 && HpLevel <= 3);
        BtnGold.SetActive(StatPoint > 0 && GoldLevel <= 5);
        BtnRP.SetActive(StatPoint > 0 && RPLevel <= 2);
    }

    public void LvUp_ATR() {
        // The point is spent first, then the level is raised. ButtonCheck afterwards hides this
        // button if that was the last point or the level has passed its limit.
        StatPoint -= 1;
        PlayerPrefs.SetInt("StatPoint", StatPoint);
        TxtStatPoint.text = string.Format("{0}", StatPoint);
        ATRLevel += 1;
        PlayerPrefs.SetInt("ATRLevel", ATRLevel);
        TxtATR.text = string.Format("{0}", 37 + (ATRLevel * 2));
        ButtonCheck();
    }

    public void LvUp_Hp() {
        StatPoint -= 1;
        PlayerPrefs.SetInt("StatPoint", StatPoint);
        TxtStatPoint.text = string.Format("{0}", StatPoint);
        HpLevel += 1;
        PlayerPrefs.SetInt("HpLevel", HpLevel);
        TxtHP.text = string.Format("x{0}", 2 + HpLevel);
        ButtonCheck();
    }

    public void LvUp_Gold() {
        StatPoint -= 1;
        PlayerPrefs.SetInt("StatPoint", StatPoint);
        TxtStatPoint.text = string.Format("{0}", StatPoint);
        GoldLevel += 1;
        PlayerPrefs.SetInt("GoldLevel", GoldLevel);
        TxtGold.text = string.Format("+{0}%", 5 + (GoldLevel * 5));
        ButtonCheck();
    }

    public void LvUp_RP() {
        StatPoint -= 1;
        PlayerPrefs.SetInt("StatPoint", StatPoint);
        TxtStatPoint.text = string.Format("{0}", StatPoint);
        RPLevel += 1;
        PlayerPrefs.SetInt("RPLevel", RPLevel);
        TxtRP.text = string.Format("{0}%", 10 + (RPLevel * 8));
        ButtonCheck();
    }
}
