/*
 * One button component that serves the stance, item, skill and skin panels. StanceNumber is the
 * index that it passes to whichever manager its click handler targets. That manager then redraws
 * through ChangeInfo. For items, it also dims the icon until "Have_Item{n}" is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class StanceButton : MonoBehaviour {
    public int StanceNumber;
    public StanceManager STM;
    public ItemManager ITM;
    public SkillManager SKM;
    public SkinManager SNM;

    public bool Item;
    public Image ItemImg;

    void Start() {
        if (Item) {
            ItemImg.sprite = ITM.ItemImgs[StanceNumber];
            string HaveStance = string.Format("Have_Item{0}", StanceNumber);
            int HaveCheck = PlayerPrefs.GetInt(HaveStance);
            // An item that is not owned gets a dark gray tint.
            if (HaveCheck == 0) {
                ItemImg.color = new Color(0.2f, 0.2f, 0.2f, 1);
            }
        }
    }

    /// <summary>
    /// This only lifts the tint once the item is owned. It never darkens the icon again.
    /// </summary>
    public void RefreshItem() {
        string HaveStance = string.Format("Have_Item{0}", StanceNumber);
        int HaveCheck = PlayerPrefs.GetInt(HaveStance);
        if (HaveCheck == 1) {
            ItemImg.color = new Color(1,1,1,1);
        }
    }

    public void SelectStance() {
        STM.SelectStance = StanceNumber;
        STM.ChangeInfo();
    }

    public void SelectItem() {
        ITM.SelectItem = StanceNumber;
        ITM.ChangeInfo();
    }

    public void SelectSkill() {
        SKM.SelectSkill = StanceNumber;
        SKM.ChangeInfo();
    }

    public void SelectSkin() {
        SNM.SelectSkin = StanceNumber;
        SNM.ChangeInfo();
    }
}
