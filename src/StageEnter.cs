/*
 * Fills a stage-entry panel from the InfoTable and SpawnTable CSVs and from PlayerPrefs when the
 * panel is enabled, then starts a stage, endless, jungle or run mode. Each start method shows the
 * scene cover, calls SceneClose, and starts a coroutine that waits 1.5 seconds before writing the
 * chosen mode into GM and calling SceneOpen. The endless variant cycles through 0, 1 and 2, stored
 * under "EndlessType".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StageEnter : MonoBehaviour
{
    public GameManager GM;
    public int Language;  //  Language
    public int Stage;
    public int EndlessType; //DEFAULT, SWIFT, IMMORTAL

    public bool Tutorial;
    public bool Boss;
    public bool Endless;

    public Text Txt_StageNum;
    public Text TxtGoal;
    public Text TxtGoalInfo;

    /// <summary>
    /// The icon at index 0 is shown for type 1 and the icon at index 1 for type 2. Type 0 shows
    /// neither icon.
    /// </summary>
    public GameObject[] EndlessTypeIcon;    //  0 = Swift, 1 = Immortal

    private int CurrentWorld;
    private int UnlockWorld;

    private void OnEnable()
    {
        Language = PlayerPrefs.GetInt("Language");
        EndlessType = PlayerPrefs.GetInt("EndlessType");

        List<Dictionary<string, object>> data = CSVReader.Read("InfoTable");
        // InfoTable rows are indexed by the language number, so the stored Language must be a
        // valid row index.
        string Goal = (string)data[Language]["Goal"];

        TxtGoal.text = Goal;

        CurrentWorld = PlayerPrefs.GetInt("CurrentWorld");
        UnlockWorld = PlayerPrefs.GetInt("UnlockWorld");

        if (Endless)
        {            
            string EndlessGoal = (string)data[Language]["EndlessGoal"];           

            TxtGoalInfo.text = EndlessGoal;
            Txt_StageNum.text = (string)data[Language]["Endless"];

            // Here only the matching icon is switched on. For type 0, both icons are left as they
            // are.
            switch (EndlessType)
            {
                case 0:
                    break;
                case 1:
                    EndlessTypeIcon[0].SetActive(true);
                    break;               
                case 2:
                    EndlessTypeIcon[1].SetActive(true);
                    break;               
            }
        }
        else
        {
            List<Dictionary<string, object>> data2 = CSVReader.Read("SpawnTable");

            // The goal is the stage's Wave value from SpawnTable times 5. For example, a Wave of 4
            // displays 20.
            int wave = (int)data2[Stage]["Wave"] * 5;

            TxtGoalInfo.text = string.Format("{0}", wave);
        }
    }

    void OnDisable()
    {
        // Stage is cleared whenever the panel closes, so it must be set again before the next
        // OnEnable reads it.
        Stage = 0;
    }

    public void StageStart()
    {
        // Each stage start costs one Bamboo, which is saved at once. With none left, the store
        // opens instead and ReStartStage is set to 0.
        if (GM.Bamboo > 0)
        {
            GM.Bamboo--;
            PlayerPrefs.SetInt("Bamboo", GM.Bamboo);
            GM.MM.Txt_Bamboo.text = string.Format("{0}/10", GM.Bamboo);
            GM.MM.SceneCover.gameObject.SetActive(true);
            GM.MM.SceneClose();
            // The coroutine is started by its name string, so the name must match StageOpen
            // exactly.
            StartCoroutine("StageOpen");
        }
        else
        {
            PlayerPrefs.SetInt("ReStartStage", 0);
            GM.MM.BambooStore.SetActive(true);
        }
    }

    public void EndlessStart()
    {
        GM.MM.SceneCover.gameObject.SetActive(true);
        GM.MM.SceneClose();
        StartCoroutine("EndlessOpen");
    }

    public void JungleStart()
    {
        GM.MM.SceneCover.gameObject.SetActive(true);
        GM.MM.SceneClose();
        StartCoroutine("JungleOpen");
    }

    public void RunModeStart()
    {
        GM.MM.SceneCover.gameObject.SetActive(true);
        GM.MM.SceneClose();
        StartCoroutine("RunModeOpen");
    }

    IEnumerator EndlessOpen()
    {
        // GM changes state only after this wait, while the scene cover is shown.
        yield return new WaitForSeconds(1.5f);

        GM.WS = WaveState.Endless;
        GM.GS = GameState.Ready;
        GM.MM.SceneOpen();
    }

    IEnumerator RunModeOpen()
    {
        yield return new WaitForSeconds(1.5f);

        GM.WS = WaveState.RunMode;
        GM.GS = GameState.Ready;
        GM.MM.SceneOpen();
    }

    IEnumerator JungleOpen()
    {
        yield return new WaitForSeconds(1.5f);

        GM.WS = WaveState.Jungle;
        GM.GS = GameState.Ready;
        GM.MM.SceneOpen();
    }

    IEnumerator StageOpen()
    {
        yield return new WaitForSeconds(1.5f);

        // Boss, Tutorial and Stage are copied from this panel into GM before the Ready state. WS
        // is not changed here.
        GM.Boss = Boss;
        GM.Tutorial = Tutorial;
        GM.Stage = Stage;
        GM.GS = GameState.Ready;
        GM.MM.SceneOpen();
    }

    public void NextEndless()
    {
        // The value is re-read from PlayerPrefs so that the stored value drives the cycle. Values
        // outside 0 to 2 match no case and are saved back unchanged.
        EndlessType = PlayerPrefs.GetInt("EndlessType");

        switch (EndlessType)
        {
            case 0:
                EndlessType = 1;
                EndlessTypeIcon[0].SetActive(true);
                EndlessTypeIcon[1].SetActive(false);
                break;
            case 1:
                EndlessType = 2;
                EndlessTypeIcon[0].SetActive(false);
                EndlessTypeIcon[1].SetActive(true);
                break;           
            case 2:
                EndlessType = 0;
                EndlessTypeIcon[0].SetActive(false);
                EndlessTypeIcon[1].SetActive(false);
                break;           
        }

        PlayerPrefs.SetInt("EndlessType", EndlessType);
    }

    public void PrevEndless()
    {
        // The cycle runs in reverse: 0 becomes 2, 2 becomes 1, and 1 becomes 0.
        EndlessType = PlayerPrefs.GetInt("EndlessType");

        switch (EndlessType)
        {
            case 0:
                EndlessType = 2;
                EndlessTypeIcon[0].SetActive(false);
                EndlessTypeIcon[1].SetActive(true);
                break;
            case 1:
                EndlessType = 0;
                EndlessTypeIcon[0].SetActive(false);
                EndlessTypeIcon[1].SetActive(false);
                break;            
            case 2:
                EndlessType = 1;
                EndlessTypeIcon[0].SetActive(true);
                EndlessTypeIcon[1].SetActive(false);
                break;           
        }

        PlayerPrefs.SetInt("EndlessType", EndlessType);
    }
}
