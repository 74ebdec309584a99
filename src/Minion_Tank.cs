/*
 * A slow ranged minion with one shot and 1 HP. Each frame it sets its speed to half the game's
 * monster speed, checks whether to start a shot, then runs the base movement. A shot starts when
 * the game is playing, the player is not in the Attacked state and is within 8 units, and the tank
 * is in Move with a bullet left. RangeAttack spawns one bullet half a unit above it and returns to
 * Move.
 */
using UnityEngine;

public class Minion_Tank : Monster
{
    public GameObject Bullet;
    private int _HPTank;
    public int BulletCount;
    public override int HP
    {
        get { return _HPTank; }
        set
        {
            // HP can only fall because the clamp's ceiling is the current value: from 1, setting 5
            // stays 1, and setting -2 gives 0 and calls OnDead.
            _HPTank = Mathf.Clamp(value, 0, _HPTank);
            if (_HPTank <= 0)
            {
                OnDead();
            }
        }
    }

    private MonsterState _MS_Tank;
    public override MonsterState MS
    {
        get { return _MS_Tank; }
        set
        {
            _MS_Tank = value;
            if (MS == MonsterState.Attacked)
            {
                
            }
            if(MS == MonsterState.MeleeReady)
            {
                StartCoroutine("OnMeleeReady");
            }
            if(MS == MonsterState.MeleeAttack)
            {
                // A hit lands only within 1.3 units and while the player is not already in
                // Attacked; otherwise the tank falls back to Move.
                if(Distance < 1.3f && Player.GetComponent<PlayerManager>().PS != PlayerState.Attacked)
                {
                    Player.GetComponent<PlayerManager>().HP--;
                    Player.GetComponent<PlayerManager>().PS = PlayerState.Attacked;
                }
                else
                {
                    MS = MonsterState.Move;
                }
            }
            if(MS == MonsterState.RangeReady)
            {
                StartCoroutine("OnRangeReady");
            }
            if(MS == MonsterState.RangeAttack)
            {
                Instantiate(Bullet, new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z) ,transform.rotation);
                BulletCount--;
                MS = MonsterState.Move;
            }
            if(MS == MonsterState.Wait)
            {
                StartCoroutine("OnWait");
            }
        }
    }
    void Start()
    {
        Player = GameObject.FindGameObjectWithTag("Player");
        GM = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
        atk = 1;
        BulletCount = 1;
        _HPTank = 1;
        MonsterScore = 15;
        // Faces left by forcing a negative x scale on the image when the player starts on its
        // left; otherwise the default facing stays.
        if (Player.transform.position.x < transform.position.x) 
        {         
            MD = MonsterDirection.Left;
            Vector3 m_Scale = MonsterImg.transform.localScale;
            m_Scale.x = -Mathf.Abs(m_Scale.x);
            MonsterImg.transform.localScale = m_Scale;
        }
        PatternMake_Default();
    }
    void Update()
    {
        MoveSpeed = GM.MonsterSpeed * 0.5f;
        WizardMove();
        MoveToPlayer();
        OnMarkPosition();
    }

    void OnCollisionEnter(Collision other)
    {
        if (other.transform.tag == "Ground")
        {
            GroundCheck = true;
        }
    }
    void OnCollisionExit(Collision other)
    {
        if (other.transform.tag == "Ground")
        {
            GroundCheck = false;
        }
    }
    void WizardMove()
    {
        if (Player.GetComponent<PlayerManager>().PS != PlayerState.Attacked && GM.GS == GameState.Play) // 플레이어가 무적상태가 아니면 투사체 공격 발동
        {
            Distance = Vector3.Distance(Player.transform.position, gameObject.transform.position);
            if (BulletCount > 0 && Distance < 8f && Player != null && MS == MonsterState.Move)
            {
                MS = MonsterState.RangeReady;
            }
        }

    }


}
