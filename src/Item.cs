/*
 * Holds one item slot whose number picks both its sprite and its effect. Setting Num applies the
 * effect: 1 adds one point of attack range, 2 swaps the player's animator, and any nonzero value
 * marks the slot On. Setting IS to Off while holding item 1 takes a range point back and empties
 * the slot.
 */
using UnityEngine;

public class Item : MonoBehaviour {

    public PlayerManager Player;
    public GameManager GM;

    public Sprite[] ItemImg;

    public string Name;
    public int ItemNumber;
    public int Combos;

    int _Num;
    ItemState _IS;
    int _Combo;

    // Use this for initialization
    void Awake () {
        Player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerManager>();
        GM = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
    }

	public int Num
    {
        get { return _Num; }
        set
        {
            _Num = value;
            this.GetComponent<SpriteRenderer>().sprite = this.ItemImg[value];

            switch(Num)
            {
                case 1:
                    // The bonus is added only while the slot is still Off, and the state then
                    // turns On, so setting 1 again does not stack it.
                    if (IS == ItemState.Off)
                    {
                        Player.Item_AttackRange += 1;
                        IS = ItemState.On;
                    }
                    break;
                case 2:
                    GM.PlayerAni.runtimeAnimatorController = Resources.Load("PlayerStance_2") as RuntimeAnimatorController;
                    break;
            }

            if (Num != 0)
            {
                IS = ItemState.On;
            }
        }
    }
    public ItemState IS
    {
        get { return _IS; }
        set
        {
            _IS = value;
            if (value == ItemState.Off)
            {
                switch(Num)
                {
                    case 1:
                        Player.Item_AttackRange -= 1;
                        // Setting Num to 0 shows sprite 0 and, being zero, does not switch the
                        // state back On.
                        Num = 0;
                        break;
                }
            }
        }
    }
    public int Combo
    {
        get { return _Combo; }
        set
        {
            _Combo = value;
            Combos = Combo;
            // Item 3 turns seven combos into 1000 points; assigning 0 re-enters this setter, which
            // stores 0 and skips the reward.
            if(Num == 3 && value >= 7)
            {
                GM.Score += 1000;
                Combo = 0;
            }
        }
    }
}
