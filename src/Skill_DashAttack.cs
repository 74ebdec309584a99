/*
 * Dash hitbox that lives 0.25 seconds after each enable. Every trigger contact with an
 * "Enemy"-tagged collider adds a combo. It takes 4 HP from monsters, destroys bullets, and
 * vibrates when vibration is on, even for enemies that have neither component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Skill_DashAttack : MonoBehaviour {
    public GameManager GM;
    public float DashTime;

    void OnEnable() {
        DashTime = 0.25f;
        // Stopping first means a re-enable restarts the full 0.25 s window instead of running two
        // timers.
        StopCoroutine("DashTimer");
        StartCoroutine("DashTimer");
    }

    private void OnTriggerEnter(Collider other) {
        if (other.tag == "Enemy") {
            if (other.GetComponent<Monster>() != null) {
                other.gameObject.GetComponent<Monster>().HP -= 4;
                GM.Combo += 1;
            }
            if (other.GetComponent<Bullet>() != null) {
                Destroy(other.gameObject);
                GM.Combo += 1;
            }
            if (GM.Vibration) {
                VibrationManager.Vibrate(20);
            }
        }
    }

    IEnumerator DashTimer() {
        yield return new WaitForSeconds(DashTime);
        gameObject.SetActive(false);
    }

}
