using UnityEngine;

public class Shake : MonoBehaviour {
    public Transform camTransform;

    //The higher the value shake variable is, the more the camera will shake

    public float shake;

    //How much the camera shakes. 
    //Lower value is smoother, higher value is rougher.

    public float shakeAmount = 0.7f;
    public float decreaseFactor = 1.0f;

    Vector3 originalPos;

    void Awake() {
        if (camTransform == null) {
            camTransform = GetComponent(typeof(Transform)) as Transform;
        }
    }

    void OnEnable() {
        originalPos = camTransform.localPosition;
    }

    //This will be called every update
    void Update() {
        if (shake > 0) {
            camTransform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;

            shake -= Time.deltaTime * decreaseFactor;
        } else {
            shake = 0.0f;
            camTransform.localPosition = originalPos;
        }
    }
}
