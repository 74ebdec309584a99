/*
 * Drives the equipment upgrade panel. On enable it loads the text table, gives each item slot its
 * sprite, selects the first item and fills the panel. A level-up pays the cost, shakes the item
 * and plays a sound for one second, then rolls against the chance for the item's current level.
 * Either outcome plays its own clip, redraws the panel and recounts every item's stats.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class EquipmentManager : MonoBehaviour {

    public int current_cost;
    public int current_item_num;
    public int current_gear;
    /// <summary>
    /// Success chance per level, indexed by the item's level before the attempt, so it needs an
    /// entry for each level below lv_max.
    /// </summary>
    public float[] up_chance;
    
    public GameObject menu_equipment;
	public GameManager gm;
    public Equipment current_item;
    public Equipment[] item;
    public Sprite[] item_imgs;
    public Sprite[] info_imgs;

    public Text txt_current_lv;
    public Text txt_current_stat;
    public Text txt_current_info;
    public Text txt_current_upinfo;
    public Text txt_current_cost;

    public Image img_current_item;
    public Image img_current_info;
    public Image img_gear;

    public ParticleSystem eff_round;
    public ParticleSystem eff_dust;

    // csv
    int language;
    /// <summary>
    /// Rows of the text table: the language number picks the row, and keys such as the item name
    /// plus "_name" pick the text.
    /// </summary>
    List<Dictionary<string, object>> Equip_Info;
   
    private void OnEnable()
    {
        //csv
        Equip_Info = CSVReader.Read("EquipTable"); 

        current_gear = PlayerPrefs.GetInt("CurrentItem");        
		// Briefly activating the menu runs its first-activation setup, then leaves it hidden.
		menu_equipment.SetActive (true);
		menu_equipment.SetActive (false);
        for (int i = 0; i < item.Length; i++)
        {
            item[i].img_item.sprite = item_imgs[i];
        }
        item[0].Select_Item();

        Refresh();
    }

    public void LvUp()
    {
        // Currency must strictly exceed the cost, so an equal amount is refused. A nonzero shake,
        // set at the start of every attempt, blocks a new one.
        if (gm.MM.RP > current_item.item_cost && current_item.item_lv < current_item.lv_max
            && img_current_item.GetComponent<Shake>().shake == 0)

        {
            // The cost is paid before the roll and is not returned on failure.
            gm.MM.RP -= current_item.item_cost;
            StartCoroutine(Cor_LvUp());
        }
    }

    public void Refresh()
    {
        language = PlayerPrefs.GetInt("Language");
        img_current_item.sprite = item_imgs[current_item_num];
        img_current_info.sprite = info_imgs[current_item_num];

        string t_name = current_item.item_name + "_name" ;       
        txt_current_lv.text = "+" + current_item.item_lv + " " + Equip_Info[language][t_name];

        string t_info = current_item.item_name + "_info";

        txt_current_info.text =  Equip_Info[language][t_info] + "";
        switch (current_item.et)
        {
            case equipment_type.sword:
                txt_current_stat.text = "+" + current_item.stat_info;
                break;

            case equipment_type.armor:
                txt_current_stat.text = "+" + current_item.stat_info;
                break;

            case equipment_type.boots:
                txt_current_stat.text = "+" + current_item.stat_info + "%";
                break;

            case equipment_type.shoulder:
                txt_current_stat.text = "-" + current_item.stat_info + "%";
                break;

            default:
                break;
        }

        int t_next_lv = current_item.item_lv + 1;
        txt_current_upinfo.text = "+" + current_item.item_lv + " " + "→" + " +" + t_next_lv;
        txt_current_cost.text = current_item.item_cost + "";

        current_gear = PlayerPrefs.GetInt("CurrentItem");
        // The sprite path comes from the saved item number, e.g. 3 gives Items/Item_3.
        string t_string = "Items/Item_" + current_gear;
        img_gear.sprite = Resources.Load<Sprite>(t_string);

    }

    void Load()
    {
    }

    IEnumerator Cor_LvUp()
    {
        img_current_item.GetComponent<Shake>().shake = 1f;
        gm.MM.BSM.AS.clip = gm.MM.BSM.opening;
        gm.MM.BSM.AS.Play();
        yield return new WaitForSeconds(1f);

        float ran_lvup_chance = Random.Range(0f,1f);
        // Succeeds when the roll lands in the top up_chance share of 0 to 1; with 0.3 the roll
        // must be at least 0.7.
        if (ran_lvup_chance >= 1f - up_chance[current_item.item_lv])
        {
            current_item.item_lv++;
            eff_round.Play();
            eff_dust.Play();
            gm.MM.BSM.AS.clip = gm.MM.BSM.lvup;
            gm.MM.BSM.AS.Play();
        }
        else
        {
            gm.MM.BSM.AS.clip = gm.MM.BSM.fail;
            gm.MM.BSM.AS.Play();
        }

        for (int i = 0; i < item.Length; i++)
        {
            item[i].Count_Item_Stat();
        }
        Refresh();
    }

}
