/*
 * A three-hit shielded minion that loses one shield per hit. Enabling resets its stats, enters
 * Move and, one frame later, paints every shield with a sprite chosen by facing. Disabling
 * reactivates the shields and restacks them. Each frame it moves toward the player at full game
 * speed and updates its facing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Minion_Tanker : Monster
{
    public override int HP
    {
        get { return _HPTanker; }
        set
        {
            // Unlike the other minions the ceiling is a fixed 100, so HP can also be raised.
            _HPTanker = Mathf.Clamp(value, 0, 100);
            if (_HPTanker <= 0)
            {
                OnDead();
            }
        }
    }
    private MonsterState _MS_Tanker;
    public override MonsterState MS
    {
        get { return _MS_Tanker; }
        set
        {
            _MS_Tanker = value;
            if (MS == MonsterState.Wait)
            {
                StartCoroutine("OnWait");
            }
            if (MS == MonsterState.Attacked)
            {
                // Integer Random.Range excludes the upper bound, giving 0, 1 or 2, so
                // AttackedSound needs at least three clips.
                int rand = Random.Range(0, 3);
                GM.MonsterAS2.clip = AttackedSound[rand];
                GM.MonsterAS2.Play();
                MonsterImg.GetComponent<Animator>().SetTrigger("Attacked");
                StartCoroutine("OnAttacked");
                // Breaks at most two shields: each hit hides the front one and slides the rest
                // forward. Slot 2 must move to slot 1's old spot before slot 1 moves, or it would
                // copy slot 1's new position. From counter 0: hide 0, move 2 to 1's spot, move 1
                // to 0's spot, counter becomes 1. Next hit: hide 1, move 2 to 0's spot, counter
                // becomes 2.
                if (_HPTanker > 0 && PatternCounter < 2) // 방패 파괴
                {
                    PatternObjs[PatternCounter].SetActive(false);
                    if (PatternCounter < 1)
                    {
                        PatternObjs[PatternCounter + 2].transform.position = PatternObjs[PatternCounter + 1].transform.position;
                    }
                    PatternObjs[PatternCounter + 1].transform.position = PatternObjs[PatternCounter].transform.position;
                    PatternCounter = PatternCounter + 1;
                }
            }
            if (MS == MonsterState.MeleeReady)
            {
                StartCoroutine("OnMeleeReady");
                MonsterImg.GetComponent<Animator>().SetTrigger("Attack");
            }
            if (MS == MonsterState.MeleeAttack)
            {
                MeeleAttack();
            }
        }
    }

    int PatternCounter;
    int _HPTanker;
    
    private void OnEnable()
    {
        Player = GameObject.FindGameObjectWithTag("Player");
        GM = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
        atk = 1;
        _HPTanker = 3;
        GoldValue = 7;
        MonsterExp = 200;
        GoldDropChance = 50;
        MonsterSp = 120;
        PatternCounter = 0;
        MS = MonsterState.Move;
        StartCoroutine("PatternMake_Shielder");

    }
    private void Update()
    {
        MoveSpeed = GM.MonsterSpeed;
        MoveToPlayer();
        DirectionChange();
    }
    void OnDisable()
    {
        PatternReset();
    }
    IEnumerator PatternMake_Shielder()
    {
        yield return null;
        PatternMake();
    }
    void PatternMake()
    {
        if (MD == MonsterDirection.Left)
        {
            for (int i = 0; i < PatternObjs.Length; i++)
            {
                PatternObjs[i].GetComponent<SpriteRenderer>().sprite = PatternImg[1];
            }
        }
        if (MD == MonsterDirection.Right)
        {
            for (int i = 0; i < PatternObjs.Length; i++)
            {
                PatternObjs[i].GetComponent<SpriteRenderer>().sprite = PatternImg[0];
            }
        }
    } // 마스크 생성
    /// <summary>
    /// Reactivates every shield with sprite 0 and stacks them 0.9 units apart from y -0.9 downward.
    /// </summary>
    void PatternReset()
    {
        for (int i = 0; i < PatternObjs.Length; i++)
        {
            PatternObjs[i].SetActive(true);
            PatternObjs[i].GetComponent<SpriteRenderer>().sprite = PatternImg[0];
            PatternObjs[i].transform.localPosition = new Vector3(0, -0.9f + (-0.9f * i), -2);
        }
    }
}
