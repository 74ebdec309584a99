/*
 * Runs a three-step pattern minion whose first slot follows its facing and whose other two are
 * random. It dashes past the player when a hit shows a change between neighbouring slots. OnEnable
 * sets stats, subscribes Do_Wait and delays PatternMake by a frame. Each Attacked state runs
 * PatternWork, which may set Dodge, and Update moves the minion through DodgeMove. ReWave raises
 * the RespawnManager level up to 4, and OnDisable clears the pattern.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Minion_Named : Monster {

	public GameObject Respawn;
	public int PatternCounter;
	public GameObject Item;
	public bool Dodge;
	public float DodgeSpeed;
	
	public ParticleSystem Eff;
	
	public bool[] Pattern = new bool[3];
	int _HPNamed;

	MonsterState _MS_Named;
	
	void OnEnable()
	{
		Player = GameObject.FindGameObjectWithTag("Player");
		GM = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
		
		atk = 1;
		_HPNamed = 3;
		MonsterScore = 20;
		GoldValue = 25;							// 몬스터가 드랍하는 골드
		GoldDropChance = 40;					// 몬스터가 드랍하는 골드의 확률
		MonsterExp = 350;
		MonsterSp = 170;
		Dodge = false;
		DodgeSpeed = 500f;
		PatternCounter = 0;
		
		PlayerManager.Event_Player_Attacked += new PlayerManager.SpellClearHandler(Do_Wait);
        MS = MonsterState.Move;

		StartCoroutine("RunPatternMake_Named");	// 패턴의 방향은 초기에 PatternMake에서 설정해준다.
	}
	void Update()
	{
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
		// onEnable에서 구독(+=)을 했으므로 disable에서는 구독 취소(-=)를 꼭해줘야한다!
		PlayerManager.Event_Player_Attacked -= new PlayerManager.SpellClearHandler(Do_Wait);
	}
	
	
	// 몬스터의 HP를 관리
	override public int HP
	{
		set
		{
			// Bounded above by the current HP, so sets only lower it; 0 or less calls OnDead.
			_HPNamed = Mathf.Clamp(value, 0, _HPNamed);
			if(_HPNamed <= 0)
			{
				OnDead();
			}
		}
		get
		{
			return _HPNamed;
		}
	}
	// MonsterState(몬스터의 현재 상태)에 따른 새로운 이벤트를 넣을 수 있다.
	override public MonsterState MS
	{
		set
		{
			_MS_Named = value;
			if(value == MonsterState.Wait)
			{
				StartCoroutine("OnWait");
			}
			else if(value == MonsterState.Attacked)
			{
				// PatternWork reads the next slot, so only the first two hits work the pattern.
				// Every hit is counted, and ReMove returns to Move after 0.3 s.
				if(PatternCounter < 2)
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
			return _MS_Named;
		}
	}
	
	IEnumerator ReMove()
	{
		yield return new WaitForSeconds(0.3f);
		MS = MonsterState.Move;
	}
	
	// 패턴 만들기
	// 몬스터 생성 루틴에서 호출한다.
	IEnumerator RunPatternMake_Named()
	{
		yield return null;
		PatternMake();
	}
	void PatternMake()
	{
		// Slot 0 is marked only when facing Left, and slots 1 and 2 are each marked with even
		// odds. For example, Left with rolls true then false gives {true,true,false}: the first
		// hit does not dodge, but the second does.
		if(MD == MonsterDirection.Left)
		{
			Pattern[0] = true;
			PatternObjs[0].GetComponent<SpriteRenderer>().sprite = PatternImg[1];
		}
		
		for(int i=1; i<3; i++)
		{
			if(Random.Range(0, 2) == 1)
			{
				Pattern[i] = true;
				PatternObjs[i].GetComponent<SpriteRenderer>().sprite = PatternImg[1];
			}
		}
		
	}
	
	// 패턴들의 방향중 오답(X)이 있으면 ""몬스터는 순간이동""을 해야한다.
	// 몬스터를 ""순간이동""시킬때,... 몬스터 방향전환 OnAttack
	void PatternReset()
	{
		for(int i=0; i<PatternObjs.Length; i++)
		{
			Pattern[i] = false;											// 다시 이전 패턴을 초기화
			PatternObjs[i].SetActive(true);
			PatternObjs[i].GetComponent<SpriteRenderer>().sprite = PatternImg[0];
			PatternObjs[i].transform.localPosition = new Vector3(0f, -0.9f + -0.9f*i, -2f);
		}
	}
	
	void PatternWork()
	{
		// A change between neighbouring slots sets layer 9 and removes the Enemy tag until
		// DodgeMove arrives.
		if(Pattern[PatternCounter] != Pattern[PatternCounter+1])
		{
			gameObject.layer = 9;
			transform.tag = "Untagged";
			Dodge = true;
		}
		
		// Slot 2 copies slot 1's position before slot 1 moves into the hidden slot's place; in the
		// reverse order both would end on one spot.
		PatternObjs[PatternCounter].SetActive(false);
		if(PatternCounter<1)
		{
			PatternObjs[PatternCounter+2].transform.position = PatternObjs[PatternCounter+1].transform.position;
		}
		PatternObjs[PatternCounter+1].transform.position = PatternObjs[PatternCounter].transform.position;
	}
	
	void OnAttacked()
	{
		// Besides moving 2.5 units past the player, this sets MD and the sign of the sprite's x
		// scale itself: negative for Left, positive for Right.
		if(Player.transform.position.x > transform.position.x)
		{
			transform.position = new Vector3(Player.transform.position.x + 2.5f, transform.position.y, transform.position.z);
			MD = MonsterDirection.Left;
			Vector3 _temp = MonsterImg.transform.localScale;
			_temp.x = -Mathf.Abs(_temp.x);
			MonsterImg.transform.localScale = _temp;
		}
		else if(Player.transform.position.x < transform.position.x)
		{
			transform.position = new Vector3(Player.transform.position.x - 2.5f, transform.position.y, transform.position.z);
			MD = MonsterDirection.Right;
			Vector3 _temp = MonsterImg.transform.localScale;
			_temp.x = Mathf.Abs(_temp.x);
			MonsterImg.transform.localScale = _temp;
		}
	}
	void ReWave()
	{
		Respawn = GameObject.FindGameObjectWithTag("Respawn");
		RespawnManager _RM = Respawn.GetComponent<RespawnManager>();
		// At level 4 or above, only WaveCount is reset to 3. Below 4, the level rises by one,
		// MonsterTypeChance becomes five zeroed entries and SpawnTypeMake is called before
		// WaveCount is reset.
		if(_RM.SpawnLevel >= 4)
		{
			Respawn.GetComponent<RespawnManager>().WaveCount = 3;
		}
		else if(_RM.SpawnLevel < 4)
		{
			Respawn.GetComponent<RespawnManager>().SpawnLevel = Respawn.GetComponent<RespawnManager>().SpawnLevel + 1;
			_RM.MonsterTypeChance = new int[0];
			_RM.MonsterTypeChance = new int[5];
			_RM.SpawnTypeMake();
			Respawn.GetComponent<RespawnManager>().WaveCount = 3;
		}
	}

	void DodgeMove()
	{
		if(Dodge == true)
		{
			transform.tag = "Untagged";

			// Targets sit 2.5 units either side of the player's current x and are recomputed each
			// frame. MD picks the side, and landing exactly on it restores layer 8 and the Enemy
			// tag.
			Vector3 dodge_A_posR = new Vector3(Player.transform.position.x+2.5f, transform.position.y, Player.transform.position.z);
			Vector3 dodge_A_posL = new Vector3(Player.transform.position.x-2.5f, transform.position.y, Player.transform.position.z);

			
			if(MD == MonsterDirection.Right)
			{
				transform.position = Vector3.MoveTowards(transform.position, dodge_A_posR, DodgeSpeed*Time.deltaTime);
				if(transform.position == dodge_A_posR)
				{
					gameObject.layer = 8;
					transform.tag = "Enemy";
					DirectionChange();
					Dodge = false;
				}
			}
			else if(MD == MonsterDirection.Left)
			{
				transform.position = Vector3.MoveTowards(transform.position, dodge_A_posL, DodgeSpeed*Time.deltaTime);
				if(transform.position == dodge_A_posL)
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
