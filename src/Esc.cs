/*
 * Handles the escape key for one screen. It hides Obj unless a higher-priority window is open;
 * otherwise, on the main screen, it opens OpenObj and pauses play. On leaving, it asks for a
 * rating or quits.
 */
using UnityEngine;

public class Esc : MonoBehaviour {

	public MainManager MM;

	public GameObject Obj;			// esc로 끌 게임오브젝트
	public GameObject HighObj;		// esc로 끌 우선순위
	public GameObject HighObj2;		// esc로 끌 우선순위2
	public GameObject OpenObj;		// esc로 켤 게임오브젝트

	public bool IsMain;				// 메인화면여부
	public bool IsPlay;				// 플레이화면에서 메인화면으로/ 메인화면에서 플레이로/ 플에이화면먼/ 메인화면만
									// 껏던 오브젝트 다시 킬 목적

	void Update() 
	{
		if (Input.GetKeyDown ("escape"))
		{
			if (HighObj != null && HighObj2 != null && !HighObj.activeSelf && !HighObj2.activeSelf) {Obj.SetActive(false);}
			// The else belongs to this check, so the branches below run only when HighObj is
			// unassigned.
			if (HighObj != null && HighObj2 == null && !HighObj.activeSelf) {Obj.SetActive (false);}

			else if (HighObj == null)
			{
				if (!IsMain && !IsPlay) 
				{
					Obj.SetActive (false);
				}
				else if (IsMain && Obj == null)
				{
					// Tag lookup finds only active objects, so OpenObj opens only when no menu is
					// showing.
					if (GameObject.FindGameObjectWithTag ("Menu") == null) {OpenObj.SetActive (true);}

					if (IsPlay) 
					{
						MM.GM.OnPause ();
					}
				}
			}
		}
	}

    public void EscapeApp()
    {
        MM.AppRatingCheck = PlayerPrefs.GetInt("AppRatingCheck");
        if (MM.AppRatingCheck == 0)
        {
            MM.AppRatingMenu.SetActive(true);
        }
        if (MM.AppRatingCheck == 1)
        {
            Application.Quit();
        }
    }

	void OnDisable()
	{
		if (HighObj != null) {HighObj.SetActive (false);}
		if (HighObj2 != null) {HighObj2.SetActive (false);}
	}
}
