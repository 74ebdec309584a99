/*
 * Stage button on the map. On start it shows the stage number, the saved star rating, and whether
 * the reward was claimed. When selected, it fills the shared StageEnter panel with this stage's
 * data, but only if the stage is unlocked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StageSelect : MonoBehaviour {
    public StageEnter SE;

    public GameObject Reward;
    public GameObject StageEnter;

    public Text StageNumTxt;

    public int Stage;
    public bool Boss;
    public bool Tutorial;
    public int StageRate;
    public GameObject[] StageRateImgs;

    void Start() {
        // Numbers of three digits or more get a smaller font so they fit.
        if (Stage >= 100) {
            StageNumTxt.fontSize = 24;
        }
        StageNumTxt.text = string.Format("{0}", Stage);

        string StageRateName = string.Format("Stage{0}Rate", Stage);
        StageRate = PlayerPrefs.GetInt(StageRateName);
        // "Stage{N}Rate" gives how many star images to show. A rating of 1 moves the single star
        // to the third star's place.
        for (int i = 0; i < StageRate; i++) {
            StageRateImgs[i].SetActive(true);
        }
        if(StageRate == 1) {
            StageRateImgs[0].transform.position = StageRateImgs[2].transform.position;
        }

        if (Reward != null) {
            int RewardCheck = PlayerPrefs.GetInt(string.Format("StageRewardCheck_{0}", Stage));
            if (RewardCheck == 1) {
                Reward.SetActive(false);
            }
        }
    }

    public void Select() {
        // The open stages are every cleared stage plus the next one. For example, ClearStage 4
        // opens stages 1 to 5.
        if (SE.GM.ClearStage + 1 >= Stage) {
            SE.Stage = Stage;
            StageEnter.SetActive(true);
            SE.Boss = this.Boss;
            SE.Tutorial = Tutorial;
            SE.Txt_StageNum.text = string.Format("Stage {0}", Stage);
            List<Dictionary<string, object>> Data = CSVReader.Read("SpawnTable");
            // The kill goal is five per wave. For example, 6 waves in the stage's SpawnTable row
            // gives a goal of 30.
            int kill_Value = (int)Data[Stage]["Wave"] * 5;
            SE.TxtGoalInfo.text = string.Format("{0}", kill_Value);
        }
    }
}
