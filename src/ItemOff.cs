/*
 * Releasing a click over this object's collider sets the linked Item's state to Off.
 */
using UnityEngine;

public class ItemOff : MonoBehaviour {

    public GameObject Item;

    private void OnMouseUp()
    {
        this.Item.GetComponent<Item>().IS = ItemState.Off;
    }
}
