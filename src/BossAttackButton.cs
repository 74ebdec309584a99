/*
 * Handles one of the two duel buttons, left or right, paired through OtherButton. Each correct
 * press bumps the other button's PatternCounter too, so both buttons stay on the same step, and
 * each frame they read the step to answer from Boss.Pattern. A correct press plays a hit with a
 * brief slow-motion and moves the pattern strip; a wrong press costs the player 1 HP. When all
 * steps are answered, Update ends the duel on the boss.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class BossAttackButton : MonoBehaviour
{
    public Direction Direction;

    public GameManager GM;
    public CameraWork CW;
    public GameObject Player;
    public PlayerManager PM;

    public RandomNumber RN;

    public BossAttackButton OtherButton;

    public GameObject MainCamera;
    public GameObject PlayerImg;
    public GameObject Hit;
    public ParticleSystem HitEff;

    public Boss Boss;

    public Image TimerUI;

    public int CurrentPattern;
    public int PatternCounter;

    /// <summary>
    /// Finds the boss by its spawned object name, so this button must be enabled after the boss
    /// exists.
    /// </summary>
    void OnEnable()
    {
        Boss = GameObject.Find("Boss_MasterYi(Clone)").GetComponent<Boss>();
        TimerUI.gameObject.SetActive(true);
    }

    void OnDisable()
    {
        TimerUI.gameObject.SetActive(false);
    }

    void Update()
    {
        TimerUI.fillAmount = Boss.PatternTime / Boss.PatternTimeOrigin;

        // The counters are reset before the index below, so Pattern is never read at its length.
        if (PatternCounter == Boss.Pattern.Length)
        {
            GM.StartCoroutine("HitStop");

            Boss.BP.transform.position = new Vector3(0, 0, 0);
            PatternCounter = 0;
            OtherButton.PatternCounter = 0;
            Boss.Battle = false;
            Boss.MS = MonsterState.Move;
        }

        CurrentPattern = Boss.Pattern[this.PatternCounter];
    }



    /// <summary>
    /// Pattern value 1 is answered by the right button and 0 by the left; a correct press hides
    /// that step's icon and advances both counters together.
    /// </summary>
    void OnMouseDown()
    {
        if (Boss.Battle == true)
        {
            if (Direction == Direction.Right)
            {
                if (CurrentPattern == 1)
                {
                    OnRight();

                    Boss.BattlePattern[PatternCounter].SetActive(false);
                    PatternCounter += 1;
                    OtherButton.PatternCounter += 1;
                }
                else
                {
                    Debug.Log("Wrong!");
                    OnWrong();
                }
            }
            if (Direction == Direction.Left)
            {
                if (CurrentPattern == 0)
                {
                    OnRight();

                    Boss.BattlePattern[PatternCounter].SetActive(false);
                    PatternCounter += 1;
                    OtherButton.PatternCounter += 1;
                }
                else
                {
                    Debug.Log("Wrong!");
                    OnWrong();
                }
            }
        }
    }

    /// <summary>
    /// Same check as OnMouseDown, callable directly, for example from a UI event.
    /// </summary>
    public void BossAttack()
    {
        if (Boss.Battle == true)
        {
            if (Direction == Direction.Right)
            {
                if (CurrentPattern == 1)
                {
                    OnRight();

                    Boss.BattlePattern[PatternCounter].SetActive(false);
                    PatternCounter += 1;
                    OtherButton.PatternCounter += 1;
                }
                else
                {
                    Debug.Log("Wrong!");
                    OnWrong();
                }
            }
            if (Direction == Direction.Left)
            {
                if (CurrentPattern == 0)
                {
                    OnRight();

                    Boss.BattlePattern[PatternCounter].SetActive(false);
                    PatternCounter += 1;
                    OtherButton.PatternCounter += 1;
                }
                else
                {
                    Debug.Log("Wrong!");
                    OnWrong();
                }
            }
        }
    }

    private void OnRight()
    {
        RN.RandomNum();
        string temp;
        temp = string.Format("Attack{0}", RN.c);
        PlayerImg.GetComponent<Animator>().SetTrigger(temp);
        Boss.MonsterImg.GetComponent<Animator>().SetTrigger(temp);

        Hit.transform.position = new Vector3(Boss.transform.position.x, 0, 0);
        HitEff.Play();
        MainCamera.GetComponent<CameraWork>().CameraShake = false;
        MainCamera.GetComponent<CameraWork>().CameraShake = true;

        // Stopping first keeps a single slow-motion running when presses come quickly.
        StopCoroutine("BattleStop");
        StartCoroutine("BattleStop");

        PM.PS = PlayerState.Attack;
        // Moves the strip down one unit per answered step; on the first hit PatternCounter is
        // still 0, so y becomes -1.5.
        Boss.BP.transform.localPosition = new Vector3(0, -0.5f - ( this.PatternCounter + 1), 1);

        Boss.PatternTime = Boss.PatternTimeOrigin;
    }

    private void OnWrong()
    {
        Boss.MonsterImg.GetComponent<Animator>().SetTrigger("Attack1");
        Player.GetComponent<PlayerManager>().HP -= 1;
        Player.GetComponent<PlayerManager>().PS = PlayerState.Attacked;
        Boss.PatternTime = Boss.PatternTimeOrigin;
    }

    /// <summary>
    /// WaitForSeconds counts scaled time, so at timeScale 0.1 the 0.03 s wait lasts about 0.3 real
    /// seconds; normal speed returns only if the game is still in Play.
    /// </summary>
    IEnumerator BattleStop()
    {
        Time.timeScale = 0.1f;
        yield return new WaitForSeconds(0.03f);
        if (GM.GS == GameState.Play)
            Time.timeScale = 1;

    }
}
