/*
 * Handles world selection on the map screen. OnEnable restores the saved scroll offset and current
 * world and numbers the stage buttons; OnDisable saves both back. NextWorld either moves into an
 * already unlocked world or, at the unlock frontier with enough stages cleared, opens the unlock
 * window. DoUnlockWorld spends RP through GM.MM, raises UnlockWorld and calls NextWorld to move
 * on. Two toggles flip GM's Extreme and Blind flags along with their check marks.
 */
using UnityEngine;
using UnityEngine.UI;
using Vibration;

public class MapManager : MonoBehaviour
{
    /// <summary>
    /// Highest world index the player may enter; NextWorld can only step to worlds up to this
    /// index.
    /// </summary>
    public int UnlockWorld;
    public int CurrentWorld;

    /// <summary>
    /// Indexed by the world being left: entry i gives the RP cost and the ClearStage count needed
    /// to open world i + 1.
    /// </summary>
    public int[] UnlockCost;
    public int[] UnlockStageCleared;

    public GameManager GM;
    public GameObject UnlockWindow;
    public Text UnlockCostTxt;

    public Image Map;

    public GameObject NextWorldButton;
    public GameObject PrevWorldButton;
    public GameObject WorkingOn;

    public GameObject[] World;

    public GameObject[] StageSelect;

    public GameObject ExtremeCheck;
    public GameObject BlindCheck;

    public Text WorldTxt;

    private void OnEnable()
    {
        Map.rectTransform.anchoredPosition = new Vector2(PlayerPrefs.GetFloat("MapPosition"), 0f);

        CurrentWorld = PlayerPrefs.GetInt("CurrentWorld");
        // The saved index must fall within World. The other world objects are not deactivated
        // here.
        World[CurrentWorld].SetActive(true);
        WorldTxt.text = string.Format("World - {0}", CurrentWorld + 1);

        UnlockWorld = PlayerPrefs.GetInt("UnlockWorld");

        // The loop starts at 1, so StageSelect[0] keeps whatever Stage it already has, and every
        // other button gets its own index.
        for (int i = 1; i < StageSelect.Length; i++)
        {
            StageSelect[i].GetComponent<StageSelect>().Stage = i;
        }
        Close_Next_Button();
    }

    private void Update()
    {

    }

    void OnDisable()
    {
        PlayerPrefs.SetFloat("MapPosition", Map.rectTransform.anchoredPosition.x);
        PlayerPrefs.SetInt("CurrentWorld", CurrentWorld);
    }

    public void NextWorld()
    {
        // Example: with UnlockWorld 1 and CurrentWorld 1, the player is at the frontier. If
        // ClearStage reaches UnlockStageCleared[1], the window opens showing UnlockCost[1].
        if (CurrentWorld >= UnlockWorld)
        {
            if (GM.ClearStage >= UnlockStageCleared[CurrentWorld])
            {
                UnlockWindow.SetActive(true);
                UnlockCostTxt.text = string.Format("{0}",UnlockCost[CurrentWorld]);

            }
        }
        else
        {
            World[CurrentWorld].SetActive(false);
            CurrentWorld++;
            PlayerPrefs.SetInt("CurrentWorld", CurrentWorld);
            World[CurrentWorld].SetActive(true);
            // Changing world resets the map scroll to x = 105.
            Map.rectTransform.anchoredPosition = new Vector2(105f, 0f);
            WorldTxt.text = string.Format("World - {0}", CurrentWorld + 1);
            Close_Next_Button();
        }
    }
    public void PrevWorld()
    {
        if (CurrentWorld > 0)
        {
            World[CurrentWorld].SetActive(false);
            CurrentWorld--;
            PlayerPrefs.SetInt("CurrentWorld", CurrentWorld);
            World[CurrentWorld].SetActive(true);
            Map.rectTransform.anchoredPosition = new Vector2(105f, 0f);
            WorldTxt.text = string.Format("World - {0}", CurrentWorld + 1);
            Close_Next_Button();
        }
    }
    //월드잠금
    public void DoUnlockWorld()
    {
        if (GM.MM.RP >= UnlockCost[CurrentWorld])
        {
            GM.MM.RP -= UnlockCost[CurrentWorld];
            PlayerPrefs.SetInt("RP", GM.MM.RP);
            UnlockWorld ++;
            PlayerPrefs.SetInt("UnlockWorld", UnlockWorld);
            UnlockWindow.SetActive(false);
            // After the increment CurrentWorld is below UnlockWorld, so this call takes the
            // advance branch.
            NextWorld();
        }
    }
    //극한 체크
    public void RunExtreme()
    {
        if (GM.Extreme == false)
        {
            GM.Extreme = true;
            ExtremeCheck.SetActive(true);
        }
        else
        {
            GM.Extreme = false;
            ExtremeCheck.SetActive(false);
        }
    }
    //어둠
    public void RunBlind()
    {
        if (GM.Blind == false)
        {
            GM.Blind = true;
            BlindCheck.SetActive(true);
        }
        else
        {
            GM.Blind = false;
            BlindCheck.SetActive(false);
        }
    }

    void Close_Next_Button()
    {
        // Index 4, the fifth world, is the last, so the next button gives way to the WorkingOn
        // notice.
        if (CurrentWorld == 4)
        {
            NextWorldButton.SetActive(false);
            WorkingOn.SetActive(true);
        }
        else
        {
            NextWorldButton.SetActive(true);
            WorkingOn.SetActive(false);
        }
    }
}
