/*
 * Shows Unity Ads rewarded placements and, when the viewer finishes one, adds 3 to a box count
 * stored in PlayerPrefs. Each placement has its own result callback.
 */
using UnityEngine.Advertisements;
using UnityEngine;

public class AdsManager : MonoBehaviour
{
    public GameObject Menu_Box;

    public void ShowRewardedAd()
    {
        // If the placement is not ready, nothing is shown and no callback runs.
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
    }

    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                // GetInt returns 0 for a missing key, so the first reward stores 3.
                int amount = PlayerPrefs.GetInt("Box1");
                PlayerPrefs.SetInt("Box1", 3 + amount);
                // Turning the menu off and on again sends OnDisable and then OnEnable to its
                // components.
                Menu_Box.SetActive(false);
                Menu_Box.SetActive(true);
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }

    public void ShowExtraRewardedVideo()
    {
        if (Advertisement.IsReady("extraRewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleExtraShowResult };
            Advertisement.Show("extraRewardedVideo", options);
        }
    }

    void HandleExtraShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("Extra Reward Video Is Done!");
                // This placement adds to Box2 and does not toggle the menu.
                int amount = PlayerPrefs.GetInt("Box2");
                PlayerPrefs.SetInt("Box2", 3 + amount);
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }
}
