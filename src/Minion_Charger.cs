/*
 * Drives a one-hit minion that speeds up and charges once the Distance setter reports the player
 * closer than 7 units. The Distance setter enters Charge, OnCharge returns to Move after half a
 * second, and the MeleeAttack state damages the player only within 1.3 units.
 */
using UnityEngine;
using System.Collections;

public class Minion_Charger : Monster {

	public bool Charge;
	public ParticleSystem Eff_Warning;

	int _HPCharger;
	float _DistanceCharger;

	MonsterState _MS_Charger;
	
	void OnEnable()
	{
		Player = GameObject.FindGameObjectWithTag("Player");
		GM = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
		
		atk = 1;
		_HPCharger = 1;
		MonsterScore = 15;
		GoldValue = 15;							// 몬스터가 드랍하는 골드
		GoldDropChance = 70;					// 몬스터가 드랍하는 골드의 확률
		MonsterExp = 250;
		MonsterSp = 200;
		Charge = false;
		
		PlayerManager.Event_Player_Attacked += new PlayerManager.SpellClearHandler(Do_Wait);
        MS = MonsterState.Move;
		StartCoroutine("PatternMake_Warrior");		// 노멀 패턴
	}

	void Update()
	{
		MoveToPlayer();
		OnMarkPosition();
		DirectionChange();
	}
	void OnDisable()
	{
		PlayerManager.Event_Player_Attacked -= new PlayerManager.SpellClearHandler(Do_Wait);
	}
	
	
	// 몬스터의 HP를 관리
	override public int HP
	{
		set
		{
			// Clamped to 0..100, so HP may rise up to 100; at or below 0, OnDead is called.
			_HPCharger = Mathf.Clamp(value, 0, 100);
			if(_HPCharger <= 0)
			{
				OnDead();
			}
		}
		get
		{
			return _HPCharger;
		}
	}
	override public float Distance		// Moster의 콜라이더와 땅의 콜라이더가 완전히 밀착되어있기 때문에 kinematic으로는 이벤트 OnTrigger가 호출되지 않는다.
	{
		set
		{
			_DistanceCharger = value;
			// Charge is set inside the MS setter before the next check runs, so the 1.5x boost
			// stays: a MonsterSpeed of 2 becomes 3, and later sets leave it alone while Charge is
			// true.
			if(value < 7 && Charge == false)
			{
				MS = MonsterState.Charge;
			}
			if(Charge == false)
				MoveSpeed = GM.MonsterSpeed;
		}
		get
		{
			return _DistanceCharger;
		}
	}
	// MonsterState(몬스터의 현재 상태)에 따른 새로운 이벤트를 넣을 수 있다.
	override public MonsterState MS
	{
		set
		{
			_MS_Charger = value;
			if(value == MonsterState.Wait)
			{
				StartCoroutine("OnWait");
			}
			else if(value == MonsterState.Charge)
			{
				Eff_Warning.gameObject.SetActive(true);
				StartCoroutine("OnCharge");
				
				Charge = true;
				MoveSpeed = MoveSpeed * 1.5f;
			}
			else if(value == MonsterState.MeleeReady)
			{
				StartCoroutine("OnMeleeReady");
			}
			else if(value == MonsterState.MeleeAttack)
			{
				// Damage needs all three conditions: within 1.3 units, player not already
				// Attacked, and God off. Otherwise the monster drops into Wait.
				if(Distance < 1.3f && Player.GetComponent<PlayerManager>().PS != PlayerState.Attacked && GM.PM.God == false)
				{
					// 몸박은 스펠과 별개로 적용시킨다. 즉, 근접공격에서는 PS.Attack로 스펠을 동결시키지 않는다.
					Player.GetComponent<PlayerManager>().HP--;
					Player.GetComponent<PlayerManager>().PS = PlayerState.Attacked;
				}
				else
				{
					MS = MonsterState.Wait;	
				}
			}
		}
		get
		{
			return _MS_Charger;
		}
	}
	IEnumerator OnCharge()
	{
		// Layer 9 is set for the charge, and the state returns to Move after 0.5 s unless it was
		// set to Wait meanwhile.
		gameObject.layer = 9;
		MonsterImg.GetComponent<Animator>().SetTrigger("Attack");
		
		yield return new WaitForSeconds(0.5f);
		if(MS != MonsterState.Wait)
			MS = MonsterState.Move;
	}
}
