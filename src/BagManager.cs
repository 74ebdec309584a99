/*
 * Holds an ItemManager reference; its OnEnable does nothing.
 */
using UnityEngine;

public class BagManager : MonoBehaviour
{
    public ItemManager IM;

    void OnEnable()
    {

    }

}
