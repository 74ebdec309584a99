/*
 * Panel for choosing stances. Ownership is kept in "Have_Stance{n}" and the equipped stance in
 * "CurrentStance". OnEnable selects the equipped stance and redraws. Each selection or confirm
 * calls ChangeInfo, which rereads PlayerPrefs and sets the price, button sprite, image and
 * localized text. Confirm buys the stance or equips it, using the flag cached by that redraw.
 * After equipping, it calls MM.GM.StanceCheck.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StanceManager : MonoBehaviour {
    public MainManager MM;

    public Sprite[] StanceImgs;
    public Sprite[] ConfirmButtonImgs;

    public Image InfoImg;
    public Text InfoTxt;
    public GameObject Button_Confirm;
    public Text CostTxt;
    public int CurrentStance;
    public int SelectStance;

    public int HaveSelectedStance;
    public string HaveStance;

    public int[] Stance_Cost;
    public int Language;

    void OnEnable() {
        Language = PlayerPrefs.GetInt("Language");
        SelectStance = PlayerPrefs.GetInt("CurrentStance");
        ChangeInfo();
    }

    public void ChangeInfo() {
        CurrentStance = PlayerPrefs.GetInt("CurrentStance");

        // This key is kept in a field because UnlockStance later writes the purchase to it.
        HaveStance = string.Format("Have_Stance{0}", SelectStance);
        HaveSelectedStance = PlayerPrefs.GetInt(HaveStance);

        // Flag 0 shows the cost and buy sprite. Flag 1 hides the cost and shows the equip sprite,
        // or sprite 2 when this stance is the current one.
        switch (HaveSelectedStance) {
            case 0:
                CostTxt.gameObject.SetActive(true);
                Button_Confirm.GetComponent<Image>().sprite = ConfirmButtonImgs[0];
                CostTxt.text = string.Format("{0}", Stance_Cost[SelectStance]);
                break;
            case 1:
                CostTxt.gameObject.SetActive(false);
                if (CurrentStance != SelectStance) {
                    Button_Confirm.GetComponent<Image>().sprite = ConfirmButtonImgs[1];
                }
                if (CurrentStance == SelectStance) {
                    Button_Confirm.GetComponent<Image>().sprite = ConfirmButtonImgs[2];
                }
                break;
        }

        InfoImg.sprite = StanceImgs[SelectStance];

        // The description is taken from the InfoTable row for the current language, under the
        // "Info_Stance{n}" column.
        List<Dictionary<string, object>> List = CSVReader.Read("InfoTable");
        string Info_Stance = string.Format("Info_Stance{0}", SelectStance);
        InfoTxt.text = (string)List[Language][Info_Stance];
    }

    /// <summary>
    /// Confirming the equipped stance does nothing except the final redraw, which then shows the
    /// result of a purchase or an equip.
    /// </summary>
    public void ConfirmStance() {
        if (CurrentStance != SelectStance) {
            switch (HaveSelectedStance) {
                case 0:
                    UnlockStance();
                    break;
                case 1:
                    PlayerPrefs.SetInt("CurrentStance", SelectStance);
                    MM.GM.StanceCheck();
                    break;
            }
        }

        ChangeInfo();
    }

    public void UnlockStance() {
        // The purchase is allowed when the cost is at most RP. For example, a cost of 150 with 400
        // RP marks the stance owned and saves 250 RP.
        if (Stance_Cost[SelectStance] <= MM.RP) {
            PlayerPrefs.SetInt(HaveStance, 1);
            MM.RP -= Stance_Cost[SelectStance];
            PlayerPrefs.SetInt("RP", MM.RP);
        } else {
            Debug.Log("NoMoney");
        }
    }
}
