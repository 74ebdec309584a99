/*
 * Runs the item shop panel. OnEnable reads the language and the equipped item, then gives each
 * item button its index and its level image. ChangeInfo rebuilds the panel for SelectItem from the
 * ItemTable and ItemName CSVs and from per-item Have_Item{n} flags in PlayerPrefs: lock, price,
 * button image, base item and stat lines. ConfirmStance equips an owned item or calls
 * UnlockStance, which charges Gold or RP, and then refreshes the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemManager : MonoBehaviour {

    public MainManager MM;
    public Sprite[] ItemImgs;
    public Sprite[] LevelImgs;
    public Sprite[] ConfirmButtonImgs;

    public Text NameTxt;
    public Image InfoImg;
    public Text InfoTxt;

    public GameObject Button_Confirm;
    public GameObject Button_Upgrade;

    public GameObject CheckMark;

    public Text CostTxt;

    public GameObject[] Items;

    public int CurrentItem;
    public int SelectItem;
    public int HaveSelectedItem;
    public string HaveItem;

    public Image CostIcon;
    public Sprite[] CostTypeImg;

    public GameObject Locker;

    public int[] BaseItem;
    public Image BaseItemImg;

    public int[] Stance_Cost;

    public int Language;
    public int ItemLevel;

    public string[] ItemSpecs;
    public int[] PosY;
    public Text[] Infos;
    /// <summary>
    /// Counts the stat lines shown so far and indexes PosY, so the visible lines stack without
    /// gaps.
    /// </summary>
    int ActiveSpec;

    public int UpgradeCost;
    void OnEnable()
    {
        Language = PlayerPrefs.GetInt("Language");
        SelectItem = PlayerPrefs.GetInt("CurrentItem");
        ChangeInfo();

        var CSVTable = CSVReader.Read("ItemTable");
        for ( int i = 0; i < Items.Length; i++)
        {
            // Button i gets index i, and the Level column of row i picks its sprite, so Items must
            // not have more entries than the table has rows.
            Items[i].GetComponent<StanceButton>().StanceNumber = i;
            ItemLevel = (int)CSVTable[i]["Level"];
            Items[i].GetComponent<Image>().sprite = LevelImgs[ItemLevel];
        }
    }

    public void ChangeInfo()
    {
        ActiveSpec = 0;
        CurrentItem = PlayerPrefs.GetInt("CurrentItem");
        HaveItem = string.Format("Have_Item{0}", SelectItem);
        // PlayerPrefs.GetInt returns 0 for an unsaved key, so an item that was never bought counts
        // as not owned.
        HaveSelectedItem = PlayerPrefs.GetInt(HaveItem);

        var CSVTableNameOfItem = CSVReader.Read("ItemTable");
        var CSVTableName = CSVReader.Read("ItemName");
        NameTxt.text = (string)CSVTableName[SelectItem][Language.ToString()];

        // 0 means not owned: the item stays locked with button image 1 unless its BaseItem is
        // owned, in which case the price and currency icon are shown with image 0. 1 means owned:
        // image 2 if equipped, otherwise image 1. Other values leave the lock and the button as
        // they were.
        switch (HaveSelectedItem)
        {
            case 0:
                Locker.SetActive(true);
                CostTxt.gameObject.SetActive(false);
                Button_Confirm.GetComponent<Image>().sprite = ConfirmButtonImgs[1];
                int TestItem = (int)CSVTableNameOfItem[SelectItem]["BaseItem"];
                string BaseHaveItem = string.Format("Have_Item{0}", TestItem);
                int IntHaveItem = PlayerPrefs.GetInt(BaseHaveItem);
                if (IntHaveItem == 1)
                {
                    Locker.SetActive(false);
                    CostTxt.gameObject.SetActive(true);
                    Button_Confirm.GetComponent<Image>().sprite = ConfirmButtonImgs[0];

                    var CSVTableCost = CSVReader.Read("ItemTable");
                    // The #,### format adds group separators, so 12000 shows as 12,000, and a cost
                    // of 0 prints as an empty string.
                    CostTxt.text = string.Format("{0:#,###}", (int)CSVTableCost[SelectItem]["Cost"]);
                    int CostType = (int)CSVTableCost[SelectItem]["CostType"];
                    CostIcon.sprite = CostTypeImg[CostType];
                }
                break;
            case 1:
                Locker.SetActive(false);
                CostTxt.gameObject.SetActive(false);
                switch(CurrentItem != SelectItem)
                {
                    case true:
                        Button_Confirm.GetComponent<Image>().sprite = ConfirmButtonImgs[1];
                        break;
                }
                switch(CurrentItem == SelectItem)
                {
                    case true:
                        Button_Confirm.GetComponent<Image>().sprite = ConfirmButtonImgs[2];
                        break;
                }
                break;
        }

        InfoImg.sprite = ItemImgs[SelectItem];
        var CSVTable = CSVReader.Read("ItemTable");
        BaseItemImg.sprite = ItemImgs[(int)CSVTable[SelectItem]["BaseItem"]];

        // All five lines are hidden first so stats left over from the previous item do not remain.
        for (int i = 0; i < 5; i++)
        {
            Infos[i].gameObject.SetActive(false);
        }

        var CSVTableSpecs = CSVReader.Read("ItemTable");
        float AtkRange = (float)CSVTableSpecs[SelectItem]["ATR"];
        // Attack range sits outside the loop because it is a float and is shown times ten, so 0.5
        // shows as 5.
        if (AtkRange != 0)
        {
            Infos[0].gameObject.SetActive(true);
            Infos[0].rectTransform.anchoredPosition = new Vector2(0, PosY[ActiveSpec]);
            Infos[0].text = string.Format("{0}", AtkRange * 10f);
            ActiveSpec++;
        }
        for (int i = 1; i < 5; i ++)
        {
            int DataSpec = (int)CSVTableSpecs[SelectItem][ItemSpecs[i]];
            if (DataSpec != 0)
            {
                Infos[i].gameObject.SetActive(true);
                Infos[i].rectTransform.anchoredPosition = new Vector2(0, PosY[ActiveSpec]);
                Infos[i].text = string.Format("{0}", DataSpec);
                switch(i)
                {
                    case 1:
                        Infos[i].text = string.Format("+{0}", DataSpec);
                        break;
                    case 2:
                        Infos[i].text = string.Format("+{0}%", DataSpec);
                        break;
                    case 3:
                        Infos[i].text = string.Format("+{0}%", DataSpec);
                        break;
                    case 4:
                        Infos[i].text = string.Format("-{0}%", DataSpec);
                        break;
                }
                
                ActiveSpec++;
            }
        }

        CheckMark.transform.position = Items[CurrentItem].transform.position;
    }
    
    public void ConfirmStance()
    {
        if (CurrentItem != SelectItem)
        {
            switch (HaveSelectedItem)
            {
                case 0:
                    UnlockStance();
                    break;

                case 1:
                    // ChangeInfo below rereads CurrentItem from this key, which moves the check
                    // mark and the button image to the newly equipped item.
                    PlayerPrefs.SetInt("CurrentItem", SelectItem);
                    MM.UIAS.clip = MM.UIAC[1];
                    MM.UIAS.Play();
                    break;
            }
        }
        ChangeInfo();
        CheckMark.transform.position = Items[CurrentItem].transform.position;
    }

    public void UnlockStance()
    {
        var CVSTableCostType = CSVReader.Read("ItemTable");
        var CVSTableBaseItem = CSVReader.Read("ItemTable");
        int TestItem = (int)CVSTableBaseItem[SelectItem]["BaseItem"];
        string BaseHaveItem = string.Format("Have_Item{0}", TestItem);
        int IntHaveItem = PlayerPrefs.GetInt(BaseHaveItem);
        // The base item must be owned before this one can be bought, the same rule ChangeInfo uses
        // to decide whether to show the price.
        if (IntHaveItem == 1)
        {
            int CostType = (int)CVSTableCostType[SelectItem]["CostType"];
            int StanceCost = (int)CVSTableCostType[SelectItem]["Cost"];

            // CostType 0 charges Gold and 1 charges RP. The purchase goes through only if the
            // balance covers the cost, and it then saves both the new balance and the ownership
            // flag. Any other CostType buys nothing.
            switch (CostType)
            {
                case 0:
                    if (StanceCost <= MM.Gold)
                    {
                        MM.UIAS.clip = MM.UIAC[0];
                        MM.UIAS.Play();
                        MM.Gold -= StanceCost;
                        PlayerPrefs.SetInt("Gold", MM.Gold);
                        // HaveItem was built by the last ChangeInfo call, so ChangeInfo must have
                        // run for the current SelectItem before this point.
                        PlayerPrefs.SetInt(HaveItem, 1);
                        Items[SelectItem].GetComponent<StanceButton>().RefreshItem();
                    }
                    break;
                case 1:
                    if (StanceCost <= MM.RP)
                    {
                        MM.UIAS.clip = MM.UIAC[0];
                        MM.UIAS.Play();
                        MM.RP -= StanceCost;
                        PlayerPrefs.SetInt("RP", MM.RP);
                        PlayerPrefs.SetInt(HaveItem, 1);
                        Items[SelectItem].GetComponent<StanceButton>().RefreshItem();
                    }
                    break;
            }
        }
    }

    void BaseItemCheck()
    {
    }
}
