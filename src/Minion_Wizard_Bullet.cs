/*
 * A wizard fireball that homes toward the player along x and z while hostile. Once reflected, it
 * flies straight back at 6 units per second as a friendly shot. Reflection happens through the HP
 * setter: when the value reaches 0 the state turns Friendly and the direction flips. While hostile
 * it hurts the player and is destroyed on contact; while friendly it hits enemies for 4 and raises
 * the combo, or cancels enemy bullets.
 */
using UnityEngine;

public class Minion_Wizard_Bullet : Bullet 
{
    public virtual int HP
    {
        get { return _HPFireBall; }
        set
        {
            // The clamp never rises above the current value. Since _HPFireBall starts at 0 and
            // nothing here raises it, any write to HP or BulletHP lands on 0 and reflects the
            // fireball.
            _HPFireBall = Mathf.Clamp(value, 0, _HPFireBall);
            if (_HPFireBall <= 0) // 체력 0 이하
            {
                if (_HPFireBall <= 0)
                {
                    BS = BulletState.Friendly;
                    // Reverses travel: Left becomes Right, and anything else becomes Left.
                    if (BD == BulletDirection.Left)
                    {
                        BD = BulletDirection.Right;
                    }
                    else
                    {
                        BD = BulletDirection.Left;
                    }
                }
            }
        }
    }
    private int _HPFireBall;
    public BulletState BS;
    public override bool Friendly { get { return BS == BulletState.Friendly; } }
    public override int BulletHP { get { return HP; } set { HP = value; } }
    public BulletDirection BD;
    public GameObject Player;
    public GameObject GameManager;
    public GameObject BulletImg;
    public GameObject[] PatternObjs;
    public Material PatternImg;
    public float MoveSpeed;
    public float Distance;
    public int Damage;

    void Start()
    {
        Player = GameObject.FindGameObjectWithTag("Player");
        GameManager = GameObject.FindGameObjectWithTag("GameManager");
        // Speed is set once at start, so later changes to the game's monster speed do not reach
        // this fireball.
        MoveSpeed = GameManager.GetComponent<GameManager>().MonsterSpeed * 1.7f; // 총알 속도 고정 1.7
        Damage = 4;
        // Faces right by forcing the image's x scale negative when the player is to the right;
        // otherwise it heads left with the default scale.
        if(Player.transform.position.x > transform.position.x)
        {
            BD = BulletDirection.Right;
            Vector3 m_Scale = BulletImg.transform.localScale;
            m_Scale.x = -Mathf.Abs(m_Scale.x);
            BulletImg.transform.localScale = m_Scale;
        }
        else
        {
            BD = BulletDirection.Left;
        }
        PatternMake_Default();
    }
    void Update()
    {
        if (BS == BulletState.Enemy && Player != null)  // 플레이어가 살아있으면 플레이어 쪽으로 움직임
        {
            // Keeps its own height and homes on the player's x and z, moving at most speed times
            // frame time each frame.
            transform.position = Vector3.MoveTowards(transform.position, new Vector3(Player.transform.position.x, transform.position.y, Player.transform.position.z), MoveSpeed * Time.deltaTime);
        }
        // Runs every frame while friendly: hides the marker, switches to layer 0, and translates 6
        // units per second in local space, +x when heading right and -x when heading left. The
        // image's scale sign is set to match the direction.
        if (BS == BulletState.Friendly)
        {
            PatternObjs[0].SetActive(false);
            gameObject.layer = 0;
            if(BD == BulletDirection.Right)
            {
                transform.Translate(Vector3.left * -6f * Time.deltaTime);
                Vector3 m_Scale = BulletImg.transform.localScale;
                m_Scale.x = -Mathf.Abs(m_Scale.x);
                BulletImg.transform.localScale = m_Scale;
            }
            else if(BD == BulletDirection.Left)
            {
                transform.Translate(Vector3.left * 6f * Time.deltaTime);
                Vector3 m_Scale = BulletImg.transform.localScale;
                m_Scale.x = Mathf.Abs(m_Scale.x);
                BulletImg.transform.localScale = m_Scale;
            }
        }
    }

    void OnTriggerEnter(Collider other) // 트리거 충돌 체크
    {
        if(BS == BulletState.Enemy)
        {
            if (other.transform.tag == "Player")
            {
                if (Player.GetComponent<PlayerManager>().PS != PlayerState.Attacked)
                {
                    Player.GetComponent<PlayerManager>().HP--;
                    Player.GetComponent<PlayerManager>().PS = PlayerState.Attacked;
                }
                // Destroyed on any player contact, even when the player is already in Attacked and
                // takes no damage.
                Destroy(gameObject);
            }
        }
        else if(BS == BulletState.Friendly)
        {
            if (other.transform.tag == "Enemy")
            {
                // The state is set before damage, so the target's Attacked handling sees its
                // pre-hit HP.
                other.gameObject.GetComponent<Monster>().MS = MonsterState.Attacked;
                other.gameObject.GetComponent<Monster>().HP -= Damage;
                GameManager.GetComponent<GameManager>().Combo++;
                Destroy(gameObject);
            }
            if (other.transform.tag == "EnemyBullet")
            {
                Destroy(other.gameObject);
                Destroy(gameObject);
            }
        }
    }
    void PatternMake_Default()
    {
        if (BD == BulletDirection.Left)
        {
            // Only left-heading fireballs get the marker material.
            PatternObjs[0].GetComponent<MeshRenderer>().material = PatternImg;
        }
    }
}
