/*
 * Runs the potion shop: it loads saved counts for five potion types, lets the player select one,
 * buy more with gold and choose one for GM.CurrentPotion. Potions are numbered 1 to 5 across
 * PotionCosts, PotionCountTxt, Potions and PotionName. Each Select method sets CurrentPotion and
 * calls SelectPotion, which refreshes the owned count, the price, the confirm sprite and a
 * two-second info box. CurrentPotionCount mirrors the owned count of the selected potion and
 * controls whether ConfirmPotion does anything.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class PotionManager : MonoBehaviour
{
    public int Language;

    public int CurrentPotion;
    public int CurrentPotionCount;

    public int PotionATR;
    public int PotionHP;
    public int PotionGold;
    public int PotionMana;
    public int PotionExp;
    public int[] PotionCosts;

    public GameManager GM;
    public ButtonSoundManager BSM;
    public Text PotionCostTxt;

    public GameObject Info;
    public Text PotionInfoTxt;

    public Text[] PotionCountTxt;
    public string[] PotionName;

    public Image[] Potions;
    public Image CheckImg;
    public Button Confirm;
    public Sprite[] ConfirmButton;

    void OnEnable()
    {
        // Counts are read again from PlayerPrefs each time the shop opens.
        PotionATR = PlayerPrefs.GetInt("PotionATR");
        PotionHP = PlayerPrefs.GetInt("PotionHP");
        PotionGold = PlayerPrefs.GetInt("PotionGold");
        PotionMana = PlayerPrefs.GetInt("PotionMana");
        PotionExp = PlayerPrefs.GetInt("PotionExp");

        PotionCountTxt[1].text = string.Format("{0}", PotionATR);
        PotionCountTxt[2].text = string.Format("{0}", PotionHP);
        PotionCountTxt[3].text = string.Format("{0}", PotionGold);
        PotionCountTxt[4].text = string.Format("{0}", PotionMana);
        PotionCountTxt[5].text = string.Format("{0}", PotionExp);

        Language = PlayerPrefs.GetInt("Language");

        // Opening the shop clears any chosen potion, with 0 meaning none, and selects potion 1.
        GM.CurrentPotion = 0;
        CurrentPotion = 1;
        SelectPotion();

        CheckImg.gameObject.SetActive(false);
        Confirm.image.sprite = ConfirmButton[0];
        Info.SetActive(false);
    }

    public void BuyPotion()
    {

        // The cost check is made before any change; after a purchase, the selected potion's count
        // is saved, gold is reduced and saved, and CurrentPotionCount goes up by one.
        if (GM.MM.Gold >= PotionCosts[CurrentPotion])
        {
            switch (CurrentPotion)
            {
                case (1):
                    if (GM.MM.Gold >= PotionCosts[CurrentPotion])
                    {
                        PotionATR++;
                        PlayerPrefs.SetInt("PotionATR", PotionATR);
                        PotionCountTxt[1].text = string.Format("{0}", PotionATR);
                    }
                    break;
                case (2):
                    if (GM.MM.Gold >= PotionCosts[CurrentPotion])
                    {
                        PotionHP++;
                        PlayerPrefs.SetInt("PotionHP", PotionHP);
                        PotionCountTxt[2].text = string.Format("{0}", PotionHP);
                    }
                    break;
                case (3):
                    if (GM.MM.Gold >= PotionCosts[CurrentPotion])
                    {
                        PotionGold++;
                        PlayerPrefs.SetInt("PotionGold", PotionGold);
                        PotionCountTxt[3].text = string.Format("{0}", PotionGold);
                    }
                    break;
                case (4):
                    if (GM.MM.Gold >= PotionCosts[CurrentPotion])
                    {
                        PotionMana++;
                        PlayerPrefs.SetInt("PotionMana", PotionMana);
                        PotionCountTxt[4].text = string.Format("{0}", PotionMana);
                    }
                    break;
                case (5):
                    if (GM.MM.Gold >= PotionCosts[CurrentPotion])
                    {
                        PotionExp++;
                        PlayerPrefs.SetInt("PotionExp", PotionExp);
                        PotionCountTxt[5].text = string.Format("{0}", PotionExp);
                    }
                    break;
            }
            GM.MM.Gold -= PotionCosts[CurrentPotion];
            PlayerPrefs.SetInt("Gold", GM.MM.Gold);
            // This keeps the selected count in step with the counter that was just increased, so
            // ConfirmPotion works right after a first purchase.
            CurrentPotionCount += 1;
            BSM.ClickBuy();
        }
    }

    public void ConfirmPotion()
    {

        // A potion can be chosen only if at least one is owned; choosing the potion that is
        // already chosen clears the choice.
        if (CurrentPotionCount > 0)
        {
            if (GM.CurrentPotion == CurrentPotion)
            {
                GM.CurrentPotion = 0; //NULL
                CheckImg.gameObject.SetActive(false);
                Confirm.image.sprite = ConfirmButton[0];
            }
            else
            {
                GM.CurrentPotion = CurrentPotion;
                CheckImg.gameObject.SetActive(true);
                // The check mark moves onto the chosen potion's icon.
                CheckImg.rectTransform.anchoredPosition = Potions[CurrentPotion].rectTransform.anchoredPosition;
                Confirm.image.sprite = ConfirmButton[1];
                BSM.ClickBag();
            }
        }


    }



    private void SelectPotion()
    {

        switch (CurrentPotion)
        {
            case (1):
                // The owned count of the selected potion is copied so BuyPotion and ConfirmPotion
                // can use it.
                CurrentPotionCount = PotionATR;
                break;
            case (2):
                CurrentPotionCount = PotionHP;
                break;
            case (3):
                CurrentPotionCount = PotionGold;
                break;
            case (4):
                CurrentPotionCount = PotionMana;
                break;
            case (5):
                CurrentPotionCount = PotionExp;
                break;
        }

        // The confirm button shows the selected sprite only when this potion is the one chosen in
        // GM.
        if (GM.CurrentPotion == CurrentPotion)
        {
            Confirm.image.sprite = ConfirmButton[1];
        }
        if (GM.CurrentPotion != CurrentPotion)
        {
            Confirm.image.sprite = ConfirmButton[0];
        }

        PotionCostTxt.text = string.Format("{0}", PotionCosts[CurrentPotion]);
        // Restarting InfoClose keeps the info box open for a full two seconds after each new
        // selection.
        StopCoroutine("InfoClose");
        Info.SetActive(true);
        StartCoroutine("InfoClose");

        // The CSV table is read on every selection; its row is the Language index and its column
        // is the potion's name from PotionName.
        List<Dictionary<string, object>> InfoTable = CSVReader.Read("InfoTable");
        PotionInfoTxt.text = (string)InfoTable[Language][PotionName[CurrentPotion]];
        BSM.ClickPotion();

    }

    /// <summary>
    /// Hides the info box two seconds after the last selection.
    /// </summary>
    IEnumerator InfoClose()
    {
        yield return new WaitForSeconds(2.0f);
        Info.SetActive(false);
    }

    public void SelectATR()
    {
        CurrentPotion = 1;
        SelectPotion();
    }

    public void SelectHP()
    {
        CurrentPotion = 2;
        SelectPotion();
    }

    public void SelectGold()
    {
        CurrentPotion = 3;
        SelectPotion();
    }

    public void SelectMana()
    {
        CurrentPotion = 4;
        SelectPotion();
    }

    public void SelectExp()
    {
        CurrentPotion = 5;
        SelectPotion();
    }



}
