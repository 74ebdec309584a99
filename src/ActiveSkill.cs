/*
 * Runs the one active skill the player has chosen. Start reads the skill index from PlayerPrefs
 * and uses it to pick the skill's cost, duration and button art from parallel arrays. The public
 * Skill_Charging compares the player manager's SP with that cost and either fills the cooldown
 * gauge or arms the skill. Skills 0 and 2 fire as soon as they are armed, while 1, 3 and 4 wait
 * for OnMouseUp or the directional OnSkill_Right and OnSkill_Left calls. Every start and end goes
 * through the SkillOn setter, which calls OnSkillOn or OnSkillOff, and Update counts the duration
 * down while the skill is on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ActiveSkill : MonoBehaviour
{
    public PlayerManager PM;
    public ParticleSystem Eff;
    public Sprite[] OnButtonImg;
    public Sprite[] OffButtonImg;
    public Image Gauge_CoolDown;
    public Image Gauge_TimeLeft;

    /// <summary>
    /// Copy of SP made in every Update; this class only writes it.
    /// </summary>
    public int SkillPoint;

    /// <summary>
    /// SP is the cost of this skill, not the player's pool, which is PM.SP. The setter clamps it to
    /// 0..5000, so assigning 6000 stores 5000 and -10 stores 0.
    /// </summary>
    private int _SP;
    public int SP
    {
        get
        {
            return _SP;
        }
        set
        {
            _SP = Mathf.Clamp(value, 0, 5000);
        }
    }

    /// <summary>
    /// These arrays, together with OnButtonImg, OffButtonImg and SkillArrow, are indexed by
    /// CurrentSkill, so each needs an entry for every skill index that can be saved, or Start
    /// throws.
    /// </summary>
    public int[] SpAmount;
    public int CurrentSkill;
    public float[] SkillTimes;
    /// <summary>
    /// Skill_Charging sets this for skills 1, 3 and 4 only. Skills 1 and 3 clear it when used, and
    /// skill 4 keeps it true across its dashes until OnSkillOff.
    /// </summary>
    public bool SkillReady;

    public float SkillTime;
    /// <summary>
    /// Counts down from SkillTime in Update and is restored to SkillTime in OnSkillOff. Skill 4
    /// forces it to 0.25 after its last dash.
    /// </summary>
    public float SkillTimeLeft;

    private bool _SkillOn;
    /// <summary>
    /// The setter runs OnSkillOn on every true assignment, even when the skill is already on, and
    /// OnSkillOff on every false one. Skill 4 relies on this: each dash assigns true again, and so
    /// passes through OnSkillOn once per dash.
    /// </summary>
    public bool SkillOn
    {
        get
        {
            return _SkillOn;
        }
        set
        {
            _SkillOn = value;
            if (SkillOn == true)
            {
                OnSkillOn();
            }
            if (SkillOn == false)
            {
                OnSkillOff();
            }
        }
    }

    public GameObject Skill0_Wind;
    public GameObject Skill4_DashAttackZone;

    public Animator Eff_Skill1;
    private float DashDistance;
    /// <summary>
    /// World x the dash moves toward, 6 units from the player in the chosen direction; DashRight
    /// and DashLeft read it.
    /// </summary>
    private float DashEndPosition;
    /// <summary>
    /// Dashes left in the current charge: set to 3 when skill 4 is armed and decremented in
    /// OnSkillOn.
    /// </summary>
    private int DashCount;
    /// <summary>
    /// Index of the next Eff_Skill4_Wind entry; Skill4_Eff advances it and sets it back to 0 after
    /// the last one.
    /// </summary>
    private int Skill4EffCount;
    public Animator Eff_Skill4_Dragon;
    public Animator Eff_Skill4_Drill;
    public Animator Eff_Skill4_Line;
    public Animator Eff_Skill4_Dust;
    public Animator[] Eff_Skill4_Wind;
    public AudioClip AC_Skill1;
    public AudioClip AC_SkillReady;
    public GameObject Skill2_Shield;
    public ParticleSystem Skill2_Break;
    public Bullet_Storm Skill3_Storm;
    public AudioClip[] Skill3_AC;
    /// <summary>
    /// These clip arrays are indexed by a random 0..2, so each needs three entries. Skill3_AC needs
    /// seven: 0..5 for the voice clips and 6 for the second audio source.
    /// </summary>
    public AudioClip[] Skin3_Skill3_AC;
    public AudioClip[] Skin5_Skill3_AC;
    public AudioClip[] Skin6_Skill3_AC;
    public AudioClip[] Skin8_Skill3_AC;
    public AudioClip[] Skill4_AC;

    public GameObject SkillButton;
    public Image Skill_L;
    public Image Skill_R;
    public Sprite[] SkillArrow;

    public Animator[] GunSkill;
    /// <summary>
    /// Index of the next GunSkill animator that GunSkill1 shows; set back to 0 after the last one.
    /// </summary>
    public int GunEffCount;

    public Animator Eff_Skin8_Skill1;
    public AudioClip[] AC_Skin8_Skill1;


    private void Start()
    {
        // GetInt returns 0 when the key is missing, so skill 0 is used until another index is
        // saved.
        CurrentSkill = PlayerPrefs.GetInt("CurrentSkill");

        // Goes through the SP setter, so the cost is clamped.
        SP = SpAmount[CurrentSkill];
        SkillTime = SkillTimes[CurrentSkill];
        SkillTimeLeft = SkillTime;
        // The button shows its off sprite until Skill_Charging swaps in the on sprite.
        GetComponent<Image>().sprite = OffButtonImg[CurrentSkill];

        Skill_L.sprite = SkillArrow[CurrentSkill];
        Skill_R.sprite = SkillArrow[CurrentSkill];
        // Hidden until Skill_Charging shows it for skills 1, 3 and 4.
        SkillButton.SetActive(false);
    }

    /// <summary>
    /// Unity calls this when the mouse is released over this object's collider. It fires any armed
    /// skill without checking which one or setting a direction. SkillOn is set before the cost is
    /// taken, so OnSkillOn runs while PM.SP is still full.
    /// </summary>
    private void OnMouseUp()
    {
        if (SkillReady == true)
        {
            SkillOn = true;
            PM.SP -= SP;
            SkillReady = false;
        }
    }

    public void OnSkill_Right()
    {
        // The direction is set even when nothing is armed, so a tap always changes the player's
        // facing.
        PM.PD = PlayerDirection.Right;

        if (SkillReady == true)
        {
            if (CurrentSkill == 1 || CurrentSkill == 3)
            {
                SkillOn = true;
                PM.SP -= SP;
                SkillButton.SetActive(false);
                SkillReady = false;
            }
            else if (CurrentSkill == 4)
            {
                // Blocks a fourth dash: DashCount goes 3→2→1→0 and, at 0, OnSkillOn sets
                // SkillTimeLeft to 0.25, which fails this strict check.
                if (SkillTimeLeft > 0.25f)
                {
                    SkillOn = true;
                    // The pool is zeroed instead of reduced; Update keeps it at 0 while the skill
                    // is on anyway.
                    PM.SP = 0;

                    Skill4_DashAttackZone.SetActive(true);

                    Vector3 PP = PM.GM.Player.transform.position;

                    Skill4_DashAttackZone.transform.localPosition = new Vector3(1, 0, 0);
                    // For example, a player at x=2 dashes to x=8.
                    DashEndPosition = PP.x + 6;

                    // Stopping first keeps a repeated dash from running two movement loops at
                    // once. The string form of StopCoroutine matches the string StartCoroutine
                    // used here.
                    StopCoroutine("DashRight");
                    StartCoroutine("DashRight");

                    PM.BoxMoveR.PlayerImg.GetComponent<Animator>().SetTrigger("Miss");


                    // A new wind-effect chain starts with each dash.
                    StartCoroutine("Skill4_Eff");
                    // Skin 2 uses the dragon effect and every other skin the drill. The right dash
                    // rotates it 180° on Y and the left dash 0°.
                    if (PM.GM.CurrentSkin == 2)
                    {
                        Eff_Skill4_Dragon.transform.localPosition = new Vector3(1, 0, -1);
                        Eff_Skill4_Dragon.transform.eulerAngles = new Vector3(0, 180, 0);
                        Eff_Skill4_Dragon.SetTrigger("Play");
                    }
                    else
                    {
                        Eff_Skill4_Drill.transform.localPosition = new Vector3(1, 0, -1);
                        Eff_Skill4_Drill.transform.eulerAngles = new Vector3(0, 180, 0);
                        Eff_Skill4_Drill.SetTrigger("Play");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Mirror of OnSkill_Right with negated offsets and rotations; change both together.
    /// </summary>
    public void OnSkill_Left()
    {
        PM.PD = PlayerDirection.Left;

        if (SkillReady == true)
        {
            if (CurrentSkill == 1 || CurrentSkill == 3)
            {
                SkillOn = true;
                PM.SP -= SP;
                SkillButton.SetActive(false);
                SkillReady = false;
            }
            else if (CurrentSkill == 4)
            {
                if (SkillTimeLeft > 0.25f)
                {
                    SkillOn = true;
                    PM.SP = 0;

                    Skill4_DashAttackZone.SetActive(true);

                    Vector3 PP = PM.GM.Player.transform.position;

                    Skill4_DashAttackZone.transform.localPosition = new Vector3(-1, 0, 0);
                    // For example, a player at x=2 dashes to x=-4.
                    DashEndPosition = PP.x - 6;

                    StopCoroutine("DashLeft");
                    StartCoroutine("DashLeft");

                    PM.BoxMoveL.PlayerImg.GetComponent<Animator>().SetTrigger("Miss");

                    StartCoroutine("Skill4_Eff");
                    if (PM.GM.CurrentSkin == 2)
                    {
                        Eff_Skill4_Dragon.transform.localPosition = new Vector3(-1, 0, -1);
                        Eff_Skill4_Dragon.transform.eulerAngles = new Vector3(0, 0, 0);
                        Eff_Skill4_Dragon.SetTrigger("Play");
                    }
                    else
                    {
                        Eff_Skill4_Drill.transform.localPosition = new Vector3(-1, 0, -1);
                        Eff_Skill4_Drill.transform.eulerAngles = new Vector3(0, 0, 0);
                        Eff_Skill4_Drill.SetTrigger("Play");
                    }
                }
            }
        }
    }

    private void Update()
    {
        SkillPoint = SP;

        // While the skill is on, the pool is held at 0 so no charge builds. For example, with
        // SkillTime 5 and 2.5 s left, the gauge fill is 0.5. At 0 or below, the setter runs
        // OnSkillOff, which restores SkillTimeLeft.
        if (SkillOn == true)
        {
            PM.SP = 0;
            SkillTimeLeft -= Time.deltaTime;

            Gauge_TimeLeft.fillAmount = SkillTimeLeft / SkillTime;

            if (SkillTimeLeft <= 0)
            {
                SkillOn = false;
            }
        }
    }

    public void Skill_Charging()
    {
        // The SkillReady check keeps the ready sound and effect to one play per charge for skills
        // 1, 3 and 4. Skills 0 and 2 spend the pool at once, so this branch is not entered again
        // until PM.SP has built back up to the cost.
        if (PM.SP >= SP)
        {
            if (SkillReady == false)
            {
                GetComponent<Image>().sprite = OnButtonImg[CurrentSkill];
                Gauge_CoolDown.gameObject.SetActive(false);

                PM.GM.MM.UIAS.clip = AC_SkillReady;
                PM.GM.MM.UIAS.Play();
                Eff.Play();

                switch (CurrentSkill)
                {
                    case 0:
                        // Skills 0 and 2 start at once. Assigning SkillOn before subtracting means
                        // OnSkillOn runs first.
                        SkillOn = true;
                        PM.SP -= SP;
                        break;

                    case 1:
                        SkillButton.SetActive(true);
                        SkillReady = true;
                        break;

                    case 2:
                        SkillOn = true;
                        PM.SP -= SP;
                        break;

                    case 3:
                        SkillButton.SetActive(true);
                        // Skill 3 shows the wind object as its armed sign; OnSkillOn case 3 hides
                        // it again.
                        Skill0_Wind.SetActive(true);
                        SkillReady = true;
                        break;

                    case 4:
                        SkillButton.SetActive(true);
                        Debug.Log("Dash Ready");
                        // Each charge of skill 4 gives three dashes.
                        DashCount = 3;
                        SkillReady = true;
                        break;
                }
            }
        }
        else
        {
            float SP1 = PM.SP;
            float SP2 = SP;
            // SP2 is a float, so the division is in floats. For example, 300 of a 1200 cost gives
            // a fill of 0.25 rather than an integer 0.
            Gauge_CoolDown.fillAmount = SP1 / SP2;
        }
    }

    private void OnSkillOn()
    {
        // Chooses the effect by CurrentSkill on every true assignment of SkillOn. After the
        // switch, the time-left gauge is shown.
        switch (CurrentSkill)
        {
            case 0:
                // Must stay matched with the subtraction of 1.5 in OnSkillOff, because the two run
                // as a pair through the setter.
                PM.AttackRange += 1.5f;
                Skill0_Wind.SetActive(true);
                break;

            case 1:
                // Skin 8 plays its own effect and skips Eff_Skill1.
                if (PM.GM.CurrentSkin != 8)
                {
                    Eff_Skill1.SetTrigger("SkillRun");
                }
                StartCoroutine("Skill1");

                if (PM.GM.CurrentSkin == 6)
                {
                    StartCoroutine("GunSkill1");
                    StartCoroutine("GunSkill1_Sound");
                }
                else if (PM.GM.CurrentSkin == 8)
                {
                    Vector3 PP = PM.GM.Player.transform.position;

                    // The skin-8 effect is rotated ±90° on Z to match the facing and placed at the
                    // player's x, at height 1 and z -5.
                    switch (PM.PD)
                    {
                        case PlayerDirection.Right:
                            Eff_Skin8_Skill1.transform.eulerAngles = new Vector3(0, 0, 90);
                            Eff_Skin8_Skill1.transform.position = new Vector3(PP.x, 1, -5);
                            break;

                        case PlayerDirection.Left:
                            Eff_Skin8_Skill1.transform.eulerAngles = new Vector3(0, 0, -90);
                            Eff_Skin8_Skill1.transform.position = new Vector3(PP.x, 1, -5);
                            break;
                    }

                    Eff_Skin8_Skill1.SetTrigger("Play");
                }
                break;

            case 2:
                PM.Shield = true;
                Skill2_Shield.SetActive(true);
                break;

            case 3:
                Skill3_Storm.gameObject.SetActive(true);
                PM.PlayerImg.GetComponent<Animator>().SetTrigger("Skill3");

                // The storm's direction is copied from the player's facing.
                switch (PM.PD)
                {
                    case PlayerDirection.Right:
                        Skill3_Storm.MD = MonsterDirection.Right;
                        break;

                    case PlayerDirection.Left:
                        Skill3_Storm.MD = MonsterDirection.Left;
                        break;
                }

                Skill0_Wind.SetActive(false);

                // With integer arguments, Random.Range leaves out the maximum, so this is 0, 1 or
                // 2. Skins 1 and 2 shift it to 3..5 in Skill3_AC, and the other skins use 0..2 of
                // their own arrays.
                int AC1 = UnityEngine.Random.Range(0, 3);

                if (PM.GM.CurrentSkin == 1 || PM.GM.CurrentSkin == 2)
                {
                    AC1 += 3;
                    PM.Skill_AS.clip = Skill3_AC[AC1];
                    PM.Skill_AS.Play();
                }
                else if (PM.GM.CurrentSkin == 3)
                {
                    PM.Skill_AS.clip = Skin3_Skill3_AC[AC1];
                    PM.Skill_AS.Play();
                }
                else if (PM.GM.CurrentSkin == 5)
                {
                    PM.Skill_AS.clip = Skin5_Skill3_AC[AC1];
                    PM.Skill_AS.Play();
                }
                else if (PM.GM.CurrentSkin == 6)
                {
                    PM.Skill_AS.clip = Skin6_Skill3_AC[AC1];
                    PM.Skill_AS.Play();
                }
                else if (PM.GM.CurrentSkin == 8)
                {
                    PM.Skill_AS.clip = Skin8_Skill3_AC[AC1];
                    PM.Skill_AS.Play();
                }
                else
                {
                    PM.Skill_AS.clip = Skill3_AC[AC1];
                    PM.Skill_AS.Play();
                }

                // The second source plays clip 6 whatever the skin.
                PM.Skill2_AS.clip = Skill3_AC[6];
                PM.Skill2_AS.Play();

                break;

            case 4:
                // Each dash sets the time scale back to 1.
                Time.timeScale = 1;
                DashCount -= 1;
                // The third dash takes DashCount to 0, and the remaining time is then cut to 0.25
                // s, so the skill ends shortly after.
                if (DashCount <= 0)
                {
                    SkillTimeLeft = 0.25f;
                }

                // The dash reuses the skill 3 voice arrays and the same skin choice.
                int AC2 = UnityEngine.Random.Range(0, 3);

                if (PM.GM.CurrentSkin == 1 || PM.GM.CurrentSkin == 2)
                {
                    AC2 += 3;
                    PM.Skill_AS.clip = Skill3_AC[AC2];
                    PM.Skill_AS.Play();
                }
                else if (PM.GM.CurrentSkin == 3)
                {
                    PM.Skill_AS.clip = Skin3_Skill3_AC[AC2];
                    PM.Skill_AS.Play();
                }
                else if (PM.GM.CurrentSkin == 5)
                {
                    PM.Skill_AS.clip = Skin5_Skill3_AC[AC2];
                    PM.Skill_AS.Play();
                }
                else if (PM.GM.CurrentSkin == 6)
                {
                    PM.Skill_AS.clip = Skin6_Skill3_AC[AC2];
                    PM.Skill_AS.Play();
                }
                else if (PM.GM.CurrentSkin == 8)
                {
                    PM.Skill_AS.clip = Skin8_Skill3_AC[AC2];
                    PM.Skill_AS.Play();
                }
                else
                {
                    PM.Skill_AS.clip = Skill3_AC[AC2];
                    PM.Skill_AS.Play();
                }
                break;
        }
        Gauge_TimeLeft.gameObject.SetActive(true);
    }

    private void OnSkillOff()
    {
        // Runs on every false assignment of SkillOn. Skills 1, 2 and 4 zero the pool so charging
        // starts again from nothing, and skill 3 uses only the shared reset below.
        switch (CurrentSkill)
        {
            case 0:
                PM.AttackRange -= 1.5f;
                Skill0_Wind.SetActive(false);
                break;

            case 1:
                PM.SP = 0;
                break;

            case 2:
                Skill2_Break.Play();

                Skill2_Shield.SetActive(false);
                PM.Shield = false;
                PM.SP = 0;
                break;

            case 4:
                PM.SP = 0;

                SkillButton.SetActive(false);
                Skill4_DashAttackZone.SetActive(false);
                // Clearing this ends the dash series; DashCount is set to 3 again the next time
                // skill 4 is armed.
                SkillReady = false;

                StopCoroutine("DashRight");
                StopCoroutine("DashLeft");
                break;
        }
        Gauge_CoolDown.gameObject.SetActive(true);

        Gauge_TimeLeft.gameObject.SetActive(false);
        // SkillTimeLeft is restored here so the next activation starts with the full duration.
        SkillTimeLeft = SkillTime;
        GetComponent<Image>().sprite = OffButtonImg[CurrentSkill];

        PM.BoxMoveR.RefreshTarget();
        PM.BoxMoveL.RefreshTarget();
    }

    /// <summary>
    /// Works in two phases. After 0.02 s, every Monster in AllEnemys has its coroutines stopped and
    /// is put into Wait, and every Bullet is destroyed. After a further 0.5 s, each monster with
    /// Distance of 9.5 or less loses 4 HP, and bullets found then are destroyed too.
    /// </summary>
    IEnumerator Skill1()
    {
        PM.Audio.clip = AC_Skill1;
        PM.Audio.Play();

        if(PM.GM.CurrentSkin == 8)
        {
            int Atk = UnityEngine.Random.Range(0, 3);
            PM.Skill_AS.clip = AC_Skin8_Skill1[Atk];
            PM.Skill_AS.Play();
        }

        yield return new WaitForSeconds(0.02f);

        foreach (GameObject M in PM.AllEnemys)
        {
            if (M.GetComponent<Monster>() != null)
            {
                M.GetComponent<Monster>().StopAllCoroutines();
                M.GetComponent<Monster>().MS = MonsterState.Wait;
            }

            if (M.GetComponent<Bullet>() != null)
            {
                Destroy(M);
            }
        }

        PM.PlayerImg.GetComponent<Animator>().SetTrigger("Skill1");

        yield return new WaitForSeconds(0.5f);

        foreach (GameObject M in PM.AllEnemys)
        {
            if (M.GetComponent<Monster>() != null)
            {
                if (M.GetComponent<Monster>().Distance <= 9.5f)
                {
                    M.GetComponent<Monster>().HP -= 4;
                }
            }

            if (M.GetComponent<Bullet>() != null)
            {
                Destroy(M);
            }
        }
        // The pool is zeroed again once the hit has been dealt.
        PM.SP = 0;
    }

    /// <summary>
    /// Shows one gun effect, waits 0.1 s, then starts a new copy of itself for the next index.
    /// After the last index it stops the sound loop and hides every effect, so n animators take
    /// about n×0.1 s. The integer Random.Range calls give x offsets from -6 to 5, y offsets of 0 or
    /// 1 and scales from 5 to 7.
    /// </summary>
    IEnumerator GunSkill1()
    {
        float RanX = UnityEngine.Random.Range(-6, 6);
        float RanY = UnityEngine.Random.Range(0, 2);
        float RanSize = UnityEngine.Random.Range(5, 8);

        GunSkill[GunEffCount].transform.localScale = new Vector3(RanSize, RanSize, 1);
        GunSkill[GunEffCount].transform.position = new Vector3(PM.transform.position.x + RanX, PM.transform.position.y + RanY, 0);
        GunSkill[GunEffCount].gameObject.SetActive(true);

        yield return new WaitForSeconds(0.1f);

        if (GunEffCount < GunSkill.Length - 1)
        {
            GunEffCount += 1;
            StartCoroutine("GunSkill1");
        }
        else
        {
            GunEffCount = 0;
            StopCoroutine("GunSkill1_Sound");
            for (int i = 0; i < GunSkill.Length; i++)
            {
                GunSkill[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Plays one of the first three GunShotSounds every 0.15 s by starting itself again. It stops
    /// only when GunSkill1 calls StopCoroutine on it by name.
    /// </summary>
    IEnumerator GunSkill1_Sound()
    {
        int Atk = UnityEngine.Random.Range(0, 3);
        PM.Audio.clip = PM.GunShotSounds[Atk];
        PM.Audio.Play();

        yield return new WaitForSeconds(0.15f);

        StartCoroutine("GunSkill1_Sound");
    }

    /// <summary>
    /// Each run places one wind effect 1 unit further behind than the one before. For example,
    /// facing right at x=10, index 0 goes to 8.5 and index 1 to 7.5. The line and dust effects play
    /// only on index 0. After the last wind effect, the index goes back to 0 and both targets are
    /// refreshed.
    /// </summary>
    IEnumerator Skill4_Eff()
    {
        Vector3 PP = PM.GM.Player.transform.position;

        switch (PM.PD)
        {
            case PlayerDirection.Right:
                Eff_Skill4_Line.transform.position = new Vector3(PP.x - 3, -0.25f, PP.z);
                Eff_Skill4_Dust.transform.position = new Vector3(PP.x - 4, 0.3f, PP.z);
                Eff_Skill4_Dust.transform.eulerAngles = new Vector3(0, 180, 0);
                Eff_Skill4_Wind[Skill4EffCount].transform.position = new Vector3((PP.x - 1.5f) - (1 * Skill4EffCount), PP.y, PP.z);
                Eff_Skill4_Wind[Skill4EffCount].transform.eulerAngles = new Vector3(0, 180, 0);
                break;
            case PlayerDirection.Left:
                Eff_Skill4_Line.transform.position = new Vector3(PP.x + 3, -0.25f, PP.z);
                Eff_Skill4_Dust.transform.position = new Vector3(PP.x + 4, 0.3f, PP.z);
                Eff_Skill4_Dust.transform.eulerAngles = new Vector3(0, 0, 0);
                Eff_Skill4_Wind[Skill4EffCount].transform.position = new Vector3((PP.x + 1.5f) + (1 * Skill4EffCount), PP.y, PP.z);
                Eff_Skill4_Wind[Skill4EffCount].transform.eulerAngles = new Vector3(0, 0, 0);
                break;
        }

        if (Skill4EffCount == 0)
        {
            Eff_Skill4_Line.SetTrigger("Play");
            Eff_Skill4_Dust.SetTrigger("Play");
        }

        Eff_Skill4_Wind[Skill4EffCount].SetTrigger("Play");

        int Atk = UnityEngine.Random.Range(0, Skill4_AC.Length);
        PM.Audio.clip = Skill4_AC[Atk];
        PM.Audio.Play();

        Skill4EffCount += 1;

        yield return new WaitForSeconds(0.1f);

        if (Skill4EffCount < Eff_Skill4_Wind.Length)
        {
            StartCoroutine("Skill4_Eff");
        }
        else
        {
            Skill4EffCount = 0;

            PM.BoxMoveR.RefreshTarget();
            PM.BoxMoveL.RefreshTarget();
        }
    }

    /// <summary>
    /// Moves the player toward DashEndPosition by at most 50×deltaTime per step, then waits for
    /// FixedUpdate and starts itself again while the x read before the move was short of the
    /// target. At 60 fps that is about 0.83 units a step, or roughly 8 steps for 6 units.
    /// </summary>
    IEnumerator DashRight()
    {
        Vector3 P = PM.GM.Player.transform.position;
        PM.GM.Player.transform.position = Vector3.MoveTowards(P, new Vector3(DashEndPosition, P.y, P.z), 50f * Time.deltaTime);

        yield return new WaitForFixedUpdate();

        if (P.x < DashEndPosition)
        {
            StartCoroutine("DashRight");
        }
        else
        {
            StopCoroutine("DashRight");
        }
    }

    /// <summary>
    /// Mirror of DashRight, running while the player is still right of the target.
    /// </summary>
    IEnumerator DashLeft()
    {
        Vector3 P = PM.GM.Player.transform.position;
        PM.GM.Player.transform.position = Vector3.MoveTowards(P, new Vector3(DashEndPosition, P.y, P.z), 50f * Time.deltaTime);

        yield return new WaitForFixedUpdate();

        if (P.x > DashEndPosition)
        {
            StartCoroutine("DashLeft");
        }
        else
        {
            StopCoroutine("DashLeft");
        }
    }
}
