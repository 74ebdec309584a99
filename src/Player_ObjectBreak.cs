/*
 * Pushes any trigger-entering collider tagged Object leftward with a force of 500 along negative
 * x.
 */
using UnityEngine;

public class Player_ObjectBreak : MonoBehaviour {
	public PlayerManager PM;

	//원거리 무기 - 오브젝트 충돌
	void OnTriggerEnter(Collider other) {
		if(PM.PS == PlayerState.Attack) {
		}
		if(other.tag == "Object") { //오브젝트일 때만 발동 - 20-05-07
			other.GetComponent<Rigidbody>().AddForce(Vector3.right * -500f);
		}
	}
}
