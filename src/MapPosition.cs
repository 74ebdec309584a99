/*
 * Restores the saved map offset and world when enabled, using MapManager's keys, and saves only
 * the offset when disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using Vibration;

public class MapPosition : MonoBehaviour
{
    public int UnlockWorld;
    public int CurrentWorld;

    public Image Map;

    public GameObject[] World;

    private void OnEnable()
    {
        Map.rectTransform.anchoredPosition = new Vector2(PlayerPrefs.GetFloat("MapPosition"), 0f);

        CurrentWorld = PlayerPrefs.GetInt("CurrentWorld");
        World[CurrentWorld].SetActive(true);
    }

    void OnDisable()
    {
        PlayerPrefs.SetFloat("MapPosition", Map.rectTransform.anchoredPosition.x);
    }
}
