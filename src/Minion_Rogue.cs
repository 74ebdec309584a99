/*
 * Runs a two-step pattern minion with 2 HP that dashes past the player when its first hit shows a
 * change between its two slots. OnEnable sets stats, subscribes Do_Wait and delays PatternMake by
 * a frame. An Attacked state while HP is above 0 runs PatternWork, which may set Dodge, and Update
 * moves the minion through DodgeMove until the dash ends. OnDisable restores the pattern flags and
 * objects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Minion_Rogue : Monster {

	public GameObject Respawn;
	public int PatternCounter;
	public float DodgeSpeed;
	public bool Dodge;
	public GameObject Item;
	
	public ParticleSystem Eff;
	
	[SerializeField]	private int _HPRogue;
	
	/// <summary>
	/// Only two flags exist, so PatternReset relies on PatternObjs having at most two entries.
	/// </summary>
	public bool[] Pattern = new bool[2];

	[SerializeField]	private MonsterState _MS_Rogue;
	
	void OnEnable()
	{
		Player = GameObject.FindGameObjectWithTag("Player");
		GM = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
		
		atk = 1;
		_HPRogue = 2;
		GoldValue = 7;
		GoldDropChance = 50;
		MonsterScore = 20;
		MonsterSp = 120;
		MonsterExp = 150;
		Dodge = false;
		DodgeSpeed = 500f;
		PatternCounter = 0;
		
		PlayerManager.Event_Player_Attacked += new PlayerManager.SpellClearHandler(Do_Wait);
        MS = MonsterState.Move;
		StartCoroutine("RunPatternMake");
	}
	void Update()
	{
		// Speed follows the GameManager every frame, and DirectionChange waits until any dodge
		// ends.
		MoveSpeed = GM.MonsterSpeed;
		MoveToPlayer();
		
		DodgeMove();
		if(Dodge == false)
		{
			DirectionChange();
		}
	}
	void OnDisable()
	{
		PatternReset();
		PlayerManager.Event_Player_Attacked -= new PlayerManager.SpellClearHandler(Do_Wait);
	}
	
	IEnumerator ReMove()
	{
		yield return new WaitForSeconds(0.3f);
		MS = MonsterState.Move;
	}
	
	void PatternReset()
	{
		for(int i=0; i<PatternObjs.Length; i++)
		{
			Pattern[i] = false;											// 다시 이전 패턴을 초기화
			PatternObjs[i].SetActive(true);
			PatternObjs[i].GetComponent<SpriteRenderer>().sprite = PatternImg[0];
			// Slot 0 goes back to y -0.9 and slot 1 to y -1.8.
			PatternObjs[i].transform.localPosition = new Vector3(0f, -0.9f + -0.9f*i, -2f);
		}
	}
		
	
	// 패턴 만들기
	// 몬스터 생성 루틴에서 호출한다.
	IEnumerator RunPatternMake()
	{
		yield return null;
		PatternMake();
	}
	
	void PatternMake()
	{
		// Left gives {true,false} and Right gives {false,true}, so with either facing the slots
		// differ and the first pattern hit starts a dodge.
		if(MD == MonsterDirection.Left)
		{
			Pattern[0] = true;
			PatternObjs[0].GetComponent<SpriteRenderer>().sprite = PatternImg[1];
		}
		if(MD == MonsterDirection.Right)
		{
			Pattern[1] = true;
			PatternObjs[1].GetComponent<SpriteRenderer>().sprite = PatternImg[1];
		}
	}
	void PatternWork()
	{
		if(Pattern[PatternCounter] != Pattern[PatternCounter+1])
		{
			gameObject.layer = 9;
			transform.tag = "Untagged";
			Dodge = true;
		}
		
		PatternObjs[PatternCounter].SetActive(false);
		// Hides the current slot and moves the next one into its place; with two slots no further
		// shift is needed.
		PatternObjs[PatternCounter+1].transform.position = PatternObjs[PatternCounter].transform.position;
	}
	
	void OnAttacked()
	{
		if(Player.transform.position.x > transform.position.x)
		{
			transform.position = new Vector3(Player.transform.position.x + 2.5f, transform.position.y, transform.position.z);
		}
		else if(Player.transform.position.x < transform.position.x)
		{
			transform.position = new Vector3(Player.transform.position.x - 2.5f, transform.position.y, transform.position.z);
		}
		DirectionChange();
	}
	
	void ReWave()
	{
		// At SpawnLevel 4 or more, only WaveCount is set to 3. Below 4 the level also rises by
		// one, so repeated calls stop raising it at 4.
		Respawn = GameObject.FindGameObjectWithTag("Respawn");
		RespawnManager _RM = Respawn.GetComponent<RespawnManager>();
		if(_RM.SpawnLevel >= 4)
		{
			Respawn.GetComponent<RespawnManager>().WaveCount = 3;
		}
		else if(_RM.SpawnLevel < 4)
		{
			Respawn.GetComponent<RespawnManager>().SpawnLevel = Respawn.GetComponent<RespawnManager>().SpawnLevel + 1;
			Respawn.GetComponent<RespawnManager>().WaveCount = 3;
		}
	}
		
	
	// 몬스터의 HP를 관리
	override public int HP
	{
		set
		{
			// Clamping to 0..value only blocks negatives: 1 stays 1, and -1 becomes 0, which calls
			// OnDead.
			_HPRogue = value;
			_HPRogue = Mathf.Clamp(value, 0, _HPRogue);
			if(_HPRogue <= 0)
			{
				OnDead();
			}
		}
		get
		{
			return _HPRogue;
		}
	}
	// MonsterState(몬스터의 현재 상태)에 따른 새로운 이벤트를 넣을 수 있다.
	override public MonsterState MS
	{
		set
		{
			_MS_Rogue = value;
			if(value == MonsterState.Wait)
			{
				StartCoroutine("OnWait");
			}
			if(value == MonsterState.Attacked)
			{
				// PatternWork reads slot PatternCounter+1, so only the first hit may run it, and
				// only while HP is above 0. The counter still rises on every hit, and ReMove
				// returns to Move after 0.3 s.
				if(PatternCounter < 1 && HP > 0)
				{
					PatternWork();
				}
				PatternCounter++;
				StartCoroutine("ReMove");
			}
			else if(value == MonsterState.MeleeReady)
			{
				StartCoroutine("OnMeleeReady");
			}
			else if(value == MonsterState.MeleeAttack)
			{
				MeeleAttack();
			}
		}
		get
		{
			return _MS_Rogue;
		}
		
	}
	void DodgeMove()
	{
		if(Dodge == true)
		{
			transform.tag = "Untagged";
			
			// Targets sit 2.5 units either side of the player's current x and are rebuilt each
			// frame. Arriving exactly restores layer 8, the Enemy tag and facing.
			Vector3 dodge_R_posR = new Vector3(Player.transform.position.x+2.5f, transform.position.y, Player.transform.position.z);
			Vector3 dodge_R_posL = new Vector3(Player.transform.position.x-2.5f, transform.position.y, Player.transform.position.z);

			
			if(MD == MonsterDirection.Right)
			{
				transform.position = Vector3.MoveTowards(transform.position, dodge_R_posR, DodgeSpeed*Time.deltaTime);
				if(transform.position == dodge_R_posR)
				{
					gameObject.layer = 8;
					transform.tag = "Enemy";
					DirectionChange();
					Dodge = false;
				}
			}
			else if(MD == MonsterDirection.Left)
			{
				transform.position = Vector3.MoveTowards(transform.position, dodge_R_posL, DodgeSpeed*Time.deltaTime);
				if(transform.position == dodge_R_posL)
				{
					gameObject.layer = 8;
					transform.tag = "Enemy";
					DirectionChange();
					Dodge = false;
				}
			}
		}
	}
}
