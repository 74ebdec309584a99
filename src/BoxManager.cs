/*
 * Runs a loot-box screen whose box counts and jackpot counter are kept in PlayerPrefs. A Set
 * button picks the box index, Open_Menu_OpenBox shows that box if any are owned, and OpenBox
 * starts a shake and looping sound, then a coroutine reveals it. A second tap skips the wait.
 * RewardComeOut then rolls a number, lets the per-box method pick the reward kind and amount, uses
 * up one box, adds the reward to the saved totals and shows it. The Buy methods trade gold for
 * boxes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class BoxManager : MonoBehaviour {

	public MainManager MM;

	public GameObject Menu_OpenBox;
	public GameObject Box;
	public GameObject RewardBG;
	public Image BoxImg;
	public Sprite[] BoxImgs_Close;
	public Sprite[] BoxImgs_Open;
	public Sprite[] RewardImgs;
	public Image RewardImg;
	public Text RewardTxt;

	/// <summary>
	/// Index 0 to 2 of the chosen box, set by Set0 to Set2; it indexes BoxCount, BoxCost and both
	/// box sprite arrays.
	/// </summary>
	int SelectBox;
	public int[] BoxCount;
	public Text[] BoxCountTxt;

	public int[] BoxCost;
	public Text[] BoxCostTxt;
	public ParticleSystem UnlockEff;
	public ParticleSystem UnlockEff2;

	public bool Opening;
	/// <summary>
	/// Seconds the box shakes, and also how long _OpenBox waits before opening it.
	/// </summary>
	float ShakeTime = 1.5f;

	//Reward
	public int RewardKind; // 1=RP, 2=Gold, 3=Item
	public int ItemKind; // 3= Bamboo
	public int RewardChance;
	public int RewardRP;
	public int RewardGold;
	public int RewardItem;

	public Image BoxAdImg;
	public Sprite[] BoxAdImgList;
	public AudioSource AS;
	public AudioClip[] BoxAC;

	/// <summary>
	/// Counts opens since the last top-tier reward; at 10 or more the next roll is forced into the
	/// top tier.
	/// </summary>
	public int JackPotCount;

	public void Set0()
	{
		SelectBox =0;
	}

	public void Set1()
	{
		SelectBox =1;
	}

	public void Set2()
	{
		SelectBox=2;
	}

	/// <summary>
	/// Reloads the owned counts and jackpot counter from PlayerPrefs each time the screen is
	/// enabled, so purchases saved elsewhere show up.
	/// </summary>
	void OnEnable()
	{
		BoxCount = new int[3] ;
		for (int i = 0; i <= 2; i++) {
			
			BoxCount [i] = PlayerPrefs.GetInt ("Box" + i.ToString ());

		}


		JackPotCount =  PlayerPrefs.GetInt ("JackPotCount");

		BoxCostTxt [0].text = string.Format("{0}" ,BoxCost[0]);
		BoxCostTxt [1].text = string.Format("{0}" ,BoxCost[1]);
		BoxCostTxt [2].text = string.Format("{0}" ,BoxCost[2]);
	}

	/// <summary>
	/// Rewrites the count labels every frame, pins the box at the local origin, and swaps the ad
	/// button sprite depending on whether a rewarded video is ready.
	/// </summary>
	void Update()
	{
		for (int i = 0; i <= 2; i++) {
			BoxCountTxt [i].text = string.Format("x{0}" ,BoxCount[i]);
		}

		RectTransform BoxRect = Box.GetComponent<Image> ().GetComponent<RectTransform>();




		BoxRect.localPosition = new Vector3 (0, 0, 0);

		if (Advertisement.IsReady ("rewardedVideo")) {
			BoxAdImg.sprite = BoxAdImgList [1];
		} else {
			BoxAdImg.sprite = BoxAdImgList [0];
		}

	}

	public void Open_Menu_OpenBox()
	{
		if (BoxCount[SelectBox] >0) {
			Menu_OpenBox.SetActive (true);
			RewardImg.gameObject.SetActive (false);

			Box.SetActive (true);
			Opening = false;
			Box.GetComponent<Shake> ().shake = 0;

			BoxImg.sprite = BoxImgs_Close [SelectBox];
			RewardKind = 0;
		}

	}

	/// <summary>
	/// The first tap starts opening. A tap while Opening is true stops the coroutine and reveals
	/// the reward at once, with the same effects and sound.
	/// </summary>
	public void OpenBox()
	{
		if (Opening) {
			StopAllCoroutines ();
			RewardComeOut ();
			UnlockEff.Play ();
			UnlockEff2.Play ();

			MM.UIAS.clip = BoxAC [1];
			MM.UIAS.loop = false;
			MM.UIAS.Play ();

		} else {

		
			// Opening stays true after the reveal; only Open_Menu_OpenBox sets it back to false.
			if (BoxCount [SelectBox] > 0 && Opening == false) {

				Opening = true;
		
				Box.GetComponent<Shake> ().shake = ShakeTime;

				MM.UIAS.clip = BoxAC [0];

				MM.UIAS.loop = true;

				MM.UIAS.Play ();
				StartCoroutine ("_OpenBox");
			
			}
		}


	}

	IEnumerator _OpenBox()
	{
		
			yield return new WaitForSeconds (ShakeTime);

			BoxImg.sprite = BoxImgs_Open [SelectBox];


			UnlockEff.Play ();
			UnlockEff2.Play ();


			MM.UIAS.clip = BoxAC [1];

			MM.UIAS.loop = false;

			MM.UIAS.Play ();

		
			// A one-second pause after the open sprite and effects, before the reward appears.
			yield return new WaitForSeconds (1f);
			RewardComeOut ();
		
	}

	void RewardComeOut()
	{
		Box.SetActive (false);
		RewardImg.gameObject.SetActive (true);

		// Unity's integer Random.Range excludes the upper bound, so this gives 0 to 1000.
		RewardChance = Random.Range (0, 1001);

		switch (SelectBox) {
		case 0:
			Reward_Box0 ();
			break;
		case 1:
			Reward_Box1 ();
			break;
		case 2:
			Reward_Box2 ();
			break;
		}

		// The compound assignment returns the already decremented count, so the saved value
		// matches the array.
		PlayerPrefs.SetInt ("Box" + SelectBox.ToString (), BoxCount [SelectBox] -= 1);

		switch (RewardKind) {
		case 1:
			RewardTxt.text = string.Format ("{0:#,###} RP!!", RewardRP);

			int RP = PlayerPrefs.GetInt ("RP");
			PlayerPrefs.SetInt ("RP", RewardRP + RP);
			break;

		case 2:
			RewardTxt.text = string.Format ("{0:#,###} Gold!!", RewardGold);

			int Gold = PlayerPrefs.GetInt ("Gold");
			PlayerPrefs.SetInt ("Gold", RewardGold + Gold);
			break;

		case 3:
			RewardTxt.text = string.Format ("x{0} !!", RewardItem);

			switch (ItemKind) {
			case 3:
					MM.GM.Bamboo += RewardItem;
					PlayerPrefs.SetInt ("Bamboo", MM.GM.Bamboo);
					MM.Txt_Bamboo.text = string.Format ("x{0}" , MM.GM.Bamboo);
					break;
			}


			break;

		}

		// The reward sprite is indexed by RewardKind, so RewardImgs needs at least four entries.
		RewardImg.sprite = RewardImgs [RewardKind];

		if (RewardKind == 3) {
			RewardImg.sprite = RewardImgs [ItemKind];
		}

		MM.RefreshMoney ();

		RewardBG.SetActive (true);
	}

	/// <summary>
	/// Each box's thresholds add up to 1000, so every roll lands in one tier. Here the tiers are 0
	/// to 80, 81 to 930 and 931 to 1000.
	/// </summary>
	void Reward_Box0()
	{
		int _Chance_1 = 80;
		int _Chance_2 = 850;
		int _Chance_3 = 70;

		// Picks 1, 2 or 3, meaning RP, Gold or an item.
		int kind = Random.Range (1, 4);

		if (JackPotCount >= 10) 
		{
			// 970 is above 80 + 850 = 930, so the top tier is forced and the counter resets to 0.
			RewardChance =  970;
		}

		switch (kind) {
		    case 1:
			if (RewardChance <= _Chance_1) {
				RewardRP = Random.Range (1, 3);
				JackPotCount += 1;
			} else if (RewardChance <= _Chance_1 + _Chance_2) {
				RewardRP = Random.Range (3, 11);
				JackPotCount += 1;
			} else if (RewardChance <= _Chance_1 + _Chance_2 + _Chance_3) {
				RewardRP = Random.Range (11, 15);
				JackPotCount = 0;
			}
			break;

		      case 2:
			if (RewardChance <= _Chance_1) {
				RewardGold = Random.Range (20, 50);
				JackPotCount += 1;
			} else if (RewardChance <= _Chance_1 + _Chance_2) {
				RewardGold = Random.Range (50, 100);
				JackPotCount += 1;
			} else if (RewardChance <= _Chance_1 + _Chance_2 + _Chance_3) {
				RewardGold = Random.Range (100, 250);
				JackPotCount = 0;
			}
			break;

			// Items ignore the roll: always Bamboo, 1 to 4 of them.
			case 3:
			ItemKind = 3;
			RewardItem = Random.Range (1,5);
			JackPotCount += 1;
			break;
	}
		PlayerPrefs.SetInt ("JackPotCount", JackPotCount);
		RewardKind = kind;
	}

	void Reward_Box1()
	{
		int _Chance_1 = 110;
		int _Chance_2 = 850;
		int _Chance_3 = 40;

		// This box only gives RP or Gold.
		int kind = Random.Range (1, 3);

		if (JackPotCount >= 10) 
		{
			// 970 is above 110 + 850 = 960, so this also forces the top tier. That tier lowers the
			// counter by 5 instead of resetting it, so from 10 it drops to 5.
			RewardChance =  970;
		}
		switch (kind) {

		case 1:
			if (RewardChance <= _Chance_1) {
				RewardRP = Random.Range (5, 30);
				JackPotCount += 1;
			} else if (RewardChance <= _Chance_1 + _Chance_2) {
				RewardRP = Random.Range (31, 71);
				JackPotCount += 1;
			} else if (RewardChance <= _Chance_1 + _Chance_2 + _Chance_3) {
				RewardRP = Random.Range (71, 141);
				JackPotCount -=5;
			}
			break;

		case 2:
			if (RewardChance <= _Chance_1) {
				RewardGold = Random.Range (50, 100);
				JackPotCount += 1;
			} else if (RewardChance <= _Chance_1 + _Chance_2) {
				RewardGold = Random.Range (100, 250);
				JackPotCount += 1;
			} else if (RewardChance <= _Chance_1 + _Chance_2 + _Chance_3) {
				RewardGold = Random.Range (300, 450);
				JackPotCount -=5;
			}
			break;
		}
		PlayerPrefs.SetInt ("JackPotCount", JackPotCount);
		RewardKind = kind;
	}

	void Reward_Box2()
	{
		int _Chance_1 = 110;
		int _Chance_2 = 850;
		int _Chance_3 = 40;

		// This box always gives RP; a forced roll of 990 lands in the 961 to 1000 tier.
		int kind = 1;


		if (JackPotCount >= 10) 
		{
			RewardChance =  990;
		}

		switch (kind) {
		case 1:
			if (RewardChance <= _Chance_1) {
				RewardRP = Random.Range (10, 50);
				JackPotCount += 1;
			} else if (RewardChance <= _Chance_1 + _Chance_2) {
				RewardRP = Random.Range (50, 150);
				JackPotCount += 1;
			} else if (RewardChance <= _Chance_1 + _Chance_2 + _Chance_3) {
				RewardRP = Random.Range (200, 350);
				JackPotCount -=5;
			}
			break;
		}
		PlayerPrefs.SetInt ("JackPotCount", JackPotCount);
		RewardKind = kind;
	}

	/// <summary>
	/// Stops a pending reveal, so closing mid-shake gives no reward and keeps the box.
	/// </summary>
	public void Escape()
	{
		StopAllCoroutines ();
		MM.UIAS.loop = false;
		UnlockEff.Stop ();
		UnlockEff2.Stop ();
	}



	/// <summary>
	/// The compound assignments return the new gold and box totals, and those are saved.
	/// </summary>
	public void Buy_Box0()
	{
		if (MM.Gold >= BoxCost [0]) {
			PlayerPrefs.SetInt ("Gold", MM.Gold -= BoxCost [0]);
			PlayerPrefs.SetInt ("Box0", BoxCount [0] += 1);
		}
	}

	public void Buy_Box1()
	{
		if (MM.Gold >= BoxCost [1]) {
			PlayerPrefs.SetInt ("Gold", MM.Gold -= BoxCost [1]);
			PlayerPrefs.SetInt ("Box1", BoxCount [1] += 1);
		}
	}

	public void Buy_Box2()
	{
		if (MM.Gold >= BoxCost [2]) {
			PlayerPrefs.SetInt ("Gold", MM.Gold -= BoxCost [2]);
			PlayerPrefs.SetInt ("Box2", BoxCount [2] += 1);
		}
	}

	public void Get_AdsBox()
	{

	}

}
