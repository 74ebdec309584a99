/*
 * Shop panel for skins, using the same pattern as the skill panel. "Have_Skin{n}" and
 * "CurrentSkin" in PlayerPrefs hold ownership and the equipped skin. ChangeInfo rereads them and
 * redraws after every selection or confirm. ConfirmStance depends on the HaveSelectedSkin cached
 * by the last ChangeInfo. After equipping a skin it also calls MM.GM.StanceCheck, so the game side
 * can react to the change.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SkinManager : MonoBehaviour {
    public MainManager MM;

    public Sprite[] ItemImgs;
    public Sprite[] ConfirmButtonImgs;

    public Image InfoImg;
    public Text InfoTxt;
    public GameObject Button_Confirm;
    public Text CostTxt;
    public int CurrentSkin;
    public int SelectSkin;

    public int HaveSelectedSkin;
    public string HaveSkin;

    public int[] Skin_Cost;
    public int Language;

    void OnEnable() {
        Language = PlayerPrefs.GetInt("Language");
        SelectSkin = PlayerPrefs.GetInt("CurrentSkin");
        ChangeInfo();
    }

    public void ChangeInfo() {
        CurrentSkin = PlayerPrefs.GetInt("CurrentSkin");

        HaveSkin = string.Format("Have_Skin{0}", SelectSkin);
        HaveSelectedSkin = PlayerPrefs.GetInt(HaveSkin);

        // A value of 0 means unowned: show the price and the buy sprite. A value of 1 means owned:
        // hide the price and pick sprite 2 when equipped, or sprite 1 otherwise.
        switch (HaveSelectedSkin) {
            case 0:
                CostTxt.gameObject.SetActive(true);
                Button_Confirm.GetComponent<Image>().sprite = ConfirmButtonImgs[0];
                CostTxt.text = string.Format("{0}", Skin_Cost[SelectSkin]);
                break;
            case 1:
                CostTxt.gameObject.SetActive(false);
                if (CurrentSkin != SelectSkin) {
                    Button_Confirm.GetComponent<Image>().sprite = ConfirmButtonImgs[1];
                }
                if (CurrentSkin == SelectSkin) {
                    Button_Confirm.GetComponent<Image>().sprite = ConfirmButtonImgs[2];
                }
                break;
        }

        InfoImg.sprite = ItemImgs[SelectSkin];

        // The table row comes from the saved Language index, and the column from "Info_Skin{n}".
        List<Dictionary<string, object>> List = CSVReader.Read("InfoTable");
        string Info_Skin = string.Format("Info_Skin{0}", SelectSkin);
        InfoTxt.text = (string)List[Language][Info_Skin];
    }

    /// <summary>
    /// Reselecting the equipped skin skips straight to the redraw. An unowned skin is bought, and
    /// an owned one is saved as current.
    /// </summary>
    public void ConfirmStance() {
        if (CurrentSkin != SelectSkin) {
            switch (HaveSelectedSkin) {
                case 0:
                    UnlockStance();
                    break;
                case 1:
                    PlayerPrefs.SetInt("CurrentSkin", SelectSkin);
                    MM.GM.StanceCheck();
                    break;
            }
        }
        ChangeInfo();
    }

    public void UnlockStance() {
        // RP is deducted before the flag and balance are saved. For example, a cost of 200 with RP
        // 200 leaves RP 0. With less RP only a log line is written.
        if (Skin_Cost[SelectSkin] <= MM.RP) {
            MM.RP -= Skin_Cost[SelectSkin];
            PlayerPrefs.SetInt(HaveSkin, 1);
            PlayerPrefs.SetInt("RP", MM.RP);
        } else {
            Debug.Log("NoMoney");
        }
    }
}
