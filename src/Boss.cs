/*
 * Drives a boss enemy through a cycle of chase, melee, a timed button-pattern duel, stun, dodge
 * and optional healing. Most transitions happen inside property setters. Assigning MS, Battle,
 * Stun, Dodge, HealMode or Ult starts coroutines, swaps UI and changes the camera at once, and
 * some setters assign other properties in turn. Update advances the duel, stun and heal timers
 * each frame and redraws the health bar. BossAttackButton reads Pattern, PatternTime and Battle
 * during the duel, and Boss_Shield ends healing when its hit points run out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Boss : Monster
{
    public PlayerManager PM;
    public enum BossState : int
    {
        Wait,       //대기
        Move,       //이동
        Attack,     //공격
        Attacked,   //피격
        Stun        //기절
    }

    public GameObject FeverAttackButton;

    public bool StunMode;
    /// <summary>
    /// When HealCount is zero or less, DodgeMove retreats a fixed 7 units from the player instead
    /// of just past the attack range.
    /// </summary>
    public int HealCount;
    public float HealTimeOrigin;
    public float HealRate;
    public GameObject Shield;
    public int ShieldHP;
    public int HPOrigin;

    /// <summary>
    /// Five entries of 0 or 1 per duel; 1 must be answered with the right button and 0 with the
    /// left.
    /// </summary>
    public int[] Pattern;

    public GameObject BP;
    public GameObject[] BattlePattern;
    public Sprite[] BattlePatternImg;

    private int _BossHP;
    private bool _Dodge;
    private bool _Stun;
    private bool _Ult;
    private bool _HealMode;

    public Image BossHPBar;
    public Image TimerUI;

    public GameObject StunIcon;

    private bool _Battle;
    private MonsterState _BS;
    public ParticleSystem Eff_Dodge;
    public ParticleSystem Eff_Heal;
    public ParticleSystem Eff_ShieldBreak;

    /// <summary>
    /// Seconds allowed per duel step; starts at 0.5 and becomes 0.35 when Ult turns on.
    /// </summary>
    public float PatternTimeOrigin;
    public float PatternTime;
    public float StunTime;
    private float HealTime;

    /// <summary>
    /// Objects tagged Player, GameManager, BossHPBar and BattlePattern must exist when this runs.
    /// BattlePattern needs at least five slots, and Pattern0 to Pattern4 are looked up before BP is
    /// hidden because GameObject.Find skips inactive objects.
    /// </summary>
    void OnEnable()
    {
        Player = GameObject.FindGameObjectWithTag("Player");
        PM = Player.GetComponent<PlayerManager>();
        GM = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();

        BossHPBar = GameObject.FindGameObjectWithTag("BossHPBar").GetComponent<Image>();

        BP = GameObject.FindGameObjectWithTag("BattlePattern");

        FeverAttackButton = GM.AttackButton.transform.Find("FeverAttack").gameObject;

        for(int i = 0; i < 5; i++)
        {
            BattlePattern[i] = GameObject.Find(string.Format("Pattern{0}", i));
        }

        BP.SetActive(false);

        // Going through the MS setter also fires the Move animation trigger.
        MS = global::MonsterState.Move;

        DirectionChange();
        _BossHP = 150;
        HPOrigin = _BossHP;
        ShieldHP = 10;
        HealCount = 1;

        PatternTimeOrigin = 0.5f;
        PatternTime = PatternTimeOrigin;
        StunTime = 2.0f;


    }

    void Update()
    {
        // Copies local state into the inherited fields each frame.
        this.MonsterState = MS;
        this.HealthPoint = _BossHP;
        this.StunMode = _Stun;
        // Speed is reset to 7 every frame until Ult sets 14.
        if (_Ult == false)
            this.MoveSpeed = 7.0f;

        Move();
        DodgeMove();

        OnStun();
        OnHeal();
        OnBattle();

        //보스 체력 바
        float temp = (float)_BossHP/ (float)HPOrigin * 200.0f;
        // Bar width is 200 at full health; e.g. 75 of 150 gives a width of 100 centred at -325, so
        // with a centred pivot the left edge stays at -375.
        BossHPBar.rectTransform.anchoredPosition = new Vector2(-275 - (200- temp)/2, 140);
        BossHPBar.rectTransform.sizeDelta = new Vector2(temp, 12);

        // On game over the duel is ended, which restores the buttons and camera but also sets Stun
        // through the Battle setter.
        if (GM.GS == GameState.Over)
        {
            StopAllCoroutines();
            if (Battle == true)
                Battle = false;
        }
    }

    /// <summary>
    /// The clamp's upper bound is the current value, so HP can only fall; e.g. 150 set to 160 stays
    /// 150, which is why Healing writes _BossHP directly. Dropping to 130 or below turns Ult on
    /// once, and reaching 0 clears the stage.
    /// </summary>
    public override int HP
    {
        get { return _BossHP; }
        set
        {
            _BossHP = Mathf.Clamp(value, 0, _BossHP);

            if (_BossHP <= 130 && _Ult == false)
            {
                Ult = true;
            }


            if (_BossHP <= 0)
            {
                GM.MainCamera.orthographicSize = 4.0f;
                GM.GS = GameState.Clear;
                BossHPBar.gameObject.SetActive(false);
                OnDead();
            }
        }
    }

    /// <summary>
    /// Dodge true cancels every coroutine, including Healing and OnMeleeReady. Dodge false is set
    /// by DodgeMove on arrival and flips a coin, since Random.Range(0, 2) gives 0 or 1. On 1 the
    /// boss starts a four-second heal behind its shield; on 0 it resumes chasing.
    /// </summary>
    public bool Dodge
    {
        get { return _Dodge; }
        set
        {
            _Dodge = value;
            if (value == true)
            {
                StopAllCoroutines();
            }
            if (value == false)
            {
                int temp = Random.Range(0, 2);
                if (_BossHP <= HPOrigin && temp > 0)
                {
                    HealTime = 4.0f;
                    HealMode = true;
                    StopAllCoroutines();
                    StartCoroutine("Healing");

                    MonsterImg.GetComponent<Animator>().SetTrigger("Heal");

                    Eff_Heal.gameObject.SetActive(true);

                    Shield.SetActive(true);
                }
                else
                    MS = global::MonsterState.Move;
            }
        }
    }

    /// <summary>
    /// Stun true opens the punish window with the fever attack button, the timer UI and a closer
    /// camera. Stun false restores the camera and sends the boss straight into a dodge.
    /// </summary>
    public bool Stun
    {
        get { return _Stun; }
        set
        {
            _Stun = value;
            if (value == true)
            {
                Debug.Log("StunOn");
                StunIcon.SetActive(true);
                GM.MainCamera.orthographicSize = 4.0f;
                GM.TimerUI.gameObject.SetActive(true);
                FeverAttackButton.SetActive(true);
                MonsterImg.GetComponent<Animator>().SetBool("Stun", true);
            }
            if (value == false)
            {
                Debug.Log("StunOff");
                StunIcon.SetActive(false);
                GM.MainCamera.orthographicSize = 5.0f;
                FeverAttackButton.SetActive(false);
                MonsterImg.GetComponent<Animator>().SetBool("Stun", false);
                Dodge = true;
                Eff_Dodge.Play();
            }
        }
    }

    /// <summary>
    /// Turning Ult on shortens the duel step from 0.5 to 0.35 seconds and doubles chase speed to
    /// 14.
    /// </summary>
    public bool Ult
    {
        get { return _Ult; }
        set
        {
            _Ult = value;
            if(value == true)
            {
                PatternTimeOrigin = PatternTimeOrigin * 0.7f;
                MoveSpeed = 14;
            }
        }
    }

    /// <summary>
    /// Turning HealMode off hides the shield, stops Healing and resets HealTime to 4 for the next
    /// heal.
    /// </summary>
    public bool HealMode
    {
        get { return _HealMode; }
        set
        {
            _HealMode = value;
            if (value == false)
            {
                Shield.SetActive(false);
                StopCoroutine("Healing");
                Eff_Heal.gameObject.SetActive(false);
                HealTime = 4.0f;
            }
        }
    }

    /// <summary>
    /// Battle true starts the duel: the body goes kinematic, coroutines stop, the pattern strip
    /// appears, and the normal attack button is swapped for the duel buttons with a fresh five-step
    /// Pattern. Battle false reverses this, re-shows the five pattern icons the buttons hid, and
    /// stuns the boss.
    /// </summary>
    public bool Battle
    {
        get { return _Battle; }
        set
        {
            _Battle = value;
            if (value == true)
            {
                StopCoroutine("OnMeleeReady");
                GetComponent<Rigidbody>().isKinematic = true;

                GM.MainCamera.orthographicSize = 4.0f;
                StopAllCoroutines();
                BP.SetActive(true);
                BP.transform.localPosition = new Vector3(0, -0.5f, 1);
                GM.AttackButton.SetActive(false);
                GM.BossAttackButton.SetActive(true);
                GM.StartCoroutine("HitStop");
                Pattern = new int[5];
                PatternMake();

                Debug.Log("BattleOn");
            }
            if (value == false)
            {
                GetComponent<Rigidbody>().isKinematic = false;
                GM.MainCamera.orthographicSize = 5.0f;

                GM.BossAttackButton.SetActive(false);
                GM.AttackButton.SetActive(true);
                for (int i = 0; i < 5; i++)
                {
                    BattlePattern[i].SetActive(true);
                }
                BP.SetActive(false);
                
                Stun = true;

                Debug.Log("BattleOff");
            }
        }
    }

    /// <summary>
    /// Move and MeleeAttack can assign MS again from inside this setter, so one assignment may run
    /// it twice.
    /// </summary>
    public override MonsterState MS
    {
        get { return _BS; }
        set
        {
            _BS = value;
            if (value == global::MonsterState.Wait)
            {
                if(Battle == false && Stun == false)
                {
                    StartCoroutine("OnWait");
                }
                if(Stun == true)
                {

                }
            }
            if (value == global::MonsterState.Move)
            {
                MonsterImg.GetComponent<Animator>().SetTrigger("Move");
                if (Stun == true)
                {
                    // A stunned boss is sent to Wait instead of chasing, and Wait starts no OnWait
                    // while stunned.
                    MS = global::MonsterState.Wait;
                }
            }
            if (value == global::MonsterState.MeleeReady)
            {
                StartCoroutine("OnMeleeReady");
                // Random.Range(1, 5) picks one of Attack1 to Attack4.
                MonsterImg.GetComponent<Animator>().SetTrigger(string.Format("Attack{0}", Random.Range(1, 5)));
            }
            if (value == global::MonsterState.MeleeAttack)
            {
                // The hit lands only within 1.3 units, a little more than the 1.2 that starts the
                // wind-up, and not on a player already in the Attacked state.
                if (Distance < 1.3f && Player.GetComponent<PlayerManager>().PS != PlayerState.Attacked)
                {
                    Player.GetComponent<PlayerManager>().HP -= 1;
                    Player.GetComponent<PlayerManager>().PS = PlayerState.Attacked;
                    MS = global::MonsterState.Wait;
                }
                else
                    MS = global::MonsterState.Move;
            }
            // A hit while free starts the duel with a full step timer; during a heal a hit changes
            // nothing here.
            if (value == global::MonsterState.Attacked)
            {
                if (Stun == false && HealMode == false && Dodge == false)
                {
                    PatternTime = PatternTimeOrigin;
                    Battle = true;
                }
                else if (Stun == true)
                    MS = global::MonsterState.Wait;
                else if (HealMode == true)
                {
                    return;
                }
            }
        }
    }

    private void Move()
    {
        // Distance is refreshed every frame, even outside Play, because MeleeAttack reads it.
        Distance = Vector3.Distance(Player.transform.position, this.gameObject.transform.position);

        if (GM.GS == GameState.Play)
        {
            // Chases along x and z only, keeping its own height.
            if (MS == global::MonsterState.Move && HealMode == false)
                transform.position = Vector3.MoveTowards(transform.position, new Vector3(Player.transform.position.x, transform.position.y, Player.transform.position.z), MoveSpeed * Time.deltaTime);

            if (Distance < 1.2f && Player != null && MS == global::MonsterState.Move && Dodge == false && Stun == false)
            {
                MS = global::MonsterState.MeleeReady;
            }
        }
    }

    /// <summary>
    /// While dodging, slides at 15 units per second to a point 1.5 beyond the player's attack
    /// range, on the side given by MD. On arrival it restores layer 8 and the Enemy tag, turns
    /// around and clears Dodge, which then chooses between healing and chasing.
    /// </summary>
    private void DodgeMove()
    {
        if (Dodge == true)
        {
            Vector3 side = new Vector3(Player.transform.position.x + PM.AttackRange + 1.5f, transform.position.y, Player.transform.position.z);
            Vector3 reverseSide = new Vector3(Player.transform.position.x - PM.AttackRange - 1.5f, transform.position.y, Player.transform.position.z);
            if (HealCount <= 0)
            {
                side = new Vector3(Player.transform.position.x + 7.0f, transform.position.y, Player.transform.position.z);
                reverseSide = new Vector3(Player.transform.position.x - 7.0f, transform.position.y, Player.transform.position.z);
            }
            if (MD == MonsterDirection.Right)
            {
                transform.position = Vector3.MoveTowards(transform.position, side, 15.0f * Time.deltaTime);
                // Exact equality is reached because MoveTowards returns the target itself once it
                // is within one step.
                if (transform.position == side)
                {
                    gameObject.layer = 8;
                    transform.tag = "Enemy";
                    DirectionChange();

                    Eff_Dodge.Stop();

                    Dodge = false;
                }
            }
            else if (MD == MonsterDirection.Left)
            {
                transform.position = Vector3.MoveTowards(transform.position, reverseSide, 15.0f * Time.deltaTime);
                if (transform.position == reverseSide)
                {
                    gameObject.layer = 8;
                    transform.tag = "Enemy";
                    DirectionChange();
                    Eff_Dodge.Stop();
                    Dodge = false;
                }
            }
        }
    }

    /// <summary>
    /// Each entry also picks its icon, so BattlePatternImg needs at least two sprites.
    /// </summary>
    private void PatternMake()
    {
        for (int i = 0; i < 5 ; i++ )
        {
            Pattern[i] = Random.Range(0, 2);
            BattlePattern[i].GetComponent<SpriteRenderer>().sprite = BattlePatternImg[Pattern[i]];
        }
    }

    /// <summary>
    /// If a step's timer runs out the player loses 1 HP and the timer restarts; any press, right or
    /// wrong, also restarts it.
    /// </summary>
    private void OnBattle()
    {
        if(Battle == true)
        {
            PatternTime -= Time.deltaTime;
            if (PatternTime <= 0)
            {
                Player.GetComponent<PlayerManager>().HP -= 1;
                Player.GetComponent<PlayerManager>().PS = PlayerState.Attacked;
                PatternTime = PatternTimeOrigin;
            }
        }
    }

    /// <summary>
    /// Counts 2 seconds down and drives the shared timer fill; on expiry the boss moves to layer 9
    /// and, through the Stun setter, starts dodging.
    /// </summary>
    void OnStun()
    {
        if(Stun == true)
        {
            StunTime -= Time.deltaTime;
            GM.TimerUI.fillAmount = StunTime / 2.0f;
            if (StunTime <= 0)
            {
                Stun = false;
                gameObject.layer = 9;
                StunTime = 2.0f;
            }
        }
    }

    /// <summary>
    /// Ends a heal after 4 seconds even if the shield was never broken.
    /// </summary>
    void OnHeal()
    {
        if(HealMode == true)
        {
            HealTime -= Time.deltaTime;
            if(HealTime <= 0)
            {
                Eff_Heal.gameObject.SetActive(false);
                MS = global::MonsterState.Move;
                HealMode = false;
            }
        }
    }

    /// <summary>
    /// Adds 1 HP every 0.5 seconds up to HPOrigin and restarts itself while HealMode holds; a
    /// 4-second heal gives about eight or nine points.
    /// </summary>
    IEnumerator Healing()
    {
        _BossHP = Mathf.Clamp(_BossHP + 1, 0, HPOrigin);
        yield return new WaitForSeconds(0.5f);
        if (HealMode == true)
        {
            StartCoroutine("Healing");
        }
    }
}
