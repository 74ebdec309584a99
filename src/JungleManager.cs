/*
 * Spawns a wave of pooled warriors one at a time on either side of the player, and a single boss
 * once the count runs out during play. Each Spawn step picks a side and a gap, places one monster,
 * waits 0.2 seconds and starts itself again while the game is in Play. SpawnPause stops that chain
 * and restarts it one second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class JungleManager : MonoBehaviour {

    int SpawnCount;

    int JungleType;
    Vector3[] SpawnLocation;

    /// <summary>
    /// Each counter rises when RanPos picks its side, and the check below flips the second such
    /// pick to the other side.
    /// </summary>
    int RightPointCounter;
    int LeftPointCounter;

    float MinionGap;

    // Mode Manager
    public GameManager GM;
    // Target
    public PlayerManager PM;
    // Target Object
    public GameObject Player;
    // Target Object
    public GameObject[] Monster;
    public GameObject BossMonster;

    public GameObject RightEnemy;
    public GameObject LeftEnemy;

    bool _SpawnPause;

    /// <summary>
    /// Setting true while monsters remain to spawn stops the Spawn chain and starts UnPauseSpawn,
    /// which sets this back to false and restarts Spawn after one second.
    /// </summary>
    public bool SpawnPause
    {
        get { return _SpawnPause; }
        set
        {
            _SpawnPause = value;
            if(value && this.SpawnCount > 0)
            {
                this.StopCoroutine("Spawn");
                this.StopCoroutine("UnPauseSpawn");
                this.StartCoroutine("UnPauseSpawn");
            }
            if(!value)
            switch(JungleType)
                {
                    default:
                        break;
                }
        }
    }
    // Use this for initialization
    void Start () {
        SpawnLocation = new Vector3[2];
        this.SpawnCount = 50;
    }
    // Update is called once per frame
    void Update () {
        // A destroyed enemy compares equal to null in Unity, so that side falls back to the
        // player, and Spawn treats that as having no enemy there.
        if(RightEnemy == null)
        {
            this.RightEnemy = this.Player;
        }
        if (LeftEnemy == null)
        {
            this.LeftEnemy = this.Player;
        }
    }

    IEnumerator UnPauseSpawn()
    {
        yield return new WaitForSeconds(1);
        SpawnPause = false;
        StartCoroutine("Spawn");
    }
    IEnumerator Spawn()
    {
        int RanPlus = Random.Range(0, 2);
        switch(RanPlus)
        {
            case 0:
                this.MinionGap = 2f;
                break;
            case 1:
                this.MinionGap = 4f;
                break;
        }
        int RanPos = Random.Range(0, 2);

        if (RanPos == 1) { RightPointCounter++; }
        if (RanPos == 0) { LeftPointCounter++; }

        // Example: picks 1, 0, 1 bring RightPointCounter to 2 on the third step, so RanPos becomes
        // 0 and the counter resets.
        if (RightPointCounter >= 2) { RanPos = 0; RightPointCounter = 0; }
        if (LeftPointCounter >= 2) { RanPos = 1; LeftPointCounter = 0; }
        
        switch (RanPos)
        {
            case 0:
                if (this.RightEnemy != null)
                {
                    if (this.RightEnemy != Player)
                    {
                        // If the tracked right enemy is within 10 units of the player, the monster
                        // appears 11 units right of the player; otherwise it appears MinionGap
                        // beyond that enemy. With the player at 0, the enemy at 12 and a gap of 4,
                        // it spawns at 16.
                        if ((this.RightEnemy.transform.position.x - this.Player.transform.position.x) < 10f)
                        {
                            this.SpawnLocation[0] = new Vector3(this.Player.transform.position.x + 11f, -0.39f, this.Player.transform.position.z);
                        }
                        else
                        {
                            this.SpawnLocation[0] = new Vector3(this.RightEnemy.transform.position.x + this.MinionGap, -0.39f, this.Player.transform.position.z);
                        }
                    }
                    else if (this.RightEnemy == Player)
                    {
                        this.SpawnLocation[0] = new Vector3(this.Player.transform.position.x + 11f, -0.39f, this.Player.transform.position.z);
                    }
                }
                break;
            case 1:
                if (this.LeftEnemy != null)
                {
                    if (this.LeftEnemy != Player)
                    {
                        if ((this.Player.transform.position.x - this.LeftEnemy.transform.position.x) < 10f)
                        {
                            this.SpawnLocation[1] = new Vector3(this.Player.transform.position.x - 11f, -0.39f, this.Player.transform.position.z);
                        }
                        else
                        {
                            this.SpawnLocation[1] = new Vector3(this.LeftEnemy.transform.position.x - this.MinionGap, -0.39f, this.Player.transform.position.z);
                        }
                    }
                    else if ( this.LeftEnemy == Player)
                    {
                        this.SpawnLocation[1] = new Vector3(this.Player.transform.position.x - 11f, -0.39f, this.Player.transform.position.z);
                    }
                }
                break;
        }

        Pool_Monster Warrior = ObjectPoolManager.GetInstance().WarriorPool.PopObject() as Pool_Monster;
        Warrior.transform.position = SpawnLocation[RanPos];
        SpawnCount--;

        yield return new WaitForSeconds(0.2f);
        // Both checks run after the wait, so leaving Play ends the chain with no boss, and only
        // the step that brings the count to exactly zero spawns one.
        if (GM.GS == GameState.Play && this.SpawnCount == 0)
        {
            Vector3 NewVector = new Vector3(this.Player.transform.position.x + 11f, -0.39f, this.Player.transform.position.z);
            Instantiate(this.BossMonster, NewVector, this.transform.rotation);
        }
        if (GM.GS == GameState.Play && this.SpawnCount > 0)
        {
            StartCoroutine("Spawn");
        }
    }   
}
