/*
 * Plays the menu's sounds on one AudioSource: EquipmentManager sets opening, lvup or fail on AS
 * itself, and ClickBuy, ClickBag and ClickPotion each play their own clip.
 */
using UnityEngine;

public class ButtonSoundManager : MonoBehaviour
{
    public AudioSource AS;
    //장비 강화
    public AudioClip opening;
    public AudioClip lvup;
    public AudioClip fail;
    //버튼
    public AudioClip buy;
    public AudioClip bag;
    public AudioClip potion;

    public void ClickBuy()
    {
        Play(buy);
    }

    public void ClickBag()
    {
        Play(bag);
    }

    public void ClickPotion()
    {
        Play(potion);
    }

    void Play(AudioClip clip)
    {
        AS.clip = clip;
        AS.Play();
    }
}
