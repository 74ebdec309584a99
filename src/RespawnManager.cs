/*
 * Spawns pooled minions in waves around the player, or a boss when GameManager flags one. Awake
 * picks a SpawnTable row, either the stage number or a fixed endless row. SpawnTypeMake turns that
 * row's per-monster weights into cumulative thresholds plus an attack bonus. Respawn2 restarts
 * itself to spawn MinionCount monsters one at a time. Update starts the next wave once the current
 * one is spent and few enemies remain, and in endless mode it also advances SpawnLevel. Setting
 * SpawnPause halts spawning for one second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class RespawnManager : MonoBehaviour
{
    public GameObject Player;
    public GameManager GM;
    /// <summary>
    /// Two spawn points: index 0 is left of the player and index 1 is right. Both are rebuilt at
    /// every spawn.
    /// </summary>
    public Vector3[] Point;
    /// <summary>
    /// Count picks per side; a second pick on one side forces that spawn to the other side and
    /// resets the counter.
    /// </summary>
    public int RightPointCounter, LeftPointCounter;
    public float[] SpawnTime;
    public int MinionCount, MinionCountOrigin;
    public int WaveCount;

    public string[] MonsterName;
    public int[] MonsterSP;
    /// <summary>
    /// Cumulative thresholds built by SpawnTypeMake and compared with the roll in Respawn2.
    /// </summary>
    public int[] MonsterTypeChance;
    public GameObject[] Boss;
    public int SpawnLevel;
    public float RightestEnemy, LeftestEnemy;
    public int added_atk;
    List<Dictionary<string, object>> spawn_table;
    private bool _SpawnPause;

	void Awake ()
	{
        // Sized from the inspector-set MonsterName, and this has to happen before SpawnTypeMake
        // indexes them further down in Awake.
        this.MonsterSP = new int[MonsterName.Length];
        this.MonsterTypeChance = new int[MonsterName.Length];

        // Stage mode uses the stage number as the table row. The endless types use rows 300, 302
        // and 304, and Update steps forward from there. Any other WaveState keeps the inspector
        // value.
        if (GM.WS == WaveState.OneStage)
            this.SpawnLevel = GM.Stage;

        if (GM.WS == WaveState.Endless)
        {
            switch(GM.EndlessType)
            {
                case 0://원디스턴스
                    this.SpawnLevel = 300;
                    break;
                case 1://웨이브
                    this.SpawnLevel = 302;
                    break;
                case 2://타임어택
                    this.SpawnLevel = 304;
                    break;
            }
            
        }


        SpawnTypeMake();
    }

    void Start ()
    {
        this.RightestEnemy = 5.0f;
        this.LeftestEnemy = -5.0f;
        this.Point = new Vector3[2];
        this.SpawnTime = new float[2];
        // Minions per wave; it also sets the spawn distance from the player, so 5 × 2 gives 10
        // units to each side.
        this.MinionCountOrigin = 5;
        this.MinionCount = this.MinionCountOrigin;
        spawn_table = CSVReader.Read("SpawnTable");
    }

    public bool SpawnPause
    {
        get
        {
            return _SpawnPause;
        }
        set
        {
            _SpawnPause = value;


            // Pausing stops any running spawn chain and restarts the one-second resume timer;
            // setting false does nothing beyond storing the value.
            if (value)
            {
                StopCoroutine("Respawn2");
                StopCoroutine("UnPauseSpawn");
                StartCoroutine("UnPauseSpawn");
            }
        }
    }

    /// <summary>
    /// Resumes only if the wave still has minions and no boss is active. Assigning false through
    /// the setter here does not restart anything by itself.
    /// </summary>
    IEnumerator UnPauseSpawn()
    {
        yield return new WaitForSeconds(1.0f);
        SpawnPause = false;
        if (this.MinionCount > 0 && this.GM.Boss == false)
        {
            StopCoroutine("Respawn2");
            StartCoroutine("Respawn2");
        }
    }

    IEnumerator Respawn2()
    {
        // With a boss active, only BossSpawn runs and the coroutine ends without yielding, so it
        // does not chain.
        if (this.GM.GS == GameState.Play && GM.Boss == true)
        {
            BossSpawn();
        }
        if(this.GM.GS == GameState.Play && this.GM.Boss == false)
        {
            // Points sit at player x ± MinionCountOrigin·2 at a fixed ground height; a player at x
            // = 3 with origin 5 gives −7 and 13.
            this.Point[0] = new Vector3(this.Player.transform.position.x - this.MinionCountOrigin * 2.0f, -0.39f, 0.0f);
            this.Point[1] = new Vector3(this.Player.transform.position.x + this.MinionCountOrigin * 2.0f, -0.39f, 0.0f);

            // Both delays get the same value, 1.5 divided by MonsterSpeed; a speed of 10 gives
            // 0.15 s between spawns.
            this.SpawnTime[0] = 1.5f / this.GM.MonsterSpeed;
            this.SpawnTime[1] = 1.5f / this.GM.MonsterSpeed;

            // Random.Range with ints excludes the maximum, so the roll is 1–99, the side is 0 or
            // 1, and the delay index is 0 or 1.
            int SpawnChance = Random.Range(1, 100);
            int SpawnPoint = Random.Range(0, 2);
            int SpawnTimeType = Random.Range(0, 2);

            // The counter for the rolled side is bumped before the override. For example, two
            // right rolls in a row push RightPointCounter to 2, so the second spawn goes left and
            // that counter resets.
            if (SpawnPoint == 1)
                this.RightPointCounter++;
            if (SpawnPoint == 0)
                this.LeftPointCounter++;

            if (this.RightPointCounter >= 2)
            {
                SpawnPoint = 0;
                this.RightPointCounter = 0;
            }
            if (this.LeftPointCounter >= 2)
            {
                SpawnPoint = 1;
                this.LeftPointCounter = 0;
            }

            // The first type whose threshold exceeds the roll wins. Weights 30, 0, 50 give
            // thresholds 30, 0, 80: rolls 1–29 pick type 0, rolls 30–79 pick type 2, and rolls
            // 80–99 spawn nothing.
            for (int i = 0; i < MonsterName.Length; i++)
			{
                if (SpawnChance < this.MonsterTypeChance[i])
                {
                    // The index of a name in MonsterName selects the pool in this order; names
                    // past index 9 are never spawned.
                    switch(i)
                    {
                        case 0:
                            Pool_Monster Warrior = ObjectPoolManager.GetInstance().WarriorPool.PopObject() as Pool_Monster;
                            Warrior.transform.position = this.Point[SpawnPoint];
                            // Adds the current row's power bonus to the popped monster's atk.
                            Warrior.GetComponent<Monster>().atk += this.added_atk;
                            break;
                        case 1:
                            Pool_Monster Shielder = ObjectPoolManager.GetInstance().ShielderPool.PopObject() as Pool_Monster;
                            Shielder.transform.position = this.Point[SpawnPoint];
                            Shielder.GetComponent<Monster>().atk += this.added_atk;
                            break;
                        case 2:
                            Pool_Monster Thief = ObjectPoolManager.GetInstance().ThiefPool.PopObject() as Pool_Monster;
                            Thief.transform.position = this.Point[SpawnPoint];
                            Thief.GetComponent<Monster>().atk += this.added_atk;
                            break;
                        case 3:
                            Pool_Monster Wizard = ObjectPoolManager.GetInstance().WizardPool.PopObject() as Pool_Monster;
                            Wizard.transform.position = this.Point[SpawnPoint];
                            Wizard.GetComponent<Monster>().atk += this.added_atk;
                            break;
                        case 4:
                            Pool_Monster Charger = ObjectPoolManager.GetInstance().ChargerPool.PopObject() as Pool_Monster;
                            Charger.transform.position = this.Point[SpawnPoint];
                            Charger.GetComponent<Monster>().atk += this.added_atk;
                            break;
                        case 5:
                            Pool_Monster Assassin = ObjectPoolManager.GetInstance().AssassinPool.PopObject() as Pool_Monster;
                            Assassin.transform.position = this.Point[SpawnPoint];
                            Assassin.GetComponent<Monster>().atk += this.added_atk;
                            break;
                        case 6:
                            Pool_Monster Named = ObjectPoolManager.GetInstance().NamedPool.PopObject() as Pool_Monster;
                            Named.transform.position = this.Point[SpawnPoint];
                            Named.GetComponent<Monster>().atk += this.added_atk;
                            break;
                        case 7:
                            Pool_Monster Tanker = ObjectPoolManager.GetInstance().TankerPool.PopObject() as Pool_Monster;
                            Tanker.transform.position = this.Point[SpawnPoint];
                            Tanker.GetComponent<Monster>().atk += this.added_atk;
                            break;
                        case 8:
                            Pool_Monster Stalker = ObjectPoolManager.GetInstance().StalkerPool.PopObject() as Pool_Monster;
                            Stalker.transform.position = this.Point[SpawnPoint];
                            Stalker.GetComponent<Monster>().atk += this.added_atk;
                            break;
                        case 9:
                            Pool_Monster Ghost = ObjectPoolManager.GetInstance().GhostPool.PopObject() as Pool_Monster;
                            Ghost.transform.position = this.Point[SpawnPoint];
                            Ghost.GetComponent<Monster>().atk += this.added_atk;
                            break;

                    }
                    // Leaves the type loop after a single spawn.
                    break;
                }
			}
            // Counts down even when the roll matched no type.
            this.MinionCount--;
   
            if (this.MinionCount > 0)
            {
                // The chain continues by starting a new coroutine after the delay rather than
                // looping.
                yield return new WaitForSeconds(this.SpawnTime[SpawnTimeType]);
                StartCoroutine("Respawn2");
            }
        }
    }

    void Update()
    {

        // Checked every frame: the next-wave logic runs only when the spawn chain is spent and at
        // most three enemies remain.
        if (this.MinionCount <= 0 && this.Player.GetComponent<PlayerManager>().AllEnemys.Length <= 3)
        {
            // A stage clears only on its last wave, and only once GameManager's monster count is
            // zero.
            if(this.GM.WS == WaveState.OneStage && this.WaveCount == 1 && this.GM.NumberOfMonster == 0)
            {
                if (this.GM.GS == GameState.Play)
                {
                    this.GM.GS = GameState.Clear;
                }

            }
            if (this.GM.WS == WaveState.Endless && this.WaveCount == 1) //다음단계로 넘어가는거
            {
                // Moves to the next table row. The thresholds are rebuilt from a fresh array
                // because SpawnTypeMake adds into the existing values.
                SpawnLevel++;
                this.MonsterTypeChance = new int[MonsterName.Length];
                SpawnTypeMake();

                List<Dictionary<string, object>> spawn_table = CSVReader.Read("SpawnTable");
                // Loads the new row's wave count and speed; endless types 1 and 2 then floor the
                // speed at 9 and 10.
                WaveCount = (int)spawn_table[SpawnLevel]["Wave"];
                GM.MonsterSpeed = (float)spawn_table[SpawnLevel]["Speed"];
                
                if(GM.EndlessType == 1 && GM.MonsterSpeed <= 9)
                    GM.MonsterSpeed = 9;

                if (GM.EndlessType == 2 && GM.MonsterSpeed <= 10)
                    GM.MonsterSpeed = 10;

            }
            
            // Starts another wave. In endless mode this can happen in the same frame that
            // WaveCount was reloaded from the table.
            if (this.WaveCount > 1)
            {
                this.WaveCount--;
                this.MinionCount = this.MinionCountOrigin;
                StartCoroutine("Respawn2");
            }
        }
              
    }

    public void OnRespawn()
    {
        StartCoroutine("Respawn2");
    }

    /// <summary>
    /// Reads the row at SpawnLevel: each MonsterName is a column holding that type's spawn weight,
    /// and "power" holds the attack bonus.
    /// </summary>
    public void SpawnTypeMake()
    {
        List<Dictionary<string, object>> spawn_table = CSVReader.Read("SpawnTable");

        for (int i = 0; i < MonsterName.Length; i++)
        {
            this.MonsterSP[i] = (int)spawn_table[SpawnLevel][this.MonsterName[i]];
        }
                
        //소환 확률 설정
        for (int i2 = 0; i2 < MonsterName.Length; i2++)
        {
            // A zero-weight type keeps threshold 0, so no roll can pick it. Any other type gets
            // the sum of all weights up to and including its own, so weights 20 and 30 give 20 and
            // 50.
            if (this.MonsterSP[i2] != 0)
            {
                for (int i1 = 0; i1 < i2 + 1; i1++)
                {
                    this.MonsterTypeChance[i2] += this.MonsterSP[i1];
                }
            }
        }
        added_atk = (int)spawn_table[SpawnLevel]["power"];
    
    }

    public void BossSpawn()
    {
        // The boss appears 12 units right of the player, and only in stage mode.
        if (GM.WS == WaveState.OneStage)
        {
            Instantiate(Boss[0], new Vector3(Player.transform.position.x + 12.0f, -1.0f, 0.0f), transform.rotation);
        }
    }

}
