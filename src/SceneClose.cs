/*
 * Fades a cover image to dark grey when enabled. It raises the alpha by 0.1 every 0.05 s until it
 * is opaque, which takes roughly ten steps, or half a second, from 0.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SceneClose : MonoBehaviour {
    public Image SceneCover;

    void OnEnable()
    {
        StartCoroutine("_SceneClose");
    }

    IEnumerator _SceneClose()
    {
        float Alpha = this.SceneCover.color.a;
        this.SceneCover.color = new Color(0.1f, 0.1f, 0.1f, Alpha + 0.1f);

        yield return new WaitForSeconds(0.05f);

        if(this.SceneCover.color.a < 1.0f)
        {
            StartCoroutine("_SceneClose");
        }
    }

}
