/*
 * Fills the rebirth panel each time it is enabled. The required level and RP come from
 * MainManager, and the labels come from the InfoTable CSV.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
public class RebirthManager : MonoBehaviour
{
    public MainManager MM;
    public Text NeedLevelTxt;
    public Text NeedRPTxt;
    public Text ClearMapWarning;
    public Text RewardRPTxt;
    public Text RequireTxt;
    public Text RewardTxt;
    public Text RebirthTxt;
    public Text RewardStatTxt;

    void OnEnable()
    {
        NeedLevelTxt.text = string.Format("{0}", MM.NeedLevel);
        NeedRPTxt.text = string.Format("{0}", MM.NeedRP);

        // LanNum is used as the row index, so each InfoTable row holds one language's texts; it is
        // 0 when no language was saved.
        int LanNum = PlayerPrefs.GetInt("Language");
        List<Dictionary<string, object>> MenuInfo = CSVReader.Read("InfoTable");
        ClearMapWarning.text = (string)MenuInfo[LanNum]["ClearMap"];
        RequireTxt.text = (string)MenuInfo[LanNum]["Require"];
        RewardTxt.text = (string)MenuInfo[LanNum]["Reward"];
        RebirthTxt.text = (string)MenuInfo[LanNum]["Rebirth"];
        RewardStatTxt.text = (string)MenuInfo[LanNum]["RewardStat"];

    }
}
