/*
 * Drives the player character in a Unity scene: it keeps level, experience, skill points, health
 * and attack range, and it turns each change of player state into effects, sounds and changes to
 * the shared GameManager. Most behaviour runs through property setters: assigning PS, HP, EXP, SP,
 * God or Item_AttackRange immediately updates the UI, PlayerPrefs and other objects. The OnAttack,
 * AttackMiss and OnAttacked coroutines set PS back to Stand after a delay, which in turn makes
 * both BoxMove objects refresh their targets. Update refreshes the enemy list each frame, and the
 * Attacked branch of PS then uses that list to push monsters away.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class PlayerManager : MonoBehaviour {

    public PlayerState PlayerState;

    public delegate void SpellClearHandler();
    /// <summary>
    /// Static, so every subscriber hears any PlayerManager's hit; it is raised only from the
    /// Attacked branch of PS, and only while HP is above zero.
    /// </summary>
    public static event SpellClearHandler Event_Player_Attacked;

    public PlayerDirection PD;

    public GameManager GM;

    public BoxMove BoxMoveR;
    public BoxMove BoxMoveL;

    public ActiveSkill ActiveSkill;

    public int ExtraExp;
    public bool Deflect; //반사
    public bool Shield; //보호막
    public bool GodRange;

    public int ExtraSp;
    public int Mana;
    public int RPChance;
    public int GoldChance;

    public int Lv;
    public Text LvTxt;
    public Image ExpBar;
    public AudioClip LevelUpSound;
    public int ExpOrigin;

    public int Exp;
    public int EXP
    {
        get
        {
            return _EXP;
        }

        set
        {
            // The stored value is clamped, but the bar width and the level-up test below use the
            // raw value.
            _EXP = Mathf.Clamp(value, 0, 9999999);

            if (Lv < 30)
            {
                // Experience needed to leave the current level, e.g. Lv 2 gives 1000 + 2 * (500 +
                // 200) = 2400 and Lv 29 gives 99600; from level 30 on it is fixed at 106000.
                ExpOrigin = (1000 + Lv * (500 + Lv * 100));
            }
            else
            {
                ExpOrigin = 106000;
            }

            // Bar width is the fraction of ExpOrigin times 500; e.g. 1200 of 2400 gives width 250
            // and x = -500 + 750 / 2 = -125, while an empty bar sits at -250 and a full one at 0.
            float NewSizeX = (float)value / (float)ExpOrigin * 500;
            ExpBar.rectTransform.anchoredPosition = new Vector2(-500 + ((500 + NewSizeX) / 2), 0);
            ExpBar.rectTransform.sizeDelta = new Vector2(NewSizeX, 10);

            // At most one level is gained per assignment; any experience beyond ExpOrigin is
            // dropped.
            if (value >= ExpOrigin)
            {
                Lv++;
                PlayerPrefs.SetInt("Lv", Lv);
                LvTxt.text = string.Format("{0}", Lv);
                // This re-enters the setter with 0, which recomputes ExpOrigin for the new level,
                // empties the bar and saves Exp as 0 before the rest of this block runs.
                EXP = 0;

                Lv = PlayerPrefs.GetInt("Lv");
                int TotalLevel = PlayerPrefs.GetInt("TotalLevel");
                TotalLevel++;
                PlayerPrefs.SetInt("TotalLevel", TotalLevel);

                // Each level-up also adds one to the saved Box0 count.
                int Ch = PlayerPrefs.GetInt("Box0");
                Ch++;
                PlayerPrefs.SetInt("Box0", Ch);

                GM.Eff_Circle.Play();
                GM.Eff_Light.Play();
                GM.MM.UIAS.clip = LevelUpSound;
                GM.MM.UIAS.Play();
            }

            PlayerPrefs.SetInt("Exp", EXP);
            Exp = value;
        }
    }

    private int _EXP;

    [SerializeField]
    private int _SP;
    public int SP
    {
        get
        {
            return _SP;
        }

        set
        {
            // SP is capped at 5000, but Mana receives the unclamped value; ActiveSkill is told to
            // update its charge on every assignment.
            _SP = Mathf.Clamp(value, 0, 5000);
            Mana = value;

            ActiveSkill.Skill_Charging();
        }
    }

    public float AttackRange;
    public int AttackPower;
    public float ApproachRange;
    public float PlayerSpeed;
    public int MaxHP;
    public int HealthPoint;

    public float MonsterSpeed;

    public GameObject MainCamera;

    public GameObject AttackRangeBar_Base;
    public GameObject AttackRangeBar_Right;
    public GameObject AttackRangeBar_Left;
    public GameObject Edge_Right;
    public GameObject Edge_Left;
    bool OriginPoint;

    public GameObject PlayerImg;

    public Animator EffSlash;
    public Animator EffGunfire;
    public Animator EffGunSmoke;

    public GameObject Icon_HP;
    public GameObject[] HPs;

    public GameObject[] AllEnemys;

    public ParticleSystem Eff;
    public ParticleSystem Eff_Explosion;
    public ParticleSystem Eff_Attacked;
    public ParticleSystem Eff_GunShell;

    public AudioSource Audio;
    public AudioSource Skill_AS;
    public AudioSource Skill2_AS;

    public AudioClip[] AttackSounds;
    public AudioClip[] GunShotSounds;
    public AudioClip AttackedSound;
    public AudioClip[] DeadSound;
    public AudioClip[] LostHeartSounds;
    public AudioClip[] DeflectSound;
    public AudioClip FireballHitSound;

    private Vector3 PlayerPosOrigin;

    //Balance
    private int MovR;
    private int MovL;


    //Monster in Front of Player
    private float PrevPos;
    private float NextPos;

    public int _HP;

    private PlayerState _PS;
    public PlayerState PS
    {
        get { return _PS; }
        set
        {
            _PS = value;

            // Returning to Stand makes both BoxMove objects pick new targets, so every coroutine
            // that ends by setting Stand also triggers this refresh.
            if ((PS) == PlayerState.Stand)
            {
                BoxMoveR.RefreshTarget();
                BoxMoveL.RefreshTarget();
            }

            //Attacked
            if (value == PlayerState.Attacked)
            {
                // A hit taken while Shield is set turns the active skill off.
                if (Shield)
                    ActiveSkill.SkillOn = false;

                Eff_Attacked.Play();

                // The hurt sound, the event and the invulnerability coroutine happen only while
                // the player still has health.
                if (HP > 0)
                {
                    Audio.clip = AttackedSound;
                    Audio.Play();
                    if (Event_Player_Attacked != null)
                        Event_Player_Attacked();

                    StartCoroutine("OnAttacked");
                }
                PlayerImg.GetComponent<Animator>().SetTrigger("Attacked");

                if (GM.Vibration)
                    Handheld.Vibrate();

                MainCamera.GetComponent<CameraWork>().CameraShake = true;

                // AllEnemys is the list of Enemy-tagged objects gathered in the last Update; each
                // monster is frozen in Wait and pushed away from the player.
                foreach (GameObject Monsters in AllEnemys)
                {
                    if (Monsters != null)
                    {
                        if (Monsters.GetComponent<Monster>() != null)
                        {
                            Monsters.GetComponent<Monster>().StopAllCoroutines();
                            Monsters.GetComponent<Monster>().MS = MonsterState.Wait;

                            // Vector3.left * -250 points right, so monsters on the right are
                            // pushed right and monsters on the left are pushed left; a monster at
                            // exactly the same x is not pushed.
                            if (Monsters.transform.position.x > transform.position.x)
                            {
                                Monsters.GetComponent<Rigidbody>().AddForce((Vector3.left) * -250);
                            }
                            if (Monsters.transform.position.x < transform.position.x)
                            {
                                Monsters.GetComponent<Rigidbody>().AddForce((Vector3.left) * 250);
                            }
                        }
                    }
                }

                // A hit clears the combo and halves SpeedCount.
                GM.Combo = 0;
                GM.SpeedCount /= 2;
                AttackRangeBar_Right.SetActive(false);
                AttackRangeBar_Left.SetActive(false);

                // Spawning is paused only during play, and GM.WS decides whether the RM or the JM
                // spawner is paused.
                if (GM.GS == GameState.Play)
                {
                    if (GM.WS == WaveState.Endless || GM.WS == WaveState.Default)
                    {
                        GM.RM.SpawnPause = true;
                    }

                    if (GM.WS == WaveState.Jungle)
                    {
                        GM.JM.SpawnPause = true;
                    }
                }
            }

            //Miss
            if (value == PlayerState.Miss)
            {
                // The player is moved 2.5 units in the facing direction, in its own local space.
                if (PD == PlayerDirection.Right)
                {
                    transform.Translate(Vector3.right * 2.5f);
                }
                if (PD == PlayerDirection.Left)
                {
                    transform.Translate(Vector3.right * -2.5f);
                }

                // Any pending OnAttack return to Stand is cancelled, so the 0.55-second AttackMiss
                // delay decides when the player can act again.
                StopCoroutine("OnAttack");
                StartCoroutine("AttackMiss");

                GM.Combo = 0;
                GM.ComboTxt.text = "MISS!!";

                // Losing a full combo lowers StageRate only once, because FullCombo is cleared at
                // the same time.
                if (GM.FullCombo)
                {
                    GM.StageRate--;
                    GM.FullCombo = false;
                }

                AttackRangeBar_Right.SetActive(false);
                AttackRangeBar_Left.SetActive(false);

                GM.BM.BgMove();
            }

            //Move
            if (value == PlayerState.Move)
            {
                Eff.Play();

                AttackRangeBar_Right.SetActive(false);
                AttackRangeBar_Left.SetActive(false);

                // Moving cancels any dash ActiveSkill is running in either direction.
                ActiveSkill.StopCoroutine("DashRight");
                ActiveSkill.StopCoroutine("DashLeft");
            }

            //Attack
            if (value == PlayerState.Attack)
            {
                // Restarting OnAttack on each attack means Stand comes 0.1 seconds after the last
                // attack, not the first.
                StopCoroutine("OnAttack");
                StartCoroutine("OnAttack");

                GM.SpeedCount++;

                AttackRangeBar_Right.SetActive(false);
                AttackRangeBar_Left.SetActive(false);

                if (Deflect)
                {
                    int Sound;
                    // Random.Range with ints excludes the upper bound, so only DeflectSound[0] or
                    // [1] is used.
                    Sound = Random.Range(0, 2);
                    Audio.clip = DeflectSound[Sound];
                    Audio.Play();
                }
                else
                {

                    // rY is a small vertical jitter shared by the slash and smoke placement below.
                    float rY = Random.Range(-0.5f, 0.5f);

                    if (PD == PlayerDirection.Right)
                    {
                        // Skin 6 uses gun effects: a fixed slash position three units ahead, a
                        // muzzle flash, a pooled smoke puff behind the player and a shell
                        // particle.
                        if (GM.CurrentSkin == 6)
                        {
                            EffSlash.transform.position = new Vector3(transform.position.x + 3, transform.position.y - 0.25f, transform.position.z);
                            EffSlash.transform.eulerAngles = new Vector3(0, 0, 90);

                            EffGunfire.transform.position = new Vector3(transform.position.x + 1.5f, transform.position.y - 0.25f, transform.position.z);
                            EffGunfire.transform.eulerAngles = new Vector3(0, 180, 0);

                            Eff_Dead EffSmoke = ObjectPoolManager.GetInstance().GunSmokePool.PopObject() as Eff_Dead;
                            EffSmoke.transform.position = new Vector3(transform.position.x - 0.5f, transform.position.y + rY, transform.position.z - 1);

                            float scale = Random.Range(1.5f, 2.5f);
                            EffSmoke.transform.localScale = new Vector3(scale, scale, 1f);

                            Eff_GunShell.transform.position = transform.position;
                            Eff_GunShell.Play();
                        }
                        else
                        {
                            EffSlash.transform.position = new Vector3(transform.position.x + ApproachRange, transform.position.y + rY, transform.position.z);

                            // For other skins the slash appears ApproachRange ahead at a random
                            // tilt from -65 to 64 degrees.
                            int angle = Random.Range(-65, 65); //각도
                            EffSlash.transform.eulerAngles = new Vector3(0, 0, angle);
                        }


                    }
                    else
                    {
                        if (GM.CurrentSkin == 6)
                        {
                            EffSlash.transform.position = new Vector3(transform.position.x - 3, transform.position.y - 0.25f, transform.position.z);
                            EffSlash.transform.eulerAngles = new Vector3(0, 0, 90);

                            EffGunfire.transform.position = new Vector3(transform.position.x - 1.5f, transform.position.y - 0.25f, transform.position.z);
                            EffGunfire.transform.eulerAngles = new Vector3(0, 0, 0);

                            Eff_Dead EffSmoke = ObjectPoolManager.GetInstance().GunSmokePool.PopObject() as Eff_Dead;
                            EffSmoke.transform.position = new Vector3(transform.position.x + 0.5f, transform.position.y + rY, transform.position.z - 1);

                            float scale = Random.Range(1.5f, 2.5f);
                            EffSmoke.transform.localScale = new Vector3(scale, scale, 1f);

                            Eff_GunShell.transform.position = transform.position;
                            Eff_GunShell.Play();
                        }
                        else
                        {
                            EffSlash.transform.position = new Vector3(transform.position.x - ApproachRange, transform.position.y + rY, transform.position.z);

                            int angle = Random.Range(-65, 65); //각도
                            EffSlash.transform.eulerAngles = new Vector3(0, 0, angle);
                        }
                    }

                    // Triggers are set only on effects whose objects are active.
                    if (EffSlash.gameObject.activeSelf)
                    {
                        EffSlash.SetTrigger("Slash");
                    }

                    if (EffGunfire.gameObject.activeSelf)
                    {
                        EffGunfire.SetTrigger("Fire");
                    }

                    int Sound;
                    // Sound is 0, 1 or 2; skin 6 always uses a gunshot, and skin 7 uses a gunshot
                    // with smoke and a shell only when Sound is 0, about one attack in three.
                    Sound = Random.Range(0, 3);

                    if (GM.CurrentSkin == 6)
                    {
                        Audio.clip = GunShotSounds[Sound];
                    }
                    else if (GM.CurrentSkin == 7 && Sound == 0)
                    {
                        int Sound2 = Random.Range(0, 3);
                        Audio.clip = GunShotSounds[Sound2];

                        Eff_Dead EffSmoke = ObjectPoolManager.GetInstance().GunSmokePool.PopObject() as Eff_Dead;
                        EffSmoke.transform.position = new Vector3(transform.position.x + 0.5f, transform.position.y + rY, transform.position.z - 1);

                        float scale = Random.Range(1.5f, 2.5f);
                        EffSmoke.transform.localScale = new Vector3(scale, scale, 1f);

                        Eff_GunShell.transform.position = transform.position;
                        Eff_GunShell.Play();
                    }
                    else
                    {
                        Audio.clip = AttackSounds[Sound];
                    }
                    Audio.Play();

                    GM.BM.BgMove();
                }

                // The +5 range granted by God is removed by the next attack as well as when God
                // ends.
                if (GodRange)
                {
                    AttackRange -= 5;
                    GodRange = false;
                }
            }
        }
    }


    //Item
    private float _ItemAttackRange;
    public float Item_AttackRange
    {
        get { return _ItemAttackRange; }
        set
        {
            // Only the difference from the last item value is applied, e.g. going from 0 to 1.5
            // adds 1.5 and then going to 0.5 subtracts 1.0, so item range stacks with other
            // changes to AttackRange without double counting.
            AttackRange += value - _ItemAttackRange;
            _ItemAttackRange = value;
        }
    }

    private bool _God;
    public bool God
    {
        get { return _God; }
        set
        {
            // Turning God on adds 5 to AttackRange and shows the outline; turning it off removes
            // the outline and takes back the 5 only if GodRange is still set.
            _God = value;

            if (value == false)
            {
                PlayerImg.GetComponent<SpriteOutline>().enabled = false;
                if (GodRange)
                {
                    AttackRange -= 5;
                    GodRange = false;
                }
            }
            else if (value == true)
            {
                AttackRange += 5;
                GodRange = true;
                PlayerImg.GetComponent<SpriteOutline>().enabled = true;
            }
        }
    }

    /// <summary>
    /// Called from the HP setter once health reaches zero; it resets timeScale to 1, which is
    /// needed because OnAttacked may have left it at 0.5.
    /// </summary>
    private void OnDead()
    {
        GM.MainCamera.orthographicSize = 4f;

        Time.timeScale = 1f;
        PlayerImg.GetComponent<Animator>().SetTrigger("Attacked");
        PlayerImg.GetComponent<Animator>().SetTrigger("Dead");

        PS = PlayerState.Dead;
        GM.GS = GameState.Over;
        GM.StageRate = 0;

        // DeadSound is indexed by the current skin number, so it needs an entry for every skin.
        Audio.clip = DeadSound[GM.CurrentSkin];
        Audio.Play();
    }

    public int HP
    {
        get
        {
            return _HP;
        }

        set
        {
            // While Shield is on, every HP assignment is ignored.
            if (Shield)
                return;

            // The upper bound is the current _HP, so this setter can only lower health or keep it
            // the same, never heal.
            _HP = Mathf.Clamp(value, 0, _HP);

            LostHP(); 

            if (_HP <= 0)
            {
                OnDead();
                return;
            }
        }
    }

    void LostHP()
    {
        // After the drop, _HP is the index of the first lost icon, e.g. going from 3 to 2 greys
        // out HPs[2].
        HPs[_HP].GetComponent<Shake>().shake = 0.5f;
        Image HPimg = HPs[_HP].GetComponent<Image>();
        HPimg.color = new Color(0, 0, 0, 0.3f);

        if (GM.NoDamage)
        {
            // NoDamage is lost, and StageRate lowered once, when health falls to half of MaxHP or
            // less using integer division, e.g. MaxHP 5 gives a limit of 2.
            if (_HP <= MaxHP / 2)
            {
                GM.StageRate--;
                GM.NoDamage = false;
            }
        }
    }

    void Start()
    {
        // The starting position is stored before PlayerSetting moves the player back to
        // PlayerPosOrigin.
        PlayerPosOrigin = transform.position;
        PlayerSetting();
        MonsterSpeed = GM.MonsterSpeed;

        // Lv must be loaded before EXP, because the EXP setter computes ExpOrigin from Lv.
        Lv = PlayerPrefs.GetInt("Lv");
        LvTxt.text = string.Format("{0}", Lv);
        EXP = PlayerPrefs.GetInt("Exp");

        float NewSizeX = (float)EXP / (float)ExpOrigin * 500;
        ExpBar.rectTransform.anchoredPosition = new Vector2(-500 + ((500 + NewSizeX) / 2), 0);
        ExpBar.rectTransform.sizeDelta = new Vector2(NewSizeX, 10);
    }


    public void PlayerSetting()
    {
        int HpLevel = PlayerPrefs.GetInt("HpLevel");
        int ATRLevel = PlayerPrefs.GetInt("ATRLevel");
        int GoldLevel = PlayerPrefs.GetInt("GoldLevel");
        int RPLevel = PlayerPrefs.GetInt("RPLevel");
        transform.position = PlayerPosOrigin;
        // Values are derived from saved upgrade levels, e.g. HpLevel 3 gives 5 health, ATRLevel 4
        // gives range 3.7 + 0.8 = 4.5 and GoldLevel 2 gives GoldChance 15.
        _HP = 2 + (HpLevel);
        MaxHP = _HP;
        AttackPower = 1;
        AttackRange = 3.7f + (ATRLevel * 0.2f);
        ApproachRange = 1.5f;
        PlayerSpeed = 150f;
        GoldChance = 5 + (GoldLevel * 5);
        RPChance = (RPLevel * 1);

    }

    void Update()
    {
        // These public fields copy the private health and state every frame.
        HealthPoint = _HP;
        PlayerState = _PS;
        // The enemy list is searched again each frame, so the Attacked branch of PS sees the
        // monsters from the last frame.
        AllEnemys = GameObject.FindGameObjectsWithTag("Enemy");

        DrawAttackRange();

        // The sprite is turned by the sign of its x scale: negative when facing right and positive
        // when facing left.
        if (PD == PlayerDirection.Right)
        {
            Eff.transform.eulerAngles = new Vector3(0, 180, 0);
            Vector3 Scale = PlayerImg.transform.localScale;
            Scale.x = -Mathf.Abs(Scale.x);
            PlayerImg.transform.localScale = Scale;
        }
        else if (PD == PlayerDirection.Left)
        {
            Eff.transform.eulerAngles = new Vector3(0, 0, 0);
            Vector3 Scale = PlayerImg.transform.localScale;
            Scale.x = Mathf.Abs(Scale.x);
            PlayerImg.transform.localScale = Scale;
        }
    }

    void DirectionCounter()
    {
        switch (PD)
        {
            case (PlayerDirection.Right):
                MovR++;
                break;

            case (PlayerDirection.Left):
                MovL++;
                break;
        }

        // Both counters are cleared whenever either one reaches 1, so each call with a Right or
        // Left direction moves the background once.
        if (MovR == 1 || MovL == 1)
        {
            GM.BM.BgMove();
            MovR = 0;
            MovL = 0;
        }
    }

    public void DrawHP()
    {
        // Turns on the first _HP icons; it does not hide the icons past that count.
        for (int i = 0; i < _HP; i++)
        {
            HPs[i].SetActive(true);
        }

        Vector3 HPPos = Icon_HP.transform.position;

        // The icon row shifts left by 0.5 for each extra heart, e.g. 5 hearts give x = -2; the
        // shift stops at -4.5 once there are ten hearts.
        if (_HP <= 10)
        {
            Icon_HP.transform.position = new Vector3(-0.5f * (_HP - 1), HPPos.y, HPPos.z);
        }
        else
        {
            Icon_HP.transform.position = new Vector3(-4.5f, HPPos.y, HPPos.z);
        }
    }

    public void DrawAttackRange()
    {
        // The base bar spans twice the range, and each side bar is one range wide with its centre
        // at half the range, so it starts at the player and ends at the attack range.
        AttackRangeBar_Base.transform.localScale = new Vector3(AttackRange * 2, 0.5f, 1f);
        AttackRangeBar_Right.transform.localScale = new Vector3(AttackRange, 0.5f, 1f);
        AttackRangeBar_Left.transform.localScale = new Vector3(AttackRange, 0.5f, 1f);
        AttackRangeBar_Right.transform.localPosition = new Vector3(AttackRange / 2, -1.5f, -1.1f);
        AttackRangeBar_Left.transform.localPosition = new Vector3(-AttackRange / 2, -1.5f, -1.1f);
    }

    public void DrawEdge()
    {
        // Edges are placed only on the first call, so later changes to AttackRange do not move
        // them.
        if (!OriginPoint)
        {
            Edge_Right.transform.localPosition = new Vector3(AttackRange, -1.5f, -1.2f);
            Edge_Left.transform.localPosition = new Vector3(-AttackRange, -1.5f, -1.2f);
            OriginPoint = true;
        }
    }

    IEnumerator AttackMiss()
    {
        yield return new WaitForSeconds(0.55f);
        PS = PlayerState.Stand;
    }

    IEnumerator OnAttack()
    {
        if (GM.Vibration)
            VibrationManager.Vibrate(20);

        // The wait uses scaled time, so it is affected by the 0.5 timeScale that OnAttacked sets.
        yield return new WaitForSeconds(0.1f);
        PS = PlayerState.Stand;
    }

    IEnumerator OnAttacked()
    {
        // Invulnerability after a hit is skipped during boss fights.
        if (!GM.Boss)
        {
            God = true;
        }

        // Time slows to half speed; while it stays at 0.5, this 0.1-second wait lasts 0.2 real
        // seconds.
        Time.timeScale = 0.5f;
        yield return new WaitForSeconds(0.1f);
        PS = PlayerState.Stand;

        // God ends 1.5 scaled seconds after the hit; this coroutine does not restore timeScale.
        yield return new WaitForSeconds(1.4f);
        God = false;
    }
}
