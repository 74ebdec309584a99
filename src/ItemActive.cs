/*
 * Applies the equipped item's bonuses to the player when a round reaches Ready. Update copies the
 * player's and game's states into this component's properties, so the GameState setter runs only
 * when the state changes. On Ready the setter reads the saved item's row from the ItemTable CSV,
 * adds its stats and four stat bonuses from GM.em.item to the player, and then redraws the edge
 * and HP display.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemActive : MonoBehaviour {

    // ModeManger
    public PlayerManager PM;
    public GameManager GM;
    public ItemManager IM;

    /// Select Item
    public int CurrentItem;

    /// Img
    public Sprite[] ItemImgs;

    /// DrawItem 
    public Image ItemSlot;

    void Update () {
        if (this.PS != PM.PS)
            this.PS = PM.PS;
        if (this.GS != GM.GS)
            this.GS = GM.GS;
    }

    void DrawItem()
    {
        ItemSlot.sprite = IM.ItemImgs[CurrentItem];
    }
    void EquipItem()
    {
        CurrentItem = PlayerPrefs.GetInt("CurrentItem");
    }


    GameState _GS;
    public GameState GS
    {
        get { return _GS; }
        set
        {
            _GS = value;
            if (value == GameState.Ready)
            {
                CurrentItem = PlayerPrefs.GetInt("CurrentItem");
                ItemSlot.sprite = IM.ItemImgs[CurrentItem];
                var CSVTable = CSVReader.Read("ItemTable");
                // The unboxing casts need ATR stored as a float and the other columns as ints; any
                // other boxed type throws InvalidCastException.
                float AttackRange = (float)CSVTable[CurrentItem]["ATR"];
                float ApproachRange = (float)CSVTable[CurrentItem]["APR"];
                int ExtraHP = (int)CSVTable[CurrentItem]["HP"];
                int GoldChance = (int)CSVTable[CurrentItem]["Gold"];
                int ExtraExp = (int)CSVTable[CurrentItem]["Exp"];
                int ExtraSp = (int)CSVTable[CurrentItem]["Mana"];

                // Values are added rather than assigned, so each change into Ready adds them again
                // to whatever the player already has.
                PM.AttackRange += AttackRange;
                PM.ApproachRange += ApproachRange;
                PM._HP += ExtraHP;

                PM.ExtraSp += ExtraSp;
                PM.GoldChance += GoldChance;
                PM.ExtraExp += ExtraExp;


                PM.AttackRange += GM.em.item[0].stat;
                PM._HP += (int)GM.em.item[1].stat;
                PM.GoldChance +=(int)GM.em.item[2].stat;
                PM.ExtraSp += (int)GM.em.item[3].stat;

                PM.DrawEdge();
                PM.DrawHP();
            }
        }
    }
    PlayerState _PS;
    public PlayerState PS
    {
        get { return _PS; }
        set
        {
            _PS = value;
            switch (value)
            {
                case PlayerState.Attack:
                    break;
            }
            if (value == PlayerState.Attacked)
            {
            }
        }
    }
}
