/*
 * Drives a one-hit minion that turns half transparent the first time the player comes within
 * stealth_range on the x axis. OnEnable resets stats and full opacity on the body and pattern
 * sprites, then starts Cor_Check_Stealth to poll the distance. Being Attacked or making a melee
 * attack restores the body's opacity.
 */
using UnityEngine;
using System.Collections;

public class Minion_Ghost : Monster {
	
	[SerializeField]	private int _HPghost;
	[SerializeField]	private MonsterState _MS_ghost; 

	public float stealth_range;
	public float distance;

	public ParticleSystem eff_smoke;
	
	void OnEnable()
	{
		Player = GameObject.FindGameObjectWithTag("Player");
		GM = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
		_HPghost = 1;
		atk = 1;
		GoldValue = 5;							// 몬스터가 드랍하는 골드
		GoldDropChance = 25;					// 몬스터가 드랍하는 골드의 확률
		MonsterScore = 10;
		MonsterExp = 100;
		MonsterSp = 100;
		stealth_range = 6.5f;
		
		PlayerManager.Event_Player_Attacked += new PlayerManager.SpellClearHandler(Do_Wait);
		MS = MonsterState.Move;
		StartCoroutine("PatternMake_Warrior");
		MonsterImg.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
		for(int i=0; i<PatternObjs.Length; i++)
		{
			PatternObjs[i].GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
		}
		StartCoroutine(Cor_Check_Stealth());
	}
		
	
	IEnumerator Cor_Check_Stealth()
	{
		// Only the x gap counts, and it is measured before the 0.025 s wait. Out of range, a fresh
		// copy of the coroutine starts, so the check repeats about 40 times a second.
		float mp_x = transform.position.x;
		float pp_x = Player.transform.position.x;
		
		if(mp_x > pp_x)
		{distance = mp_x - pp_x;}
		else
		{distance = pp_x - mp_x;}
		
		yield return new WaitForSeconds(0.025f);
		
		if(distance <= stealth_range)
		{
			eff_smoke.Play();
			Color m_color = MonsterImg.GetComponent<SpriteRenderer>().color;
			MonsterImg.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.5f);
			for(int i=0; i<PatternObjs.Length; i++)
			{PatternObjs[i].GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.5f);}
			StopCoroutine(Cor_Check_Stealth());
		}
		else
		{
			StartCoroutine(Cor_Check_Stealth());
		}
	}
	
	// 투명하게 하는 코루틴
	IEnumerator Cor_Do_Stealth()
	{
		// Alpha drops by 0.25 every 0.05 s: from 1 it goes 0.75, 0.5, 0.25. At 0.4 or below it
		// stops and sets the pattern sprites to 0.5.
		Color m_color = MonsterImg.GetComponent<SpriteRenderer>().color;
		MonsterImg.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, m_color.a-0.25f);
		yield return new WaitForSeconds(0.05f);
		if(MonsterImg.GetComponent<SpriteRenderer>().color.a > 0.4f)
		{
			StartCoroutine(Cor_Do_Stealth());
		}
		else
		{
			for(int i=0; i<PatternObjs.Length; i++)
			{PatternObjs[i].GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.5f);}
			StopCoroutine(Cor_Do_Stealth());
		}
	}
	
	
	// 몬스터의 HP를 관리
	override public int HP
	{
		set
		{
			// Clamping to 0..value only blocks negatives: 5 stays 5 even above the old HP, and -1
			// becomes 0 and calls OnDead.
			_HPghost = value;
			_HPghost = Mathf.Clamp(value, 0, _HPghost);
			if(_HPghost <= 0)
			{
				OnDead();
			}
		}
		get
		{
			return _HPghost;
		}
	}
	// MonsterState(몬스터의 현재 상태)에 따른 새로운 이벤트를 넣을 수 있다.
	override public MonsterState MS
	{
		set
		{
			_MS_ghost = value;
			if(value == MonsterState.Wait)
			{
				StartCoroutine("OnWait");
			}
			if(value == MonsterState.Attacked)
			{
				MonsterImg.GetComponent<SpriteRenderer>().color = new Color(1,1,1,1);
			}
			else if(value == MonsterState.MeleeReady)
			{
				MonsterImg.GetComponent<Animator>().SetTrigger("Attack");
				StartCoroutine("OnMeleeReady");
			}
			else if(value == MonsterState.MeleeAttack)
			{
				MonsterImg.GetComponent<SpriteRenderer>().color = new Color(1,1,1,1);
				MeeleAttack();
			}
		}
		get
		{
			return _MS_ghost;
		}
	}
	
	void Disable()
	{
	}
}
