/*
 * Backs the options panel: toggles copy the sound and vibration flags from GM when shown and write
 * them back when changed, and buttons switch between options, credits and a one-time rating prompt
 * stored under AppRatingCheck.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class OptionManager : MonoBehaviour {
	public bool IsMain;
	public GameManager GM;
	//UI 오브젝트
	public Toggle Sound;
	public Toggle Vibration;

	public GameObject Options;
	public GameObject Credits;
	public GameObject AppRating;

	#region OptionUI
	private void OnEnable() {
		// Toggles are synced from GM each time the panel opens.
		Sound.isOn = GM.Sound;
		Vibration.isOn = GM.Vibration;
		if(IsMain) {
			Options.SetActive(true);
			Credits.SetActive(false);
			AppRating.SetActive(false);
		}
	}

	public void SoundControl() {
		var isOn = Sound.isOn;
		// Sets GM.Sound to the toggle's state.
		if(isOn == false)
			GM.Sound = false;

		if(isOn == true)
			GM.Sound = true;
	}

	public void VibrationControl() {
		var isOn = Vibration.isOn;
		if(isOn == false)
			GM.Vibration = false;

		if(isOn == true)
			GM.Vibration = true;
	}

	public void CreditOpen() {
		Options.SetActive(false);
		Credits.SetActive(true);
	}

	public void OptionOpen() {
		Options.SetActive(true);
		Credits.SetActive(false);
	}

	public void RatingApp() {
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.valsalin.swordfight");
	}

	public void EscapeApp() {
		// PlayerPrefs.GetInt returns 0 for a missing key, so the first escape shows the rating
		// prompt; once either answer stores 1, escape quits.
		var Check = PlayerPrefs.GetInt("AppRatingCheck");
		if(Check == 0) {
			Options.SetActive(false);
			AppRating.SetActive(true);
		}

		if(Check == 1) {
			Application.Quit();
		}
	}

	public void AppRating_Yes() {
		// Yes grants 5 Box0 chests once, hides this panel and opens the store page.
		PlayerPrefs.SetInt("AppRatingCheck", 1);
		var currentBox0 = PlayerPrefs.GetInt("Box0");
		currentBox0 += 5;
		PlayerPrefs.SetInt("Box0", currentBox0);
		gameObject.SetActive(false);
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.valsalin.swordfight");
	}

	public void AppRating_No() {
		PlayerPrefs.SetInt("AppRatingCheck", 1);
		AppRating.SetActive(false);
		Application.Quit();
	}
	#endregion
}
