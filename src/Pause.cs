/*
 * Clicking the object toggles pause: GM.GS and Time.timeScale switch between Pause with 0 and Play
 * with 1.
 */
using UnityEngine;

public class Pause : MonoBehaviour {
	//게임 일시 정지 체크
	public bool PauseCheck;
	//게임 매니저
	public GameManager GM;

	#region Pause
	//PAUSE버튼을 클릭
	void OnMouseUp() {
		//일시정지 상태가 아니면(게임 실행중)
		if(PauseCheck == false) {
			PauseCheck = true;
			GM.GS = GameState.Pause;
			Time.timeScale = 0f;
		}
		//일시정지 상태면
		else if(PauseCheck == true) {
			PauseCheck = false;
			GM.GS = GameState.Play;
			Time.timeScale = 1f;
		}
	}
	#endregion
}
