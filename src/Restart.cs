/*
 * Resets the time scale to normal when shown and reloads the play scene on click. GoHome also adds
 * this run's kills to the saved total and clears both restart flags first.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class Restart : MonoBehaviour
{
    public GameManager GM;

    void OnEnable()
    {
        Time.timeScale = 1.0f;
    }

    void OnMouseUp()
    {
        SceneManager.LoadScene("Scene_Play");
    }

    public void GoHome()
    {
        PlayerPrefs.SetInt("TotalKill", PlayerPrefs.GetInt("TotalKill") + this.GM.KillCount);
        PlayerPrefs.SetInt("ReStartEndless", 0);
        PlayerPrefs.SetInt("ReStartStage", 0);

        SceneManager.LoadScene("Scene_Play");
    }
}
