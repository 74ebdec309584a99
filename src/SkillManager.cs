/*
 * Shows the shop panel for the skill chosen on screen, and lets the player buy or equip it.
 * Ownership flags and the equipped skill live in PlayerPrefs under "Have_Skill{n}" and
 * "CurrentSkill". Each click or confirm goes through ChangeInfo, which rereads those keys and
 * redraws the panel. ConfirmStance acts on the HaveSelectedSkill that the last ChangeInfo cached,
 * so ChangeInfo must run before it. OnEnable does this.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SkillManager : MonoBehaviour {
    public MainManager MM;

    public Sprite[] ItemImgs;
    public Sprite[] ConfirmButtonImgs;

    public Image InfoImg;
    public Text InfoTxt;
    public GameObject Button_Confirm;
    public Text CostTxt;
    public int CurrentSkill;
    public int SelectSkill;

    public int HaveSelectedSkill;
    public string HaveSkill;

    public int[] Stance_Cost;
    public int Language;

    void OnEnable() {
        Language = PlayerPrefs.GetInt("Language");
        SelectSkill = PlayerPrefs.GetInt("CurrentSkill");
        ChangeInfo();
    }

    public void ChangeInfo() {
        CurrentSkill = PlayerPrefs.GetInt("CurrentSkill");

        // The key is built here and kept in HaveSkill because UnlockStance writes to the same key
        // later.
        HaveSkill = string.Format("Have_Skill{0}", SelectSkill);
        HaveSelectedSkill = PlayerPrefs.GetInt(HaveSkill);

        // An unowned skill shows its price and the buy sprite. An owned one hides the price and
        // shows sprite 1, or sprite 2 if it is already equipped. Any other stored value leaves the
        // button as it was.
        switch (HaveSelectedSkill) {
            case 0:
                CostTxt.gameObject.SetActive(true);
                Button_Confirm.GetComponent<Image>().sprite = ConfirmButtonImgs[0];
                CostTxt.text = string.Format("{0}", Stance_Cost[SelectSkill]);
                break;
            case 1:
                CostTxt.gameObject.SetActive(false);
                if (CurrentSkill != SelectSkill) {
                    Button_Confirm.GetComponent<Image>().sprite = ConfirmButtonImgs[1];
                }
                if (CurrentSkill == SelectSkill) {
                    Button_Confirm.GetComponent<Image>().sprite = ConfirmButtonImgs[2];
                }
                break;
        }

        InfoImg.sprite = ItemImgs[SelectSkill];

        // Rows of the table are indexed by the Language value, and columns by "Info_Skill{n}".
        List<Dictionary<string, object>> List = CSVReader.Read("InfoTable");
        string Info_Skill = string.Format("Info_Skill{0}", SelectSkill);
        InfoTxt.text = (string)List[Language][Info_Skill];
    }

    /// <summary>
    /// A click on the skill already equipped changes nothing but a redraw. Otherwise the click buys
    /// the skill or equips it, depending on the cached ownership flag.
    /// </summary>
    public void ConfirmStance() {
        if (CurrentSkill != SelectSkill) {
            switch (HaveSelectedSkill) {
                case 0:
                    UnlockStance();
                    break;
                case 1:
                    PlayerPrefs.SetInt("CurrentSkill", SelectSkill);
                    break;
            }
        }
        ChangeInfo();
    }

    public void UnlockStance() {
        // The price can equal the whole balance. For example, a cost of 300 against RP 500 leaves
        // RP 200, and that is saved to "RP". When RP is short, nothing is saved.
        if (Stance_Cost[SelectSkill] <= MM.RP) {
            PlayerPrefs.SetInt(HaveSkill, 1);
            MM.RP -= Stance_Cost[SelectSkill];
            PlayerPrefs.SetInt("RP", MM.RP);
        } else {
            Debug.Log("NoMoney");
        }
    }
}
