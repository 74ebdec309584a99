/*
 * Shows frames per second from a smoothed frame time, rounded to a whole number.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPS : MonoBehaviour
{
    public Text FPSTxt;

    private float deltaTime = 0.0f;

    void Update()
    {
        // Moves 10% toward each new frame time, e.g. a 0.016 average and a 0.026 frame give 0.017.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
        float fps = 1.0f / deltaTime;
        FPSTxt.text = string.Format("{0:0.}", fps);
    }
}
