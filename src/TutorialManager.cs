/*
 * The tutorial. On the main menu TutorialArrow shows a first-time player, one who has cleared no
 * stage, an arrow to the map. At a tutorial stage's first play GameManager pauses the game and
 * calls TutorialRun, which shows the tutorial panel; its close button calls GameManager.UnPause.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
    //맵 버튼을 가리키는 화살표
    public GameObject Arrow;
    //튜토리얼 패널
    public GameObject TutorialPanel;

    public void TutorialArrow()
    {
        Arrow.SetActive(PlayerPrefs.GetInt("ClearStage") == 0);
    }

    public void TutorialRun()
    {
        TutorialPanel.SetActive(true);
    }
}
