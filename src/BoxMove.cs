/*
 * Drives the player's dash attack to one side. Each living frame it casts rays left and right from
 * just below the player to find the nearest enemy and enemy bullet, measures their distances,
 * shows or hides this side's range bar, and drops the farther or out-of-range target. A click, the
 * matching arrow key, AttackMove or FeverAttack sets the player to Move and picks an animation.
 * PlayerMove then slides the player to the target and, on arrival, applies damage, effects, a
 * short hit stop and a combo step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each instance acts for the side in Direction. Update still casts rays to both sides, but the
/// range bar, the click and the arrow key use only that side; FeverAttack checks both.
/// </summary>
public class BoxMove : MonoBehaviour
{
    /// <summary>
    /// Right or Left. Chooses which arrow key, which range bar and which pair of targets the input
    /// handlers on this instance use.
    /// </summary>
    public Direction Direction;
    public GameObject Player;
    public GameObject PlayerImg;
    public GameObject Storm;

    /// <summary>
    /// Refilled with every object tagged Enemy on each frame the player is alive.
    /// </summary>
    public GameObject[] AllEnemys;
    /// <summary>
    /// First Enemy-tagged collider hit by the right-hand ray. Only the raycast sets it.
    /// Lose_ClosestEnemy or RefreshTarget clear it, and it also compares equal to null once Unity
    /// destroys the object.
    /// </summary>
    public GameObject ClosestEnemy_R;
    public GameObject ClosestEnemy_L;
    /// <summary>
    /// First EnemyBullet-tagged collider hit by the right-hand ray. RefreshTarget leaves it alone,
    /// so it is dropped only when a nearer enemy is on that side or the object is destroyed.
    /// </summary>
    public GameObject Bullet_R;
    public GameObject Bullet_L;

    public GameManager GM;
    public GameObject GameManager;
    public PlayerManager PM;

    public GameObject MainCamera;

    public RandomNumber RN;

    /// <summary>
    /// Each distance is updated only while its reference is non-null, so after a target is lost it
    /// keeps its last value instead of returning to zero.
    /// </summary>
    public float Distance_Enemy_R;
    public float Distance_Enemy_L;
    public float Distance_Bullet_R;
    public float Distance_Bullet_L;

    /// <summary>
    /// Start picks its start color from the skin, and it is played after the Hit object is moved
    /// onto a struck enemy.
    /// </summary>
    public ParticleSystem HitEff;
    public GameObject Hit;

    /// <summary>
    /// Player position cached at the top of each living Update; FeverAttack compares target x
    /// against it.
    /// </summary>
    Vector3 PP;

    // Start is called before the first frame update
    void Start()
    {
        // Cached once. Update, the input handlers and PlayerMove all read and write the player's
        // state (PS), direction (PD) and stats through it.
        PM = Player.GetComponent<PlayerManager>();

        // Skins 0, 1, 2, 3 and 7 tint the hit particles; any other value leaves the color already
        // set on the particle system.
        switch (GM.CurrentSkin)
        {
            case 0:
                HitEff.startColor = new Color(1, 1, 1);
                break;
            case 1:
                HitEff.startColor = new Color(1, 0.4f, 0);
                break;
            case 2:
                HitEff.startColor = new Color(0.7f, 0.9f, 0.07f);
                break;
            case 3:
                HitEff.startColor = new Color(0.6f, 0, 0);
                break;            
            case 7:
                HitEff.startColor = new Color(1, 0.7f, 0);
                break;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Nothing runs once the player is Dead, so targets, distances and the range bar stay at
        // their last values.
        if (PM.PS != PlayerState.Dead)
        {
            PP = Player.transform.position;

            AllEnemys = GameObject.FindGameObjectsWithTag("Enemy");
            // Order matters. The rays refresh the targets, then distances are measured, then the
            // range bar reads them before Lose_ClosestEnemy prunes. PlayerMove acts on what
            // survives, and KeyboardControl runs last, so a key press that sets Move is acted on
            // in PlayerMove on the next frame.
            Find_ClosestEnemy();
            CountDistance();
            AttackBarControl();
            Lose_ClosestEnemy();
            PlayerMove();
            KeyboardControl();
        }
    }

    /// <summary>
    /// Unity calls this when this object's collider is clicked. It turns the player toward this
    /// side, then either starts a Miss (no enemy or bullet on that side) or switches to Move so
    /// PlayerMove dashes there.
    /// </summary>
    private void OnMouseDown()
    {       
        if (Direction == Direction.Right)
        {
            Vector3 PlayerScale = PlayerImg.transform.localScale;
            // A negative x scale mirrors the player image to face right; the Left branch restores
            // the positive value.
            PlayerScale.x = -Mathf.Abs(PlayerScale.x);
            PlayerImg.transform.localScale = PlayerScale;
            PM.PD = PlayerDirection.Right;

            // The press needs EXP of zero or more; with negative EXP it only turns the player and
            // sets PD.
            if (Player.GetComponent<PlayerManager>().EXP >= 0)
            {
                // No code in this class moves PS away from Miss, so once in Miss neither block
                // below runs and further presses only turn the player.
                if (PM.PS != PlayerState.Miss)
                {
                    if (ClosestEnemy_R == null && Bullet_R == null)
                    {
                        Debug.Log("No Enemy!!");
                        PlayerImg.GetComponent<Animator>().SetTrigger("Miss");
                        PM.PS = PlayerState.Miss;
                    }
                }

                // Attacked also blocks the dash, and a Miss set just above falls through here. A
                // target that is only a bullet still gets Move, but it gets no animation trigger,
                // because the triggers below need ClosestEnemy_R.
                if (PM.PS != PlayerState.Attacked && PM.PS != PlayerState.Miss && PM.PS != PlayerState.Miss && (ClosestEnemy_R != null || Bullet_R != null))
                {
                    PM.PS = PlayerState.Move;

                    if (ClosestEnemy_R != null)
                    {
                        if (ClosestEnemy_R.GetComponent<Monster>() != null || ClosestEnemy_R.GetComponent<Boss_Shield>() != null)
                        {
                            // RandomNum refreshes RN.c, which is formatted into the trigger name;
                            // for example, if c is 2 the trigger is "Attack2".
                            RN.RandomNum();
                            string AttackNum = string.Format("Attack{0}", RN.c);
                            PlayerImg.GetComponent<Animator>().SetTrigger(AttackNum);                            
                        }

                        // An object tagged Enemy can also carry a Bullet component, and it gets
                        // the Deflect animation instead.
                        if(ClosestEnemy_R.GetComponent<Bullet>() != null)
                        {
                            PlayerImg.GetComponent<Animator>().SetTrigger("Deflect");
                        }
                    }
                    // Clearing the enemy references does not cancel the dash. The next Update
                    // casts its rays before PlayerMove and finds the target again if it is still
                    // the first collider hit.
                    RefreshTarget();
                }
            }
        }

        // Mirror of the Right branch: it uses the left-hand targets and a positive x scale.
        if (Direction == Direction.Left)
        {
            Vector3 PlayerScale = PlayerImg.transform.localScale;
            PlayerScale.x = Mathf.Abs(PlayerScale.x);
            PlayerImg.transform.localScale = PlayerScale;
            PM.PD = PlayerDirection.Left;

            if (Player.GetComponent<PlayerManager>().EXP >= 0)
            {
                if (PM.PS != PlayerState.Miss)
                {
                    if (ClosestEnemy_L == null && Bullet_L == null)
                    {
                        PlayerImg.GetComponent<Animator>().SetTrigger("Miss");
                        PM.PS = PlayerState.Miss;
                    }
                }

                if (PM.PS != PlayerState.Attacked && PM.PS != PlayerState.Miss && PM.PS != PlayerState.Miss && (ClosestEnemy_L != null || Bullet_L != null))
                {
                    PM.PS = PlayerState.Move;

                    if (ClosestEnemy_L != null)
                    {
                        if (ClosestEnemy_L.GetComponent<Monster>() != null || ClosestEnemy_L.GetComponent<Boss_Shield>() != null)
                        {
                            RN.RandomNum();
                            string AttackNum = string.Format("Attack{0}", RN.c);
                            PlayerImg.GetComponent<Animator>().SetTrigger(AttackNum);
                        }

                        if (ClosestEnemy_L.GetComponent<Bullet>() != null)
                        {
                            PlayerImg.GetComponent<Animator>().SetTrigger("Deflect");
                        }
                    }
                    RefreshTarget();
                }
            }
        }
    }

    /// <summary>
    /// Casts one ray each way along the player's right axis, starting 1 unit below the player and
    /// reaching AttackRange. Only the first collider counts. If it has neither tag, or nothing is
    /// hit, the earlier references are kept, so this method sets targets but never clears them.
    /// </summary>
    void Find_ClosestEnemy()
    {
        // 光線を飛ばして最も近いEnemyを見つける(右) => 一番最初にぶつかったコライダーが格納される
        Vector3 RightStartPoint = new Vector3(Player.transform.position.x, Player.transform.position.y - 1.0f, Player.transform.position.z) ;
        RaycastHit hit_Right;
        if (Physics.Raycast(RightStartPoint, Player.transform.right * (PM.AttackRange), out hit_Right, PM.AttackRange)) // 出発点　光線の向き　入れ物　最大の飛距離
        {
            if (hit_Right.collider.gameObject.tag == "Enemy")
            {
                ClosestEnemy_R = hit_Right.collider.gameObject;
            }

            // A collider has a single tag, so one ray sets at most one of the two references.
            if (hit_Right.collider.gameObject.tag == "EnemyBullet")
            {
                Bullet_R = hit_Right.collider.gameObject;
            }
        }

        // 光線を飛ばして最も近いEnemyを見つける(左) => 一番最初にぶつかったコライダーが格納される
        Vector3 LeftStartPoint = new Vector3(Player.transform.position.x, Player.transform.position.y - 1.0f, Player.transform.position.z);
        RaycastHit hit_left;
        // The negated right axis points left, giving the mirror of the right-hand ray.
        if (Physics.Raycast(LeftStartPoint, Player.transform.right * -PM.AttackRange, out hit_left, PM.AttackRange)) // 出発点　光線の向き　入れ物　最大の飛距離
        {
            if (hit_left.collider.gameObject.tag == "Enemy")
            {
                ClosestEnemy_L = hit_left.collider.gameObject;
            }

            if (hit_left.collider.gameObject.tag == "EnemyBullet")
            {
                Bullet_L = hit_left.collider.gameObject;
            }
        }
    }

    /// <summary>
    /// Uses the full 3D distance between the transforms, so a target offset in y or z reads farther
    /// than its horizontal gap. Null targets are skipped and keep their old distance.
    /// </summary>
    void CountDistance()
    {
        if (ClosestEnemy_R != null)
        {
            Distance_Enemy_R = Vector3.Distance(Player.transform.position, ClosestEnemy_R.transform.position);
        }

        if(ClosestEnemy_L != null)
        {
            Distance_Enemy_L = Vector3.Distance(Player.transform.position, ClosestEnemy_L.transform.position);
        }

        if(Bullet_R != null)
        {
            Distance_Bullet_R = Vector3.Distance(Player.transform.position, Bullet_R.transform.position);
        }

        if (Bullet_L != null)
        {
            Distance_Bullet_L = Vector3.Distance(Player.transform.position, Bullet_L.transform.position);
        }
    }

    /// <summary>
    /// Keeps at most one target per side except on a tie. Enemies beyond AttackRange are dropped,
    /// and of an enemy and a bullet on the same side the farther one is dropped. Example: an enemy
    /// at 4 and a bullet at 2 drops the enemy; the bullet check then finds no enemy and keeps the
    /// bullet. With equal distances both stay.
    /// </summary>
    void Lose_ClosestEnemy()
    {
        if (ClosestEnemy_R != null)
        {
            // Only enemies are checked against AttackRange; a bullet beyond it stays referenced.
            if (Distance_Enemy_R > PM.AttackRange)
            {
                ClosestEnemy_R = null;
            }

            if (Bullet_R != null)
            {
                if (Distance_Enemy_R > Distance_Bullet_R)
                {
                    ClosestEnemy_R = null;
                }
            }            
        }

        if (ClosestEnemy_L != null)
        {
            if (Distance_Enemy_L > PM.AttackRange)
            {
                ClosestEnemy_L = null;
            }

            if (Bullet_L != null)
            {
                if (Distance_Enemy_L > Distance_Bullet_L)
                {
                    ClosestEnemy_L = null;
                }
            }
        }        

        // Runs after the enemy checks, so it compares against an enemy that survived them.
        if(Bullet_R != null)
        {
            if(ClosestEnemy_R != null)
            {
                if (Distance_Bullet_R > Distance_Enemy_R)
                {
                    Bullet_R = null;
                }
            }
        }

        if (Bullet_L != null)
        {
            if (ClosestEnemy_L != null)
            {
                if (Distance_Bullet_L > Distance_Enemy_L)
                {
                    Bullet_L = null;
                }
            }
        }
    }

    /// <summary>
    /// Shows this instance's side bar while its target is within AttackRange. The checks run in
    /// order and each later one overrides the earlier: enemy distance, then bullet distance, then a
    /// forced hide when both references are null. Example with AttackRange 5: an enemy at 3 turns
    /// the bar on, then a bullet at 7 turns it off.
    /// </summary>
    void AttackBarControl()
    {
        if (Direction == Direction.Right)
        {
            // The distance stays 0 only until an enemy on this side has been measured. After that
            // it keeps its last value, so the null check at the end is what hides the bar once
            // targets are gone.
            if(Distance_Enemy_R != 0)
            {
                if(Distance_Enemy_R <= PM.AttackRange)
                {
                    PM.AttackRangeBar_Right.SetActive(true);
                }

                if(Distance_Enemy_R > PM.AttackRange)
                {
                    PM.AttackRangeBar_Right.SetActive(false);
                }
            }

            if (Bullet_R != null)
            {
                if (Distance_Bullet_R <= PM.AttackRange)
                {
                    PM.AttackRangeBar_Right.SetActive(true);
                }

                if (Distance_Bullet_R > PM.AttackRange)
                {
                    PM.AttackRangeBar_Right.SetActive(false);
                }
            }

            if (ClosestEnemy_R == null && Bullet_R == null)
            {
                PM.AttackRangeBar_Right.SetActive(false);
            }
        }

        if (Direction == Direction.Left)
        {
            if (Distance_Enemy_L != 0)
            {
                if (Distance_Enemy_L <= PM.AttackRange)
                {
                    PM.AttackRangeBar_Left.SetActive(true);
                }

                if (Distance_Enemy_L > PM.AttackRange)
                {
                    PM.AttackRangeBar_Left.SetActive(false);
                }
            }

            if (Bullet_L != null)
            {
                if (Distance_Bullet_L <= PM.AttackRange)
                {
                    PM.AttackRangeBar_Left.SetActive(true);
                }

                if (Distance_Bullet_L > PM.AttackRange)
                {
                    PM.AttackRangeBar_Left.SetActive(false);
                }
            }

            if (ClosestEnemy_L == null && Bullet_L == null)
            {
                PM.AttackRangeBar_Left.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Runs the dash only while PS is Move, toward the side in PD. For an enemy, the goal point is
    /// ApproachRange short of its x and is reached at PlayerSpeed per second, with an extra 0.1
    /// allowed at arrival. Example: enemy x 10 with ApproachRange 1.5 sends the player toward x
    /// 8.5, and the hit fires once x reaches 8.4. Bullets use the same goal without the 0.1 margin.
    /// </summary>
    void PlayerMove()
    {
        if (PM.PS == PlayerState.Move)
        {
            if (PM.PD == PlayerDirection.Right)
            {
                if (ClosestEnemy_R != null)
                {
                    if (Distance_Enemy_R > PM.ApproachRange)
                    {
                        // The goal keeps the player's own y and z, so only x changes, and
                        // MoveTowards stops at the goal rather than passing it.
                        Player.transform.position = Vector3.MoveTowards(Player.transform.position, new Vector3(ClosestEnemy_R.transform.position.x - PM.ApproachRange, Player.transform.position.y, Player.transform.position.z), PM.PlayerSpeed * Time.deltaTime);
                    }
                }

                if (ClosestEnemy_R != null)
                {
                    // Checked in the same frame as the step, so a step that lands on the goal hits
                    // at once.
                    if (Player.transform.position.x >= ClosestEnemy_R.transform.position.x - PM.ApproachRange - 0.1f)
                    {
                        // The effect is placed at the enemy's x with y and z set to 0.
                        Hit.transform.position = new Vector3(ClosestEnemy_R.transform.position.x, 0, 0);
                        HitEff.Play();
                        MainCamera.GetComponent<CameraWork>().CameraShake = false;
                        MainCamera.GetComponent<CameraWork>().CameraShake = true;
                        // Each hit starts its own HitStop coroutine.
                        StartCoroutine("HitStop");

                        if (ClosestEnemy_R.GetComponent<Monster>() != null)
                        {
                            // Monster hits clear Deflect and bullet hits set it; Boss_Shield hits
                            // leave it unchanged.
                            ClosestEnemy_R.GetComponent<Monster>().MS = MonsterState.Attacked;
                            ClosestEnemy_R.GetComponent<Monster>().HP -= PM.AttackPower;
                            PM.Deflect = false;
                        }

                        if (ClosestEnemy_R.GetComponent<Boss_Shield>() != null)
                        {
                            ClosestEnemy_R.GetComponent<Boss_Shield>().HP -= PM.AttackPower;
                        }

                        if (ClosestEnemy_R.GetComponent<Bullet>() != null)
                        {
                            // Friendly bullets are still struck (Deflect, combo) but lose no
                            // BulletHP.
                            if(ClosestEnemy_R.GetComponent<Bullet>().Friendly == false)
                            {
                                ClosestEnemy_R.GetComponent<Bullet>().BulletHP -= PM.AttackPower;
                            }

                            PM.Deflect = true;
                        }

                        // Clearing the enemy before setting Attack keeps this arrival block from
                        // firing again next frame. PS is checked only once at the top, so the
                        // bullet branch below still runs in this same frame if Bullet_R is set.
                        RefreshTarget();
                        PM.PS = PlayerState.Attack;
                        GM.Combo += 1;
                    }
                }

                if (Bullet_R != null)
                {
                    if (Distance_Bullet_R > PM.ApproachRange)
                    {
                        // Bullets are approached at a fixed 50 units per second instead of
                        // PlayerSpeed.
                        Player.transform.position = Vector3.MoveTowards(Player.transform.position, new Vector3(Bullet_R.transform.position.x - PM.ApproachRange, Player.transform.position.y, Player.transform.position.z), 50.0f * Time.deltaTime);
                    }
                }

                if (Bullet_R != null)
                {
                    if (Player.transform.position.x >= Bullet_R.transform.position.x - PM.ApproachRange)
                    {
                        MainCamera.GetComponent<CameraWork>().CameraShake = false;
                        MainCamera.GetComponent<CameraWork>().CameraShake = true;
                        StartCoroutine("HitStop");

                        if(Bullet_R.GetComponent<Bullet>().Friendly == false)
                        {
                            Bullet_R.GetComponent<Bullet>().BulletHP -= PM.AttackPower;
                        }

                        // RefreshTarget leaves Bullet_R set; the switch to Attack is what ends the
                        // dash.
                        RefreshTarget();
                        PM.PS = PlayerState.Attack;
                        GM.Combo += 1;
                        PM.Deflect = true;
                    }
                }
            }

            // Mirror of the Right branch: the goal lies ApproachRange to the right of the target,
            // and arrival means x is at or below goal + 0.1 (or at the goal for bullets).
            if (PM.PD == PlayerDirection.Left)
            {
                if (ClosestEnemy_L != null)
                {
                    if (Distance_Enemy_L > PM.ApproachRange)
                    {
                        Player.transform.position = Vector3.MoveTowards(Player.transform.position, new Vector3(ClosestEnemy_L.transform.position.x + PM.ApproachRange, Player.transform.position.y, Player.transform.position.z), PM.PlayerSpeed * Time.deltaTime);
                    }
                }

                if (ClosestEnemy_L != null)
                {
                    if (Player.transform.position.x <= ClosestEnemy_L.transform.position.x + PM.ApproachRange + 0.1f)
                    {
                        Hit.transform.position = new Vector3(ClosestEnemy_L.transform.position.x, 0, 0);
                        HitEff.Play();
                        MainCamera.GetComponent<CameraWork>().CameraShake = false;
                        MainCamera.GetComponent<CameraWork>().CameraShake = true;
                        StartCoroutine("HitStop");

                        if (ClosestEnemy_L.GetComponent<Monster>() != null)
                        {
                            ClosestEnemy_L.GetComponent<Monster>().MS = MonsterState.Attacked;
                            ClosestEnemy_L.GetComponent<Monster>().HP -= PM.AttackPower;
                            PM.Deflect = false;
                        }

                        if (ClosestEnemy_L.GetComponent<Boss_Shield>() != null)
                        {
                            ClosestEnemy_L.GetComponent<Boss_Shield>().HP -= PM.AttackPower;
                        }

                        if (ClosestEnemy_L.GetComponent<Bullet>() != null)
                        {
                            if (ClosestEnemy_L.GetComponent<Bullet>().Friendly == false)
                            {
                                ClosestEnemy_L.GetComponent<Bullet>().BulletHP -= PM.AttackPower;
                            }

                            PM.Deflect = true;
                        }

                        RefreshTarget();
                        PM.PS = PlayerState.Attack;
                        GM.Combo += 1;
                    }
                }

                if (Bullet_L != null)
                {
                    if (Distance_Bullet_L > PM.ApproachRange)
                    {
                        Player.transform.position = Vector3.MoveTowards(Player.transform.position, new Vector3(Bullet_L.transform.position.x + PM.ApproachRange, Player.transform.position.y, Player.transform.position.z), 50.0f * Time.deltaTime);
                    }
                }

                if (Bullet_L != null)
                {
                    if (Player.transform.position.x <= Bullet_L.transform.position.x + PM.ApproachRange)
                    {
                        MainCamera.GetComponent<CameraWork>().CameraShake = false;
                        MainCamera.GetComponent<CameraWork>().CameraShake = true;
                        StartCoroutine("HitStop");

                        if (Bullet_L.GetComponent<Bullet>().Friendly == false)
                        {
                            Bullet_L.GetComponent<Bullet>().BulletHP -= PM.AttackPower;
                        }

                        RefreshTarget();
                        PM.PS = PlayerState.Attack;
                        GM.Combo += 1;
                        PM.Deflect = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Slows time to a tenth for 0.02 seconds of scaled time, which WaitForSeconds counts, so the
    /// slowdown lasts about 0.2 real seconds.
    /// </summary>
    IEnumerator HitStop()
    {
        Time.timeScale = 0.1f;
        yield return new WaitForSeconds(0.02f);

        // Time goes back to 1 only while the game is in Play; in any other state the current
        // timeScale is left as it is.
        if(GM.GS == GameState.Play)
        {
            Time.timeScale = 1f;
        } 
    }

    /// <summary>
    /// Clears only the enemy references; bullets stay until Lose_ClosestEnemy drops them or they
    /// are destroyed. It is called after every hit and after each click or key press that starts a
    /// dash.
    /// </summary>
    public void RefreshTarget()
    {
        ClosestEnemy_R = null;
        ClosestEnemy_L = null;
    }

    /// <summary>
    /// Public version of the click logic for this instance's Direction. Unlike OnMouseDown and
    /// KeyboardControl, it does not call RefreshTarget, so the current targets stay in place for
    /// PlayerMove.
    /// </summary>
    public void AttackMove()
    {
        if (Direction == Direction.Right)
        {
            Vector3 PlayerScale = PlayerImg.transform.localScale;
            PlayerScale.x = -Mathf.Abs(PlayerScale.x);
            PlayerImg.transform.localScale = PlayerScale;
            PM.PD = PlayerDirection.Right;

            if (Player.GetComponent<PlayerManager>().EXP >= 0)
            {
                if (PM.PS != PlayerState.Miss)
                {
                    if (ClosestEnemy_R == null && Bullet_R == null)
                    {
                        Debug.Log("No Enemy!!");
                        PlayerImg.GetComponent<Animator>().SetTrigger("Miss");
                        PM.PS = PlayerState.Miss;
                    }
                }

                if (PM.PS != PlayerState.Attacked && PM.PS != PlayerState.Miss && PM.PS != PlayerState.Miss && (ClosestEnemy_R != null || Bullet_R != null))
                {
                    PM.PS = PlayerState.Move;

                    if (ClosestEnemy_R != null)
                    {
                        if (ClosestEnemy_R.GetComponent<Monster>() != null || ClosestEnemy_R.GetComponent<Boss_Shield>() != null)
                        {
                            RN.RandomNum();
                            string AttackNum = string.Format("Attack{0}", RN.c);
                            PlayerImg.GetComponent<Animator>().SetTrigger(AttackNum);
                        }

                        if (ClosestEnemy_R.GetComponent<Bullet>() != null)
                        {
                            PlayerImg.GetComponent<Animator>().SetTrigger("Deflect");
                        }
                    }
                }
            }
        }

        // Mirror of the Right branch for the left-hand targets.
        if (Direction == Direction.Left)
        {
            Vector3 PlayerScale = PlayerImg.transform.localScale;
            PlayerScale.x = Mathf.Abs(PlayerScale.x);
            PlayerImg.transform.localScale = PlayerScale;
            PM.PD = PlayerDirection.Left;

            if (Player.GetComponent<PlayerManager>().EXP >= 0)
            {
                if (PM.PS != PlayerState.Miss)
                {
                    if (ClosestEnemy_L == null && Bullet_L == null)
                    {
                        PlayerImg.GetComponent<Animator>().SetTrigger("Miss");
                        PM.PS = PlayerState.Miss;
                    }
                }

                if (PM.PS != PlayerState.Attacked && PM.PS != PlayerState.Miss && PM.PS != PlayerState.Miss && (ClosestEnemy_L != null || Bullet_L != null))
                {
                    PM.PS = PlayerState.Move;

                    if (ClosestEnemy_L != null)
                    {
                        if (ClosestEnemy_L.GetComponent<Monster>() != null || ClosestEnemy_L.GetComponent<Boss_Shield>() != null)
                        {
                            RN.RandomNum();
                            string AttackNum = string.Format("Attack{0}", RN.c);
                            PlayerImg.GetComponent<Animator>().SetTrigger(AttackNum);
                        }

                        if (ClosestEnemy_L.GetComponent<Bullet>() != null)
                        {
                            PlayerImg.GetComponent<Animator>().SetTrigger("Deflect");
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Attacks whichever sides hold an enemy, regardless of Direction and ignoring bullets. A right
    /// target must lie to the right of PP and a left target to its left. If both qualify, both
    /// blocks run and the left one runs last, so the player ends facing and dashing left. Targets
    /// are not cleared afterwards.
    /// </summary>
    public void FeverAttack()
    {
        if (ClosestEnemy_R != null)
        {
            // PP is the position cached at the start of the last living Update, not the live
            // transform.
            if(PP.x < ClosestEnemy_R.transform.position.x)
            {
                Debug.Log("RightFever");
                Vector3 PlayerScale = PlayerImg.transform.localScale;
                PlayerScale.x = -Mathf.Abs(PlayerScale.x);
                PlayerImg.transform.localScale = PlayerScale;
                PM.PD = PlayerDirection.Right;

                if (Player.GetComponent<PlayerManager>().EXP >= 0)
                {
                    if (PM.PS != PlayerState.Miss)
                    {
                        if (ClosestEnemy_R == null && Bullet_R == null)
                        {
                            Debug.Log("No Enemy!!");
                            PlayerImg.GetComponent<Animator>().SetTrigger("Miss");
                            PM.PS = PlayerState.Miss;
                        }
                    }

                    if (PM.PS != PlayerState.Attacked && PM.PS != PlayerState.Miss && PM.PS != PlayerState.Miss && (ClosestEnemy_R != null || Bullet_R != null))
                    {
                        PM.PS = PlayerState.Move;

                        if (ClosestEnemy_R != null)
                        {
                            if (ClosestEnemy_R.GetComponent<Monster>() != null || ClosestEnemy_R.GetComponent<Boss_Shield>() != null)
                            {
                                RN.RandomNum();
                                string AttackNum = string.Format("Attack{0}", RN.c);
                                PlayerImg.GetComponent<Animator>().SetTrigger(AttackNum);
                            }

                            if (ClosestEnemy_R.GetComponent<Bullet>() != null)
                            {
                                PlayerImg.GetComponent<Animator>().SetTrigger("Deflect");
                            }
                        }
                    }
                }
            }            
        }

        // Same steps as the right side, using the left target, a positive x scale and PD Left.
        if (ClosestEnemy_L != null)
        {
            if(PP.x > ClosestEnemy_L.transform.position.x)
            {
                Debug.Log("LeftFever");
                Vector3 PlayerScale = PlayerImg.transform.localScale;
                PlayerScale.x = Mathf.Abs(PlayerScale.x);
                PlayerImg.transform.localScale = PlayerScale;
                PM.PD = PlayerDirection.Left;

                if (Player.GetComponent<PlayerManager>().EXP >= 0)
                {
                    if (PM.PS != PlayerState.Miss)
                    {
                        if (ClosestEnemy_L == null && Bullet_L == null)
                        {
                            PlayerImg.GetComponent<Animator>().SetTrigger("Miss");
                            PM.PS = PlayerState.Miss;
                        }
                    }

                    if (PM.PS != PlayerState.Attacked && PM.PS != PlayerState.Miss && PM.PS != PlayerState.Miss && (ClosestEnemy_L != null || Bullet_L != null))
                    {
                        PM.PS = PlayerState.Move;

                        if (ClosestEnemy_L != null)
                        {
                            if (ClosestEnemy_L.GetComponent<Monster>() != null || ClosestEnemy_L.GetComponent<Boss_Shield>() != null)
                            {
                                RN.RandomNum();
                                string AttackNum = string.Format("Attack{0}", RN.c);
                                PlayerImg.GetComponent<Animator>().SetTrigger(AttackNum);
                            }

                            if (ClosestEnemy_L.GetComponent<Bullet>() != null)
                            {
                                PlayerImg.GetComponent<Animator>().SetTrigger("Deflect");
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Repeats the OnMouseDown steps when the arrow key matching Direction is pressed. GetKeyDown
    /// fires once per press, and the Right instance ignores the left arrow and the reverse.
    /// </summary>
    void KeyboardControl()
    {
        if (Direction == Direction.Right && Input.GetKeyDown(KeyCode.RightArrow))
        {
            Vector3 PlayerScale = PlayerImg.transform.localScale;
            PlayerScale.x = -Mathf.Abs(PlayerScale.x);
            PlayerImg.transform.localScale = PlayerScale;
            PM.PD = PlayerDirection.Right;

            if (Player.GetComponent<PlayerManager>().EXP >= 0)
            {
                if (PM.PS != PlayerState.Miss)
                {
                    if (ClosestEnemy_R == null && Bullet_R == null)
                    {
                        Debug.Log("No Enemy!!");
                        PlayerImg.GetComponent<Animator>().SetTrigger("Miss");
                        PM.PS = PlayerState.Miss;
                    }
                }

                if (PM.PS != PlayerState.Attacked && PM.PS != PlayerState.Miss && PM.PS != PlayerState.Miss && (ClosestEnemy_R != null || Bullet_R != null))
                {
                    PM.PS = PlayerState.Move;

                    if (ClosestEnemy_R != null)
                    {
                        if (ClosestEnemy_R.GetComponent<Monster>() != null || ClosestEnemy_R.GetComponent<Boss_Shield>() != null)
                        {
                            RN.RandomNum();
                            string AttackNum = string.Format("Attack{0}", RN.c);
                            PlayerImg.GetComponent<Animator>().SetTrigger(AttackNum);
                        }

                        if (ClosestEnemy_R.GetComponent<Bullet>() != null)
                        {
                            PlayerImg.GetComponent<Animator>().SetTrigger("Deflect");
                        }
                    }
                    RefreshTarget();
                }
            }
        }

        // Mirror of the right-arrow branch for the left-hand targets.
        if (Direction == Direction.Left && Input.GetKeyDown(KeyCode.LeftArrow))
        {
            Vector3 PlayerScale = PlayerImg.transform.localScale;
            PlayerScale.x = Mathf.Abs(PlayerScale.x);
            PlayerImg.transform.localScale = PlayerScale;
            PM.PD = PlayerDirection.Left;

            if (Player.GetComponent<PlayerManager>().EXP >= 0)
            {
                if (PM.PS != PlayerState.Miss)
                {
                    if (ClosestEnemy_L == null && Bullet_L == null)
                    {
                        PlayerImg.GetComponent<Animator>().SetTrigger("Miss");
                        PM.PS = PlayerState.Miss;
                    }
                }

                if (PM.PS != PlayerState.Attacked && PM.PS != PlayerState.Miss && PM.PS != PlayerState.Miss && (ClosestEnemy_L != null || Bullet_L != null))
                {
                    PM.PS = PlayerState.Move;

                    if (ClosestEnemy_L != null)
                    {
                        if (ClosestEnemy_L.GetComponent<Monster>() != null || ClosestEnemy_L.GetComponent<Boss_Shield>() != null)
                        {
                            RN.RandomNum();
                            string AttackNum = string.Format("Attack{0}", RN.c);
                            PlayerImg.GetComponent<Animator>().SetTrigger(AttackNum);
                        }

                        if (ClosestEnemy_L.GetComponent<Bullet>() != null)
                        {
                            PlayerImg.GetComponent<Animator>().SetTrigger("Deflect");
                        }
                    }
                    RefreshTarget();
                }
            }
        }
    }
}
