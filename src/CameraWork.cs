/*
 * Shakes the camera: setting CameraShake true moves it around its starting position for ShakeTime
 * seconds, then puts it back and sets CameraShake false again. Setting it false stops a shake, so
 * false then true starts a new one (BoxMove does so on each hit).
 */
using System.Collections;
using UnityEngine;

public class CameraWork : MonoBehaviour
{
    public float ShakeAmount = 0.1f;
    public float ShakeTime = 0.1f;

    Vector3 OriginPos;
    bool _CameraShake;

    public bool CameraShake
    {
        get { return _CameraShake; }
        set
        {
            _CameraShake = value;
            StopCoroutine("Shaking");
            transform.localPosition = OriginPos;
            if (value)
            {
                StartCoroutine("Shaking");
            }
        }
    }

    void Awake()
    {
        OriginPos = transform.localPosition;
    }

    IEnumerator Shaking()
    {
        for (float t = 0; t < ShakeTime; t += Time.deltaTime)
        {
            transform.localPosition = OriginPos + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0) * ShakeAmount;
            yield return null;
        }
        transform.localPosition = OriginPos;
        _CameraShake = false;
    }
}
