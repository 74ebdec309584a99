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
        float TempFloat = PlayerPrefs.GetFloat("MapPosition");
        Map.rectTransform.anchoredPosition = new Vector2(TempFloat, 0f);

        CurrentWorld = PlayerPrefs.GetInt("CurrentWorld");
        World[CurrentWorld].SetActive(true);
    }

    void OnDisable()
    {
        float TempFloat = Map.rectTransform.anchoredPosition.x;
        PlayerPrefs.SetFloat("MapPosition", TempFloat);
    }
}
