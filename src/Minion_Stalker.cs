/*
 * A two-hit stalker minion. Each time it is enabled it resets its stats and markers, enters Move,
 * and starts two coroutines: a stealth poll, and a marker setup one frame later that depends on
 * facing. Its behavior is driven by the MS setter, which fires animations and coroutines as states
 * are assigned. When hit above 1 HP it dodges by jumping to one side of the player and hiding its
 * first marker. The player-attacked handler is added on enable and removed on disable, so a
 * re-enabled instance holds one subscription.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Minion_Stalker : Monster
{
    [SerializeField] private int _HPstalker;
    public override int HP
    {
        get { return _HPstalker; }
        set
        {
            _HPstalker = value;
            // The clamp's ceiling is the value just stored, so the net effect only floors
            // negatives at 0 with no upper cap: setting -1 gives 0 and calls OnDead, setting 5
            // keeps 5.
            _HPstalker = Mathf.Clamp(value, 0, _HPstalker);
            if(_HPstalker <= 0)
            {
                OnDead();
            }
        }
    }

    [SerializeField] private MonsterState _MS_Stalker;
    public override MonsterState MS
    {
        get { return _MS_Stalker; }
        set
        {
            _MS_Stalker = value;
            if(MS == MonsterState.Wait)
            {
                StartCoroutine("OnWait");
            }
            if(MS == MonsterState.Move)
            {
                MonsterImg.GetComponent<Animator>().SetTrigger("Move");
            }
            if(MS == MonsterState.Attacked)
            {
                MonsterImg.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
                // When callers set Attacked before lowering HP, as the fireball does, a fresh
                // stalker at 2 HP dodges its first hit.
                if(HP > 1)
                {
                    Dodge = true;
                    // Dodge_Move sets MS to Move, which re-enters this setter and fires the Move
                    // trigger before this branch continues.
                    Dodge_Move();
                    PatternObjs[0].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
                    PatternObjs[1].transform.position = PatternObjs[0].transform.position;
                }
                StartCoroutine(Remove());
            }
            if(MS == MonsterState.MeleeReady)
            {
                MonsterImg.GetComponent<Animator>().SetTrigger("Attack");
                StartCoroutine("OnMeleeReady");
            }
            if (MS == MonsterState.MeleeAttack)
            {
                MonsterImg.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
                MeeleAttack();
            }
        }
    }
    public bool[] Pattern = new bool[2];
    public float stealth_range;
    public float distance;
    public ParticleSystem eff_smoke;

    public int PatternCounter;
    public float DodgeSpeed;
    public bool Dodge;
    private void OnEnable()
    {
        Player = GameObject.FindGameObjectWithTag("Player");
        GM = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
        // Stats are reassigned on every enable, so a disabled and re-enabled instance starts
        // fresh.
        _HPstalker = 2;
        atk = 1;
        GoldValue = 5;
        GoldDropChance = 25;
        MonsterScore = 10;
        MonsterExp = 100;
        MonsterSp = 100;
        Dodge = false;
        DodgeSpeed = 1f * 500f;
        PatternCounter = 0;
        stealth_range = 6.5f;
        PlayerManager.Event_Player_Attacked += Do_Wait;
        MS = MonsterState.Move;
        MonsterImg.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
        for (int i = 0; i < PatternObjs.Length; i++)
        {
            PatternObjs[i].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
        }
        StartCoroutine(Cor_Check_Stealth());
        
        StartCoroutine("RunPatternMake");
    }
    private void OnDisable()
    {
        PatternReset();
        PlayerManager.Event_Player_Attacked -= Do_Wait;
    }
    /// <summary>
    /// Measures the absolute horizontal distance to the player, waits 25 ms, then either applies
    /// half-transparent stealth and ends, or starts a fresh copy of itself to poll again. The
    /// distance used is the one taken before the wait. Example: monster at x 10 and player at x 4
    /// gives 6, which is within 6.5, so stealth applies.
    /// </summary>
    IEnumerator Cor_Check_Stealth()
    {
        float mp_x = transform.position.x;
        float pp_x = Player.transform.position.x;
        if(mp_x > pp_x)
        {
            distance = mp_x - pp_x;
        }
        else
        {
            distance = pp_x - mp_x;
        }
        yield return new WaitForSeconds(0.025f);
        if(distance <= stealth_range)
        {
            eff_smoke.Play();
            Color m_color = MonsterImg.GetComponent<SpriteRenderer>().color;
            MonsterImg.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.5f);
            for (int i = 0; i < PatternObjs.Length; i++)
            {
                PatternObjs[i].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.5f);
            }
            StopCoroutine(Cor_Check_Stealth());
        }
        else
        {
            StartCoroutine(Cor_Check_Stealth());
        }

    }
    /// <summary>
    /// Lowers the body's alpha by 0.25 every 50 ms until it is at or below 0.4, then sets the
    /// markers to 0.5. From full alpha the steps are 1, 0.75, 0.5, 0.25, and then it stops.
    /// </summary>
    IEnumerator Cor_Do_Stealth()
    {
        Color m_color = MonsterImg.GetComponent<SpriteRenderer>().color;
        MonsterImg.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, m_color.a - 0.25f);
        yield return new WaitForSeconds(0.05f);
        if(MonsterImg.GetComponent<SpriteRenderer>().color.a > 0.4f)
        {
            StartCoroutine(Cor_Do_Stealth());
        }
        else
        {
            for (int i = 0; i < PatternObjs.Length; i++)
            {
                PatternObjs[i].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.5f);
            }
            StopCoroutine(Cor_Do_Stealth());
        }

    }
    /// <summary>
    /// Stacks the markers 0.9 units apart below the body (y -0.9, -1.8). Pattern is indexed with
    /// the PatternObjs index, so PatternObjs must hold no more than two entries.
    /// </summary>
    void PatternReset()
    {
        for (int i = 0; i < PatternObjs.Length; i++)
        {
            Pattern[i] = false;
            PatternObjs[i].SetActive(true);
            PatternObjs[i].GetComponent<SpriteRenderer>().sprite = PatternImg[0];
            PatternObjs[i].transform.localPosition = new Vector3(0, -0.9f + (-0.9f * i), -2);
        }
    }
    /// <summary>
    /// Waits one frame so MD is read after the enable pass rather than during it.
    /// </summary>
    IEnumerator RunPatternMake()
    {
        yield return null;
        PatternMake();
    }
    void PatternMake()
    {
        if (MD == MonsterDirection.Left)
        {
            Pattern[0] = true;
            PatternObjs[0].GetComponent<SpriteRenderer>().sprite = PatternImg[1];
        }
        if (MD == MonsterDirection.Right)
        {
            Pattern[1] = true;
            PatternObjs[1].GetComponent<SpriteRenderer>().sprite = PatternImg[1];
        }
    } // 마스크 생성
    /// <summary>
    /// Reads slot PatternCounter + 1 of a two-slot array, so it only works with PatternCounter 0.
    /// If the two slots differ, the stalker moves to layer 9, drops its tag and is flagged to
    /// dodge. The current marker is then hidden and the next one is moved into its place.
    /// </summary>
    void PatternWork()
    {
        if (Pattern[PatternCounter] != Pattern[PatternCounter + 1]) // 마스크가 칸마다 다를때
        {
            gameObject.layer = 9;
            gameObject.tag = "Untagged";
            Dodge = true;
        }
        PatternObjs[PatternCounter].SetActive(false);
        PatternObjs[PatternCounter + 1].transform.position = PatternObjs[PatternCounter].transform.position;
    }
    /// <summary>
    /// Acts only when Dodge is set. It switches to Move, then snaps to the player's x plus 2.5 when
    /// facing right or minus 2.5 when facing left, keeping its own y and the player's z. The
    /// position check holds right after the assignment, so layer 8, the Enemy tag and a direction
    /// update are restored in the same call.
    /// </summary>
    void Dodge_Move()
    {
        if(Dodge == true)
        {
            tag = "Untagged";
            Vector3 R_Move = new Vector3(Player.transform.position.x +2.5f, transform.position.y, Player.transform.position.z);
            Vector3 L_Move = new Vector3(Player.transform.position.x - 2.5f, transform.position.y, Player.transform.position.z);
            MS = MonsterState.Move;
            switch (MD)
            {
                case MonsterDirection.Right:
                    transform.position = R_Move;
                    if(transform.position == R_Move)
                    {
                        gameObject.layer = 8;
                        tag = "Enemy";
                        DirectionChange();
                        Dodge = false;
                    }
                    break;
                case MonsterDirection.Left:
                    transform.position = L_Move;
                    if (transform.position == L_Move)
                    {
                        gameObject.layer = 8;
                        tag = "Enemy";
                        DirectionChange();
                        Dodge = false;
                    }
                    break;
            }
        }
    }
    
}
