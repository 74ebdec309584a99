/*
 * Runs a level from start to results. Awake loads saved progress, rank, sound and vibration
 * settings and the chosen skin and stance from PlayerPrefs. Each assignment to the GS property
 * runs that state's branch. Ready builds the stage from the SpawnTable CSV, music and UI, then
 * starts the OnReady countdown, which sets Play. Play starts spawning through RM, JM or RunM
 * depending on WS. Over and Clear hide the play UI and open the results, and Clear also saves
 * progress and rewards. WS must be set before GS changes, because both Ready and Play branch on
 * it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Saved to the per-stage key StageNRate when a stage is cleared, but only if it is higher than
    /// the value already saved; this class only reads it.
    /// </summary>
    public int StageRate = 3;
    /// <summary>
    /// StanceCheck reloads CurrentSkin from PlayerPrefs, while CurrentPotion is only read here by
    /// PotionCheck, so it must be set before GS becomes Ready.
    /// </summary>
    public int CurrentSkin, CurrentPotion;

    /// <summary>
    /// Bamboo goes up by one and is saved when a stage beyond the saved ClearStage is cleared.
    /// </summary>
    public int Bamboo, BambooOrigin, BambooPrice;
    public int Key, KeyOrigin, KeyPrice;
    public float Timer;
    //Manager
    public RunModeManager RunM;
    /// <summary>
    /// Awake, StanceCheck and the GS setter call into these references without null checks, so they
    /// must be set before this component wakes.
    /// </summary>
    public JungleManager JM;
    public StageEnter SE;
    public TutorialManager TM;
    public PotionManager PTM;
    public MainManager MM;
    public BackGroundManager BM;
    public RespawnManager RM;
    public PlayerManager PM;
    public EquipmentManager em;
    public ActiveSkill Skill;

    //######### Game State #########
    //#########State#################################################
    private WaveState _WS;
    /// <summary>
    /// Backing fields for the WS and GS properties; writing through the properties is what triggers
    /// the state side effects.
    /// </summary>
    private GameState _GS;
    public WaveState WaveState;
    public GameState GameState;
    //######################################################
    public bool FullCombo = true;
    public bool NoDamage = true;
    /// <summary>
    /// Set while the application is backgrounded and cleared on return; resuming does not unpause
    /// the game.
    /// </summary>
    private bool bPaused = false;

    private bool _Sound;
    private bool _Vibration;

    /// <summary>
    /// Set to true on the first Play transition, after which later Play transitions, such as from
    /// UnPause, skip starting spawns again; nothing here sets it back to false.
    /// </summary>
    public bool GameOn;

    public GameObject Player, Respawn, AttackButton, BossAttackButton;

    public GameObject Mark_GameOver;
    public Text ScoreTxt, ComboTxt;
    public GameObject Restart;


    /// <summary>
    /// True from the Pause branch of GS until UnPause runs.
    /// </summary>
    public bool PauseCheck;
    public GameObject PlayUI;
    public GameObject MainUI, ResultUI, Menu_Pause;
    public GameObject Mark_Ready;
    /// <summary>
    /// OnReady shows elements 0, 1 and 2 in turn, so this array needs at least three entries.
    /// </summary>
    public GameObject[] Mark_Start;
    public Text Txt_NumberOfMonster;
    public Text Txt_Exp;
    public GameObject AttackRangeBar;
    public GameObject ButtonActive;
    public Camera MainCamera;
    public GameObject BonFire;

    //Score
    private int _KillCount;
    private int _Score, _Combo;
    /// <summary>
    /// SC mirrors SpeedCount and Combo_ mirrors Combo; their setters keep them in step.
    /// </summary>
    public int SC;
    public int Combo_;

    //Speed
    public int MonsterHP;
    /// <summary>
    /// MonsterSpeed_ holds the clamped speed after each MonsterSpeed assignment; MonsterSPeedOrigin
    /// is the SpawnTable speed for the stage before Extreme scaling.
    /// </summary>
    public float MonsterSpeed__, MonsterSpeed_;
    private float _MonsterSpeed;
    public float MonsterSPeedOrigin;
    
    private int _SpeedCount;

    public Image StormGuage;

    public GameObject PlayerImg;
    public Animator PlayerAni;

    //Stage
    public bool Extreme, Blind;
    /// <summary>
    /// ClearStage is the highest stage cleared so far as stored in PlayerPrefs, and it is re-read
    /// on each clear before comparing.
    /// </summary>
    public int Stage, ClearStage;
    public int Wave;
    public int NumberOfMonster;
    public bool Boss;
    public bool Tutorial;
    public int EndlessType;
    public int JungleType;
    /// <summary>
    /// During Ready, the current Stage is matched against these arrays to set Tutorial and Boss.
    /// </summary>
    public int[] TutorialStage;
    public int[] BossStage;
    public GameObject BossHPBar;
    public Image TimerUI;
    public Text StageNumTxt;

    public GameObject[] Items;


    /// <summary>
    /// Rank indexes RankImgs and RankTxts, and RankKills[Rank] is the kill count needed to reach
    /// the next rank in Endless.
    /// </summary>
    public Sprite[] RankImgs;
    public Image[] RankIcons;
    public string[] RankTxts;
    public int[] RankKills;
    public int Rank;
    public int top_rank, RankReward;
    public Text RankTxt;


    //Reward
    public int Talent;
    /// <summary>
    /// Indexed by Stage when a stage is first cleared: 1 grants Box1, 2 grants Box2, and any other
    /// value grants nothing.
    /// </summary>
    public int[] StageReward;
    public int InstanteGold;
    public Text InstanteGoldTxt;
    public int InstanteRP;
    public Text InstanteRPTxt;
    public Sprite RPImg, GoldImg, BoxImg;
    public Material RPMat, GoldMat;
    //AudioSource
    public AudioSource MonsterAS, MonsterAS2, BackGroundAS;
    public AudioClip[] BackGroundAC;
    /// <summary>
    /// The Sound setter sets the volume on every entry here.
    /// </summary>
    public AudioSource[] AllAudios;
    public ParticleSystem Eff_Circle;
    public ParticleSystem Eff_Light;

    /// <summary>
    /// Rank from PlayerPrefs indexes RankImgs and RankTxts directly, so a saved rank outside those
    /// arrays throws here. Sound and Vibration are assigned through their setters, which write the
    /// value back and, for Sound, set the volumes.
    /// </summary>
    private void Awake()
    {
        PlayerAni = PlayerImg.gameObject.GetComponent<Animator>();
        ClearStage = PlayerPrefs.GetInt("ClearStage");

        RankReward = PlayerPrefs.GetInt("RankReward");
        Rank = PlayerPrefs.GetInt("Rank");
        RankIcons[0].sprite = RankImgs[Rank];
        RankIcons[1].sprite = RankImgs[Rank];
        RankTxt.text = RankTxts[Rank];
        //Sfx On/Off
        int soundOn = PlayerPrefs.GetInt("Sound");
        // A missing Sound key reads as 0, so a fresh install starts muted. Any value other than 0
        // or 1 leaves _Sound false without touching the volumes.
        if (soundOn == 1)
        {
            Sound = true;
        }
        if (soundOn == 0)
        {
            Sound = false;
        }
        int vibrationOn = PlayerPrefs.GetInt("Vibration");
        // Only a saved 1 is applied, so any other value leaves _Vibration at false without
        // rewriting the key.
        if (vibrationOn == 1)
        {
            Vibration = true;
        }
        // Runs here so the skin and stance show in the menu; GS Ready runs it again before play.
        StanceCheck();
    }

    /// <summary>
    /// Applies the saved stance bonus to PM, recolours the slash and skill effects for the saved
    /// skin, and swaps the player's animator controller loaded from Resources. Bonuses are added to
    /// PM's current values rather than assigned.
    /// </summary>
    public void StanceCheck()
    {
        int CurrentStance = PlayerPrefs.GetInt("CurrentStance");
        CurrentSkin = PlayerPrefs.GetInt("CurrentSkin");
        // Builds the Resources path for skins that honour the stance; for example, skin 2 with
        // stance 1 gives "Skin_2Stance_1".
        string path = string.Format("Skin_{0}Stance_{1}", CurrentSkin, CurrentStance);
        
        PlayerAni = PlayerImg.gameObject.GetComponent<Animator>();

        // Stances 1 and 2 add 0.2 to PM.AttackRange and stance 3 adds one HP; stance 0 and other
        // values add nothing.
        switch (CurrentStance)
        {
            case 1:
                PM.AttackRange += 0.2f;
                break;
            case 2:
                PM.AttackRange += 0.2f;
                break;
            case 3:
                PM._HP++;
                break;
        }
        // Resets the storm children and the slash/gunfire pair to their defaults first, so a skin
        // that swaps them (3, 5 or 6) leaves nothing active when a different skin is applied
        // later.
        Skill.Skill3_Storm.transform.Find("Eff_Strom").gameObject.SetActive(true);
        Skill.Skill3_Storm.transform.Find("Eff_Shuriken").gameObject.SetActive(false);
        Skill.Skill3_Storm.transform.Find("Eff_Wave").gameObject.SetActive(false);
        Skill.Skill3_Storm.transform.Find("Eff_CannonBall").gameObject.SetActive(false);
        PM.EffSlash.gameObject.SetActive(true);
        PM.EffGunfire.gameObject.SetActive(false);
        // Each case tints the effects with the skin's colour, using lower alpha on the wind and
        // drill sprites. Skins 3, 5, 6 and 8 load a fixed stance-0 controller whatever the saved
        // stance, and skin values outside 0–8 change nothing. The "as" cast yields null if the
        // resource is missing or is not a controller.
        switch (CurrentSkin)
        {
            case 0://String
                PM.Eff.startColor = new Color(1, 1, 1);
                PM.EffSlash.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1);
                Skill.Skill3_Storm.transform.Find("Eff_Strom").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1);
                Skill.Skill0_Wind.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, .7f);
                Skill.Eff_Skill4_Drill.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, .78f);
                Skill.Eff_Skill4_Wind[0].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1);
                Skill.Eff_Skill4_Wind[1].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1);
                Skill.Eff_Skill4_Wind[2].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1);
                Skill.Eff_Skill4_Line.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1);
                PlayerAni.runtimeAnimatorController = Resources.Load(path) as RuntimeAnimatorController;
                break;
            case 1://String Style2
                PM.Eff.startColor = new Color(1, 0.4f, 0);
                PM.EffSlash.GetComponent<SpriteRenderer>().color = new Color(1, 0.4f, 0);
                Skill.Skill3_Storm.transform.Find("Eff_Strom").GetComponent<SpriteRenderer>().color = new Color(1, 0.4f, 0);
                Skill.Skill0_Wind.GetComponent<SpriteRenderer>().color = new Color(1, 0.4f, 0, .7f);
                Skill.Eff_Skill4_Drill.GetComponent<SpriteRenderer>().color = new Color(1, 0.4f, 0, .78f);
                Skill.Eff_Skill4_Wind[0].GetComponent<SpriteRenderer>().color = new Color(1, 0.4f, 0);
                Skill.Eff_Skill4_Wind[1].GetComponent<SpriteRenderer>().color = new Color(1, 0.4f, 0);
                Skill.Eff_Skill4_Wind[2].GetComponent<SpriteRenderer>().color = new Color(1, 0.4f, 0);
                Skill.Eff_Skill4_Line.GetComponent<SpriteRenderer>().color = new Color(1, 0.4f, 0);
                PlayerAni.runtimeAnimatorController = Resources.Load(path) as RuntimeAnimatorController;
                break;
            case 2://String
                PM.Eff.startColor = new Color(0.7f, 0.9f, 0.07f);
                PM.EffSlash.GetComponent<SpriteRenderer>().color = new Color(0.7f, 0.9f, 0.07f);
                Skill.Skill3_Storm.transform.Find("Eff_Strom").GetComponent<SpriteRenderer>().color = new Color(0.7f, 0.9f, 0.07f);
                Skill.Skill0_Wind.GetComponent<SpriteRenderer>().color = new Color(0.7f, 0.9f, 0.07f, .7f);
                Skill.Eff_Skill4_Drill.GetComponent<SpriteRenderer>().color = new Color(0.7f, 0.9f, 0.07f, .78f);
                Skill.Eff_Skill4_Wind[0].GetComponent<SpriteRenderer>().color = new Color(0.7f, 0.9f, 0.07f);
                Skill.Eff_Skill4_Wind[1].GetComponent<SpriteRenderer>().color = new Color(0.7f, 0.9f, 0.07f);
                Skill.Eff_Skill4_Wind[2].GetComponent<SpriteRenderer>().color = new Color(0.7f, 0.9f, 0.07f);
                Skill.Eff_Skill4_Line.GetComponent<SpriteRenderer>().color = new Color(0.7f, 0.9f, 0.07f);
                PlayerAni.runtimeAnimatorController = Resources.Load(path) as RuntimeAnimatorController;
                break;
            // Hides Eff_Strom and shows Eff_Shuriken, which is why the storm sprite is not tinted
            // in this case.
            case 3://Ninja
                Color ninjaColor = new Color(0.6f, 0, 0);
                PM.Eff.startColor = new Color(0.6f, 0, 0);
                PM.EffSlash.GetComponent<SpriteRenderer>().color = new Color(0.6f, 0, 0);
                Skill.Skill3_Storm.transform.Find("Eff_Strom").gameObject.SetActive(false);
                Skill.Skill3_Storm.transform.Find("Eff_Shuriken").gameObject.SetActive(true);
                Skill.Skill0_Wind.GetComponent<SpriteRenderer>().color = new Color(0.6f, 0, 0, .7f);
                Skill.Eff_Skill4_Drill.GetComponent<SpriteRenderer>().color = new Color(0.6f, 0, 0, .7f);
                Skill.Eff_Skill4_Wind[0].GetComponent<SpriteRenderer>().color = ninjaColor;
                Skill.Eff_Skill4_Wind[1].GetComponent<SpriteRenderer>().color = ninjaColor;
                Skill.Eff_Skill4_Wind[2].GetComponent<SpriteRenderer>().color = ninjaColor;
                Skill.Eff_Skill4_Line.GetComponent<SpriteRenderer>().color = ninjaColor;
                PlayerAni.runtimeAnimatorController = Resources.Load("Skin_3Stance_0") as RuntimeAnimatorController;
                break;
            case 4://Ninja
                Color ninjaColor2 = new Color(0.6f, 0, 0);
                PM.Eff.startColor = new Color(0.6f, 0, 0);
                PM.EffSlash.GetComponent<SpriteRenderer>().color = new Color(0.6f, 0, 0);
                Skill.Skill3_Storm.transform.Find("Eff_Strom").GetComponent<SpriteRenderer>().color = new Color(0.6f, 0, 0);
                Skill.Skill0_Wind.GetComponent<SpriteRenderer>().color = new Color(0.6f, 0, 0, .7f);
                Skill.Eff_Skill4_Drill.GetComponent<SpriteRenderer>().color = new Color(0.6f, 0, 0, .7f);
                Skill.Eff_Skill4_Wind[0].GetComponent<SpriteRenderer>().color = ninjaColor2;
                Skill.Eff_Skill4_Wind[1].GetComponent<SpriteRenderer>().color = ninjaColor2;
                Skill.Eff_Skill4_Wind[2].GetComponent<SpriteRenderer>().color = ninjaColor2;
                Skill.Eff_Skill4_Line.GetComponent<SpriteRenderer>().color = ninjaColor2;
                PlayerAni.runtimeAnimatorController = Resources.Load(path) as RuntimeAnimatorController;
                break;
            // Replaces the storm effect with Eff_Wave.
            case 5://Boat
                PM.Eff.startColor = new Color(1, 1, 1);
                PM.EffSlash.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1);
                Skill.Skill3_Storm.transform.Find("Eff_Strom").gameObject.SetActive(false);
                Skill.Skill3_Storm.transform.Find("Eff_Wave").gameObject.SetActive(true);
                Skill.Skill0_Wind.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, .7f);
                Skill.Eff_Skill4_Drill.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, .78f);
                Skill.Eff_Skill4_Wind[0].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1);
                Skill.Eff_Skill4_Wind[1].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1);
                Skill.Eff_Skill4_Wind[2].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1);
                Skill.Eff_Skill4_Line.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1);
                PlayerAni.runtimeAnimatorController = Resources.Load("Skin_5Stance_0") as RuntimeAnimatorController;
                break;
            // Zero alpha hides Eff and the wind sprite. Gunfire and the cannonball effect are
            // turned on instead, and PM.ApproachRange grows by one.
            case 6://Boat2
                PM.Eff.startColor = new Color(1, 1, 1, 0);
                PM.EffSlash.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1);
                PM.EffGunfire.gameObject.SetActive(true);
                Skill.Skill3_Storm.transform.Find("Eff_Strom").gameObject.SetActive(false);
                Skill.Skill3_Storm.transform.Find("Eff_CannonBall").gameObject.SetActive(true);
                Skill.Skill0_Wind.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
                Skill.Eff_Skill4_Drill.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, .78f);
                Skill.Eff_Skill4_Wind[0].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1);
                Skill.Eff_Skill4_Wind[1].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1);
                Skill.Eff_Skill4_Wind[2].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1);
                Skill.Eff_Skill4_Line.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1);
                PlayerAni.runtimeAnimatorController = Resources.Load("Skin_6Stance_0") as RuntimeAnimatorController;
                PM.ApproachRange += 1;
                break;
            case 7://Folk
                Color folkcolor = new Color(1, 0.7f, 0);
                PM.Eff.startColor = folkcolor;
                PM.EffSlash.GetComponent<SpriteRenderer>().color = folkcolor;
                Skill.Skill3_Storm.transform.Find("Eff_Strom").GetComponent<SpriteRenderer>().color = folkcolor;
                Skill.Skill0_Wind.GetComponent<SpriteRenderer>().color = new Color(1, 0.7f, 0, .78f);
                Skill.Eff_Skill4_Drill.GetComponent<SpriteRenderer>().color = new Color(1, 0.7f, 0, .78f);
                Skill.Eff_Skill4_Wind[0].GetComponent<SpriteRenderer>().color = folkcolor;
                Skill.Eff_Skill4_Wind[1].GetComponent<SpriteRenderer>().color = folkcolor;
                Skill.Eff_Skill4_Wind[2].GetComponent<SpriteRenderer>().color = folkcolor;
                Skill.Eff_Skill4_Line.GetComponent<SpriteRenderer>().color = folkcolor;
                PlayerAni.runtimeAnimatorController = Resources.Load(path) as RuntimeAnimatorController;
                break;
            case 8://Akri
                PM.Eff.startColor = new Color(1, 1, 1);
                PM.EffSlash.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1);
                Skill.Skill3_Storm.transform.Find("Eff_Strom").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1);
                Skill.Skill0_Wind.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, .7f);
                Skill.Eff_Skill4_Drill.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, .78f);
                Skill.Eff_Skill4_Wind[0].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1);
                Skill.Eff_Skill4_Wind[1].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1);
                Skill.Eff_Skill4_Wind[2].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1);
                Skill.Eff_Skill4_Line.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1);
                PlayerAni.runtimeAnimatorController = Resources.Load("Skin_8Stance_0") as RuntimeAnimatorController;
                break;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Normal mode counts down the remaining NumberOfMonster, while Endless and Jungle show
        // kills instead; RunMode leaves the text as it was.
        if (WS == WaveState.Normal)
        {
            Txt_NumberOfMonster.text = string.Format("{0}", NumberOfMonster);
        }
        if (WS == WaveState.Endless || WS == WaveState.Jungle)
        {
            Txt_NumberOfMonster.text = string.Format("{0}", KillCount);
        }
        InstanteGoldTxt.text = string.Format("{0}", InstanteGold);
    }

    //SFX
    public bool Sound
    {
        get { return _Sound; }
        // Saves 0 or 1 and sets every AudioSource in AllAudios to volume 0 or 0.5.
        set
        {
            _Sound = value;
            if (value == false)
            {
                PlayerPrefs.SetInt("Sound", 0);
                for (int i = 0; i < AllAudios.Length; i++)
                {
                    AllAudios[i].volume = 0;
                }
            }
            if (value == true)
            {
                PlayerPrefs.SetInt("Sound", 1);
                for (int i = 0; i < AllAudios.Length; i++)
                {
                    AllAudios[i].volume = 0.5f;
                }
            }
        }
    }
    //Vibration
    public bool Vibration
    {
        get { return _Vibration; }
        // Only stores and saves the flag; nothing in this class reads it for effects.
        set
        {
            _Vibration = value;
            if (value == false)
            {
                PlayerPrefs.SetInt("Vibration", 0);   
            }
            if (value == true)
            {
                PlayerPrefs.SetInt("Vibration", 1);
            }
        }
    }
    //Wave//Stage//Kill Number
    public WaveState WS
    {
        get { return _WS; }
        // Assigning only stores the mode; GS reads it during Ready and Play.
        set
        {
            _WS = value;
            if (value == WaveState.Normal)
            {
            }
        }
    }
    //Game State
    public GameState GS
    {
        get { return _GS; }
        // Each assignment runs the branch for the new value, even when it equals the current
        // state.
        set
        {
            _GS = value;
            if (value == GameState.Start)
            {
                MainUI.SetActive(true);
                Restart.SetActive(false);
            }
            // The first Play starts spawning. Endless and Normal use RM.OnRespawn, while Jungle
            // and RunMode set the speed to 9.5, which is within the 5–99 clamp, and start a
            // coroutine named "Spawn" on JM or RunM.
            if (value == GameState.Play)
            {
                if (GameOn == false)
                {
                    if (WS == WaveState.Endless || WS == WaveState.Normal)
                    {
                        RM.OnRespawn();
                    }
                    if (WS == WaveState.Jungle)
                    {
                        MonsterSpeed = 9.5f;
                        JM.StartCoroutine("Spawn");
                    }
                    if (WS == WaveState.RunMode)
                    {
                        MonsterSpeed = 9.5f;
                        RunM.StartCoroutine("Spawn");
                    }
                }
                GameOn = true;
                AttackButton.SetActive(true);
                Restart.SetActive(false);
                // Assigns GS again from inside its own setter. The Pause branch freezes time and
                // opens the pause menu, which is then hidden so the tutorial shows instead.
                // Clearing Tutorial means this runs once per Ready.
                if (Tutorial == true && MM.RebirthCount == 0)
                {
                    GS = GameState.Pause;
                    Menu_Pause.SetActive(false);
                    TM.TutorialRun();
                    Tutorial = false;
                }
            }
            // Stops the music and sends the Wait trigger to every enemy that has a Monster
            // component, skipping the rest. OnOver opens the results after 1.2 seconds.
            if (value == GameState.Over)
            {
                PlayUI.SetActive(false);
                AttackButton.SetActive(false);
                Respawn.SetActive(false);
                StartCoroutine("OnOver");
                BackGroundAS.Stop();
                for (int i = 0; i < PM.AllEnemys.Length; i++)
                {
                    if (PM.AllEnemys[i].GetComponent<Monster>() != null)
                    {
                        PM.AllEnemys[i].GetComponent<Monster>().MonsterImg.GetComponent<Animator>().SetTrigger("Wait");
                    }
                }
            }
            // With timeScale at 0, coroutines waiting on WaitForSeconds (OnReady, OnOver, OnClear,
            // HitStop) stall until time resumes.
            if (value == GameState.Pause)
            {
                Menu_Pause.SetActive(true);
                PauseCheck = true;
                Time.timeScale = 0;
            }
            // Only a first clear beyond the best saved stage saves progress and grants Bamboo. For
            // example, with ClearStage 12, clearing 13 saves 13 and adds one Bamboo, while
            // replaying 13 later adds none.
            if (value == GameState.Clear)
            {
                BackGroundAS.Stop();
                AttackButton.SetActive(false);
                PlayUI.SetActive(false);
                StartCoroutine("OnClear");
                ClearStage = PlayerPrefs.GetInt("ClearStage");
                if (Stage > ClearStage)
                {
                    PlayerPrefs.SetInt("ClearStage", Stage);
                    Bamboo++;
                    PlayerPrefs.SetInt("Bamboo", Bamboo);
                }
                string stageRateKey = string.Format("Stage{0}Rate", Stage);
                int SavedStageRate = PlayerPrefs.GetInt(stageRateKey);
                if (StageRate > SavedStageRate)
                {
                    PlayerPrefs.SetInt(stageRateKey, StageRate);
                }
                StageClearReward();
            }
            // Ready prepares the whole stage, and GS only becomes Play once OnReady finishes its
            // countdown.
            if (value == GameState.Ready)
            {
                for (int i = 0; i < TutorialStage.Length; i++)
                {
                    if (Stage == TutorialStage[i])
                    {
                        Tutorial = true;
                    }
                }
                PM.PlayerSetting();
                // The integer Random.Range excludes its upper bound, so this picks clip 0 or 1.
                // Stages 121–151 then override it with clip 4, and Endless later overrides it with
                // clip 3.
                int BackGroundRand = UnityEngine.Random.Range(0, 2);
                BackGroundAS.clip = BackGroundAC[BackGroundRand];
                if (Stage <= 151 && Stage > 120)
                {
                    BackGroundAS.clip = BackGroundAC[4];
                }
                BackGroundAS.Play();
                StartCoroutine("OnReady");
                Mark_Ready.SetActive(true);
                PM.PlayerImg.GetComponent<Animator>().SetTrigger("Stand");

                // Rows are indexed directly by Stage, so the table needs a row at that index. The
                // Wave and Speed values are unboxed, so they must be stored as int and float
                // exactly, or the cast throws.
                List<Dictionary<string, object>> Spawns = CSVReader.Read("SpawnTable");

                RM.WaveCount = (int)Spawns[Stage]["Wave"];
                // Five monsters per wave; for example, 4 waves gives 20 monsters to defeat.
                NumberOfMonster = RM.WaveCount * 5;
                MonsterSPeedOrigin = (float)Spawns[Stage]["Speed"];
                // Normal mode picks the background from the stage's 30-stage band, and stages
                // outside 1–150 get none.
                if (WS == WaveState.Normal)
                {
                    if (1 <= Stage && Stage <= 30)
                    {
                        BM.BgMake();
                    }
                    if (31 <= Stage && Stage <= 60)
                    {
                        BM.WorldBgMake();
                    }
                    if (61 <= Stage && Stage <= 90)
                    {
                        BM.World3BgMake();
                    }
                    if (91 <= Stage && Stage <= 120)
                    {
                        BM.World4BgMake();
                    }
                    if (121 <= Stage && Stage <= 150)
                    {
                        BM.World5BgMake();
                    }
                    RankIcons[1].gameObject.SetActive(false);
                    StageNumTxt.text = string.Format("STAGE {0}", Stage);
                    // Only sets Boss to true; nothing in this class sets it back to false.
                    for (int i = 0; i < BossStage.Length; i++)
                    {
                        if (Stage == BossStage[i])
                        {
                            Boss = true;
                        }
                    }
                }
                // Raises a slow table speed to a floor for each Endless type. For example, a table
                // speed of 7.5 becomes 9 for type 1 or 10 for type 2, and other types keep 7.5.
                if (WS == WaveState.Endless)
                {
                    EndlessType = PlayerPrefs.GetInt("EndlessType");
                    BM.EndlessBgMake();
                    MonsterSPeedOrigin = (float)Spawns[Stage]["Speed"];
                    if (EndlessType == 1)
                    {
                        if (MonsterSPeedOrigin <= 9)
                        {
                            MonsterSPeedOrigin = 9;
                        }
                    }
                    if (EndlessType == 2)
                    {
                        if (MonsterSPeedOrigin <= 10)
                        {
                            MonsterSPeedOrigin = 10;
                        }
                    }
                    BackGroundAS.clip = BackGroundAC[3];
                    BackGroundAS.Play();
                    StageNumTxt.gameObject.SetActive(false);
                }
                // Writes the backing field directly, so the 5–99 clamp and the MonsterSpeed_
                // mirror in the MonsterSpeed setter do not apply.
                _MonsterSpeed = MonsterSPeedOrigin;
                if (Boss)
                {
                    Txt_NumberOfMonster.gameObject.SetActive(false);
                    BossHPBar.SetActive(true);
                }
                Respawn.SetActive(true);
                AttackButton.SetActive(true);
                AttackRangeBar.SetActive(true);
                ButtonActive.SetActive(true);
                BonFire.SetActive(false);
                //UI
                MainUI.SetActive(false);
                PlayUI.SetActive(true);
                // These run last. StanceCheck and PotionCheck add to PM after PM.PlayerSetting,
                // and HardModeCheck must follow the speed assignment above because it overwrites
                // _MonsterSpeed.
                StanceCheck();
                PotionCheck();
                HardModeCheck();
            }
        }
    }
    //Score
    public int KillCount
    {
        get { return _KillCount; }
        // Clamps to 0–99999. In Endless, each assignment checks the threshold for the current rank
        // once, so a jump past several thresholds raises only one rank per assignment; the new
        // rank is saved and the icons are updated. Any Endless assignment of 999 or more sets GS
        // to Clear.
        set
        {
            _KillCount = Mathf.Clamp(value, 0, 99999);
            if (WS == WaveState.Endless && Rank < RankImgs.Length-1 && KillCount >= RankKills[Rank])
            {
                PlayerPrefs.SetInt("Rank", Rank += 1);
                Rank = PlayerPrefs.GetInt("Rank");
                RankIcons[0].sprite = RankImgs[Rank];
                RankIcons[1].sprite = RankImgs[Rank];
            }
            if (WS == WaveState.Endless && value >= 999)
            {
                GS = GameState.Clear;
            }
        }
    }
    public int Score
    {
        get { return _Score; }
        // Updates the score text on every assignment.
        set
        {
            _Score = value;
            ScoreTxt.text = string.Format("Score {0}", Score);
        }
    }
    /// <summary>
    /// Setting 0 resets every item's combo; any other value adds exactly one to each item's combo,
    /// whatever the size of the change. Every element of Items must carry an Item component.
    /// </summary>
    public virtual int Combo
    {
        get { return _Combo; }
        set
        {
            _Combo = value;
            ComboTxt.text = string.Format("{0} COMBO", Combo);
            ComboTxt.GetComponent<Shake>().shake = .25f;
            Combo_ = Combo;

            foreach (GameObject Slot in Items)
            {
                Item SlotItem = Slot.GetComponent<Item>();
                SlotItem.Combo = (value == 0) ? 0 : SlotItem.Combo + 1;
            }
        }
    }
    //Monster Speed
    public float MonsterSpeed
    {
        get { return _MonsterSpeed; }
        // Clamps to 5–99, so 3 becomes 5 and 120 becomes 99, and mirrors the result into
        // MonsterSpeed_.
        set
        {
            _MonsterSpeed = value;
            _MonsterSpeed = Mathf.Clamp(value, 5, 99);
            MonsterSpeed_ = MonsterSpeed;
        }
    }
    //Speed Count
    public int SpeedCount
    {
        get { return _SpeedCount; }
        // Stores the value and copies it into SC.
        set
        {
            _SpeedCount = value;
            SC = value;
            if (Extreme == true)
            {
            }
        }
    }
    //Ingame Flow Control
    public void OnPause()
    {
        // Acts only during Play; the Pause branch of GS already opens the menu and sets timeScale
        // to 0.
        if (GS == GameState.Play)
        {
            GS = GameState.Pause;
            Menu_Pause.SetActive(true);
        }
    }
    /// <summary>
    /// GS is set to Play before time resumes. Because GameOn is already true, this does not start
    /// spawns a second time.
    /// </summary>
    public void UnPause()
    {
        Menu_Pause.SetActive(false);
        GS = GameState.Play;
        Time.timeScale = 1f;
        if (Boss == false)
        {
            if (RM.MinionCount > 0)
            {

            }
        }
        PauseCheck = false;
    }
    //Android and Window Quit//Application State Check
    void OnApplicationPause(bool pause)
    {
        // Backgrounding the app pauses the game only if it is in Play, and coming back leaves it
        // paused until UnPause is called.
        if (pause)
        {
            bPaused = true;
            OnPause();
        }
        else
        {
            if (bPaused)
            {
                bPaused = false;
            }
        }
    }
    /// <summary>
    /// Hides the attack button after one second of scaled time.
    /// </summary>
    IEnumerator ButtonSetFalse()
    {
        yield return new WaitForSeconds(1.0f);
        AttackButton.SetActive(false);
    }
    /// <summary>
    /// Shows Ready for one second and then each of the three start marks for 0.3 seconds, 1.9
    /// scaled seconds in all, before setting GS to Play.
    /// </summary>
    IEnumerator OnReady()
    {
        yield return new WaitForSeconds(1.0f);
        Mark_Ready.SetActive(false);
        Mark_Start[0].SetActive(true);
        yield return new WaitForSeconds(.3f);
        Mark_Start[0].SetActive(false);
        Mark_Start[1].SetActive(true);
        yield return new WaitForSeconds(.3f);
        Mark_Start[1].SetActive(false);
        Mark_Start[2].SetActive(true);
        yield return new WaitForSeconds(.3f);
        Mark_Start[2].SetActive(false);
        GS = GameState.Play;
    }
    /// <summary>
    /// Waits 1.2 scaled seconds before opening the results panel.
    /// </summary>
    IEnumerator OnOver()
    {
        yield return new WaitForSeconds(1.2f);
        ResultUI.SetActive(true);
    }
    /// <summary>
    /// Waits 0.35 scaled seconds before opening the results panel.
    /// </summary>
    IEnumerator OnClear()
    {
        yield return new WaitForSeconds(.35f);
        ResultUI.SetActive(true);
    }
    /// <summary>
    /// Slows time to 0.1 for 0.02 scaled seconds, about 0.2 real seconds. Normal speed is restored
    /// only if the game is still in Play, so a pause or game over in the meantime keeps its own
    /// timeScale.
    /// </summary>
    IEnumerator HitStop()
    {
        Time.timeScale = .1f;
        yield return new WaitForSeconds(0.02f);
        if (GS == GameState.Play)
        {
            Time.timeScale = 1;
        }
    }
    /// <summary>
    /// Applies the bonus for the selected potion and lowers its saved count by one each time a
    /// stage becomes Ready. Potion 0 and values above 5 do nothing.
    /// </summary>
    void PotionCheck()
    {
        switch(CurrentPotion)
        {
            case 1:
                PM.AttackRange += .5f;
                int potionATR = PlayerPrefs.GetInt("PotionATR");
                potionATR--;
                PlayerPrefs.SetInt("PotionATR", potionATR);
                break;
            case 2:
                PM._HP++;
                int potionHP = PlayerPrefs.GetInt("PotionHP");
                potionHP--;
                PlayerPrefs.SetInt("PotionHP", potionHP);
                break;
            case 3:
                PM.GoldChance += 10;
                int potionGold = PlayerPrefs.GetInt("PotionGold");
                potionGold--;
                PlayerPrefs.SetInt("PotionGold", potionGold);
                break;
            case 4:
                PM.ExtraSp += 10;
                int potionMana = PlayerPrefs.GetInt("PotionMana");
                potionMana--;
                PlayerPrefs.SetInt("PotionMana", potionMana);
                break;
            case 5:
                PM.ExtraExp += 20;
                int potionExp = PlayerPrefs.GetInt("PotionExp");
                potionExp--;
                PlayerPrefs.SetInt("PotionExp", potionExp);
                break;
        }
    }
    /// <summary>
    /// Extreme speeds monsters up by half, for example 8 to 12, and writes the backing field, so
    /// the 5–99 clamp does not apply. Blind hides the attack range bar.
    /// </summary>
    void HardModeCheck()
    {
        if (Extreme == true)
        {
            _MonsterSpeed = MonsterSPeedOrigin * 1.5f;
        }
        if (Blind == true)
        {
            AttackRangeBar.SetActive(false);
        }
    }
    /// <summary>
    /// Uses the per-stage flag StageRewardCheck_N so the box reward is given only on the first
    /// clear. The flag is set even when StageReward[Stage] grants nothing, so later clears never
    /// give a reward.
    /// </summary>
    void StageClearReward()
    {
        string rewardCheck = string.Format("StageRewardCheck_{0}", Stage);
        int rewardCheckCount = PlayerPrefs.GetInt(rewardCheck);
        if (rewardCheckCount == 0)
        {
            switch (StageReward[Stage])
            {
                case 1:
                    RewardBox1();
                    break;
                case 2:
                    RewardBox2();
                    break;
                case 3:
                    break;
            }
            PlayerPrefs.SetInt(rewardCheck, 1);            
        } 
    }
    /// <summary>
    /// Adds one to the saved Box1 count.
    /// </summary>
    void RewardBox1()
    {
        int box1Count = PlayerPrefs.GetInt("Box1");
        box1Count += 1;
        PlayerPrefs.SetInt("Box1", box1Count);
    }
    /// <summary>
    /// Adds one to the saved Box2 count.
    /// </summary>
    void RewardBox2()
    {
        int box2Count = PlayerPrefs.GetInt("Box2");
        box2Count += 1;
        PlayerPrefs.SetInt("Box2", box2Count);
    }
    /// <summary>
    /// Marks Have_Item1 as owned by saving 1.
    /// </summary>
    void RewardItem()
    {
        PlayerPrefs.SetInt("Have_Item1", 1);
    }
}
