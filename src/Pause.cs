/*
 * Clicking the object toggles pause: GM.GS and Time.timeScale switch between Pause with 0 and Play
 * with 1.
 */
using UnityEngine;

public class Pause : MonoBehaviour {
	//게임 매니저
	public GameManager GM;

	#region Pause
	//PAUSE버튼을 클릭
	void OnMouseUp() {
		//일시정지 상태가 아니면(게임 실행중)
		if(GM.PauseCheck == false) {
			GM.PauseCheck = true;
			GM.GS = GameState.Pause;
			Time.timeScale = 0f;
		}
		//일시정지 상태면
		else if(GM.PauseCheck == true) {
			GM.PauseCheck = false;
			GM.GS = GameState.Play;
			Time.timeScale = 1f;
		}
	}
	#endregion
}
