/*
 * A ranged caster minion with one shot and 1 HP. Each frame it sets its speed, checks whether to
 * start a cast, moves toward the player and updates its facing. A cast starts when it is in Move
 * with a shot left, the game is playing, and the player is within 8 units and not in the Attacked
 * state. RangeReady plays the range animation, the effect and the ready sound. RangeAttack spawns
 * the fireball, spends the shot and returns to Move. The player-attacked handler is added on
 * enable and removed on disable.
 */
using UnityEngine;
using UnityEngine.UI;

public class Minion_Wizard : Monster
{
    public GameObject Bullet;
    private int _HPWizard;
    public int BulletCount;
    public ParticleSystem Eff;
    public AudioClip FireballReadySound;
    public override int HP
    {
        get { return _HPWizard; }
        set
        {
            // The ceiling is the current HP, so writes can only lower it; reaching 0 calls OnDead.
            _HPWizard = Mathf.Clamp(value, 0, _HPWizard);
            if(_HPWizard <= 0)
            {
                OnDead();
            }
        }
    }

    private MonsterState _MS_Wizard;
    public override MonsterState MS
    {
        get { return _MS_Wizard; }
        set
        {
            _MS_Wizard = value;
            if (MS == MonsterState.Move)
            {
                MonsterImg.GetComponent<Animator>().SetTrigger("Move");
            }
            if (MS == MonsterState.Attacked)
            {
                
            }
            if (MS == MonsterState.MeleeReady)
            {
                MonsterImg.GetComponent<Animator>().SetTrigger("Meele");
                StartCoroutine("OnMeleeReady");
            }
            if(MS == MonsterState.MeleeAttack)
            {
                MeeleAttack();
            }
            if(MS == MonsterState.RangeReady)
            {
                MonsterImg.GetComponent<Animator>().SetTrigger("Range");
                Eff.Play();
                GM.MonsterAS2.clip = FireballReadySound;
                GM.MonsterAS2.Play();
                StartCoroutine("OnRangeReady");
            }
            if(MS == MonsterState.RangeAttack)
            {
                // The fireball spawns half a unit ahead on the facing side and half a unit up.
                if (MD == MonsterDirection.Right)
                {
                    Instantiate(Bullet, new Vector3(transform.position.x + 0.5f, transform.position.y + 0.5f, transform.position.z), transform.rotation);
                }
                else if (MD == MonsterDirection.Left)
                {
                    Instantiate(Bullet, new Vector3(transform.position.x - 0.5f, transform.position.y + 0.5f, transform.position.z), transform.rotation);
                }
                BulletCount--;
                // Returning to Move re-enters the setter and fires the Move trigger. With
                // BulletCount now 0, WizardMove will not start another cast.
                MS = MonsterState.Move;
            }
            if(MS == MonsterState.Wait)
            {
                MonsterImg.GetComponent<Animator>().SetTrigger("Wait");
                StartCoroutine("OnWait");
            }
        }
    }

    private void OnEnable()
    {
        Player = GameObject.FindGameObjectWithTag("Player");
        GM = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
        atk = 1;
        BulletCount = 1;
        _HPWizard = 1;
        MonsterScore = 15;
        GoldValue = 15;
        MonsterExp = 250;
        MonsterSp = 150;
        PlayerManager.Event_Player_Attacked += Do_Wait;
        MS = MonsterState.Move;
        StartCoroutine("PatternMake_Warrior");
    }
    void Update()
    {
        MoveSpeed = GM.MonsterSpeed;
        WizardMove();
        MoveToPlayer();
        OnMarkPosition();
        DirectionChange();
    }
    void OnDisable()
    {
        PlayerManager.Event_Player_Attacked -= Do_Wait;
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
            // Only a wizard in Move with a shot left starts casting, so a cast already in progress
            // is not restarted each frame.
            if (BulletCount > 0 && Distance < 8f && Player != null && MS == MonsterState.Move)
            {
                MS = MonsterState.RangeReady;
            }
        }
    }
    
}
