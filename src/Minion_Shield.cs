/*
 * Drives a two-HP minion whose two pattern sprites both show PatternImg[1] when facing Left and
 * PatternImg[0] when facing Right. Each Attacked state plays a block effect and one of three
 * random sounds. While HP remains, it also hides the first pattern sprite and moves the second
 * into its place. OnDisable shows both sprites again at their starting spots.
 */
using UnityEngine;
using System.Collections;

public class Minion_Shield : Monster {

	public ParticleSystem Eff;
	public AudioClip[] BlockSound;
	
	int _HPShield;
	
	MonsterState _MS_Shield;
	
	void OnEnable()
	{
		Player = GameObject.FindGameObjectWithTag("Player");
		GM = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
		
		atk = 1;
		_HPShield = 2;
		GoldValue = 7;							// 몬스터가 드랍하는 골드
		MonsterExp = 200;
		GoldDropChance = 50;					// 몬스터가 드랍하는 골드의 확률
		MonsterSp = 120;
		
		PlayerManager.Event_Player_Attacked += new PlayerManager.SpellClearHandler(Do_Wait);
        MS = MonsterState.Move;
		StartCoroutine("PatternMake_Shielder");	// 노멀 패턴
	}
	
	void Update()
	{
		MoveSpeed = GM.MonsterSpeed;
		MoveToPlayer();
		DirectionChange();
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
			// Clamped to 0..100, so HP may rise up to 100; at or below 0, OnDead is called.
			_HPShield = Mathf.Clamp(value, 0, 100);
			if(_HPShield <= 0)
			{
				OnDead();
			}
		}
		get
		{
			return _HPShield;
		}
	}
	// MonsterState(몬스터의 현재 상태)에 따른 새로운 이벤트를 넣을 수 있다.
	override public MonsterState MS
	{
		set
		{
			_MS_Shield = value;
			if(value == MonsterState.Wait)
			{
				StartCoroutine("OnWait");
			}
			if(value == MonsterState.Attacked)
			{
				Eff.Play();
				// The int Range(0,3) yields 0, 1 or 2, so BlockSound needs at least three clips.
				int _sound = Random.Range(0,3);
				GM.MonsterAS2.clip = BlockSound[_sound];
				GM.MonsterAS2.Play();
				MonsterImg.GetComponent<Animator>().SetTrigger("Attacked");
				StartCoroutine("OnAttacked");
				
				// Only while HP is above 0 is the first sprite hidden and the second moved into
				// its spot.
				if(_HPShield > 0)
				{
					PatternObjs[0].SetActive(false);
					PatternObjs[1].transform.position = PatternObjs[0].transform.position;
				}
			}
			else if(value == MonsterState.MeleeReady)
			{
				StartCoroutine("OnMeleeReady");
				MonsterImg.GetComponent<Animator>().SetTrigger("Attack");
			}
			else if(value == MonsterState.MeleeAttack)
			{
				Eff.Play();
				MeeleAttack();
			}
		}
		get
		{
			return _MS_Shield;
		}
	}
	
	
	// 몬스터 생성 루틴에서 호출한다.
	IEnumerator PatternMake_Shielder()
	{
		// Waits one frame so that PatternMake reads MD as it stands then.
		yield return null;
		PatternMake();
	}
	
	// 패턴 만들기
	void PatternMake()
	{
		if(MD == MonsterDirection.Left)
		{
			PatternObjs[0].GetComponent<SpriteRenderer>().sprite = PatternImg[1];
			PatternObjs[1].GetComponent<SpriteRenderer>().sprite = PatternImg[1];
		}
		if(MD == MonsterDirection.Right)
		{
			PatternObjs[0].GetComponent<SpriteRenderer>().sprite = PatternImg[0];
			PatternObjs[1].GetComponent<SpriteRenderer>().sprite = PatternImg[0];
		}
	}
	void PatternReset()
	{
		for(int i=0; i<PatternObjs.Length; i++)
		{
			PatternObjs[i].SetActive(true);
			PatternObjs[i].GetComponent<SpriteRenderer>().sprite = PatternImg[0];
			// Both sprites return to y -0.9 and -1.8, shown, with PatternImg[0].
			PatternObjs[i].transform.localPosition = new Vector3(0f, -0.9f + -0.9f*i, -2f);
		}
	}
}
