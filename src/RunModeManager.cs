/*
 * Runs run mode. Each frame a dead zone moves toward the player at 9 units per second. A
 * self-restarting Spawn coroutine places monsters just ahead of the tracked rightmost enemy, or
 * far right of the player when there is none. Spawning is fast while fewer than ten enemies exist
 * and drops to one per second otherwise. It continues only while the game is in play, and setting
 * SpawnPause stops it for one second before UnPauseSpawn starts it again.
 */
using UnityEngine;
using System.Collections;

public class RunModeManager : MonoBehaviour
{
    Vector3 SpawnLocation;
    public GameManager GM;
    public PlayerManager PM;
    public GameObject Player, DeadZone;
    public GameObject[] Monster;
    public GameObject RightEnemy;
    float MinionGap;
    float SpawnTimeGap;
    private bool _SpawnPause;

	void Update ()
    {
        // A destroyed RightEnemy compares equal to null in Unity, so tracking falls back to the
        // player.
        if (this.RightEnemy == null)
        {
            this.RightEnemy = this.Player;
        }

        if (this.GM.GS == GameState.Play && this.GM.WS == WaveState.RunMode)
        {
            this.DeadZone.transform.position = Vector3.MoveTowards(this.DeadZone.transform.position,
            this.Player.transform.position, 9.0f * Time.deltaTime);
        }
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


            if (value)
            {
                StopCoroutine("Spawn");
                StartCoroutine("UnPauseSpawn");
            }
        }
    }

    IEnumerator UnPauseSpawn()
    {
        yield return new WaitForSeconds(1.0f);
        SpawnPause = false;
        StartCoroutine("Spawn");
    }

    IEnumerator Spawn()
    {
        // Both cases set the same gap; RanPlus also chooses between Monster[0] and Monster[1].
        int RanPlus = Random.Range(0, 2);
        switch(RanPlus)
        {
            case 0:
                MinionGap = 2.5f;
                break;
            case 1:
                MinionGap = 2.5f;
                break;
        }

        if(this.RightEnemy != null)
        {
            if(this.RightEnemy != this.Player)
            {
                this.SpawnLocation = new Vector3(this.RightEnemy.transform.position.x + this.MinionGap, -0.39f, this.Player.transform.position.z);
            }
            if(this.RightEnemy == this.Player)
            {
                // With no enemy ahead, the spawn goes 11 units right of the player.
                this.SpawnLocation = new Vector3(this.Player.transform.position.x + 11.0f, -0.39f, this.Player.transform.position.z);
            }
        }
        
        Instantiate(Monster[RanPlus], SpawnLocation, this.transform.rotation);        

        // The delay is 0.05 s while fewer than 10 enemies exist, otherwise 1 s.
        if (this.PM.AllEnemys.Length < 10)
        {            
            this.SpawnTimeGap = 0.05f;
        }
        else
        {
            this.SpawnTimeGap = 1.0f;
        }

        yield return new WaitForSeconds(SpawnTimeGap);
        if (GM.GS == GameState.Play)
        {
            StartCoroutine("Spawn");
        }
    }

   

}
