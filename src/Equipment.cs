/*
 * One upgradable piece of equipment in EquipmentManager's panel (sword, armor, boots, shoulder).
 * Its level is kept in PlayerPrefs under item_name and read at the first activation.
 * Count_Item_Stat works out from the level the bonus ItemActive adds when a stage starts (stat),
 * the number the panel shows (stat_info) and the next upgrade's cost. Select_Item makes it the
 * manager's current item and refreshes the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class Equipment : MonoBehaviour
{
    public EquipmentManager em;
    public Image img_item;
    public string item_name;
    public equipment_type et;
    public int lv_max;

    public int item_cost;
    //sword: 공격 범위, armor: 체력, boots: 골드 확률(%), shoulder: 추가 SP(%)
    public float stat;
    public string stat_info;

    int _item_lv;
    //레벨은 아이템 이름으로 저장
    public int item_lv
    {
        get { return _item_lv; }
        set
        {
            _item_lv = value;
            PlayerPrefs.SetInt(item_name, value);
        }
    }

    void Awake()
    {
        _item_lv = PlayerPrefs.GetInt(item_name);
        Count_Item_Stat();
    }

    public void Select_Item()
    {
        em.current_item = this;
        em.current_item_num = System.Array.IndexOf(em.item, this);
        em.Refresh();
    }

    public void Count_Item_Stat()
    {
        switch (et)
        {
            case equipment_type.sword:
                stat = item_lv / 10f;
                break;

            case equipment_type.armor:
                stat = item_lv / 2;
                break;

            default:
                stat = item_lv * 2;
                break;
        }
        stat_info = stat.ToString();
        item_cost = (item_lv + 1) * 100;
    }
}
