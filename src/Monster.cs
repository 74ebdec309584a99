/*
 * Runs one pooled enemy: each frame it chases the player along x and z, faces them and claims GM's
 * leftmost or rightmost enemy slot when it is further out. The MS setter acts as a state machine,
 * firing animator triggers and timed coroutines, so Move, MeleeReady, MeleeAttack, Wait and back
 * to Move follow from assignments alone. On death it pays score, SP, experience and random drops,
 * saves currencies to PlayerPrefs, spawns pooled effects and returns itself to its pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Monster : MonoBehaviour {
	public bool IsAttackReady;
	public bool Pushed;
	public Pool_Monster Pool;
	//몬스터 유형
	public MonsterType MT;
	//몬스터 상태
	public MonsterState MonsterState;
	//몬스터 방향
	public MonsterDirection MD;
	//게임매니저
	public GameManager GM;
	//플레이어
	public GameObject Player;

	//몬스터 이미지
	public GameObject MonsterImg;
	//점프 마크
	public GameObject[] PatternObjs;
	public Sprite[] PatternImg;

	//몬스터 이동속도
	public float MoveSpeed;
	//골드드롭확률
	public int GoldDropChance;
	//몬스터 드롭 GOLD
	public int GoldValue;
	//몬스터 경험치
	public int MonsterExp;
	//몬스터 습득 SP
	public int MonsterSp;
	//몬스터 HP
	public int HealthPoint;
	//몬스터 점수
	public int MonsterScore;
	//몬스터 공격력
	public int atk;

	//몬스터 바닥 체크
	public bool GroundCheck;
	//보스여부
	public bool IsBoss;
	//점멸 오브젝트
	public Material DeadImg;

	//공격당할 시 나는 소리.
	public AudioClip[] AttackedSound;

	//현재 스피드
	public Vector3 CurrentSpeed;

	int _HPNormal;
	float _Distance;
	MonsterState _MS_Normal;

	//몬스터 이넘 선언시 MonsterState.Move는 0.
	#region Initialize
	void OnEnable () {
		// OnEnable runs on every reuse from the pool, so references and stats are reset here; HP 1
		// means any single hit kills.
		Player = GameObject.FindGameObjectWithTag("Player");
		GM = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();

		_HPNormal = 1;
		atk = 1;
		GoldValue = 5;
		GoldDropChance = 25;
		MonsterScore = 10;
		MonsterExp = 100;
		MonsterSp = 100;

		// Paired with the removal in OnDisable so inactive pooled monsters ignore the static event
		// and handlers do not pile up on each reuse.
		PlayerManager.Event_Player_Attacked += Do_Wait;
		MS = MonsterState.Move;
		// Coroutines are started by name here and in MS, so renaming a coroutine method breaks the
		// call without a compile error.
		StartCoroutine("PatternMake_Warrior");
	}

	public virtual int HP {
		get {
			return _HPNormal;
		}
		set {
			// Clamp uses the current HP as the ceiling, so HP can only fall: setting 5 at HP 1
			// keeps 1, and setting -3 gives 0 and calls OnDead.
			_HPNormal = Mathf.Clamp(value, 0, _HPNormal);
			if(_HPNormal <= 0) {
				OnDead();
			}
		}
	}

	public virtual float Distance {
		get {
			return _Distance;
		}
		set {
			_Distance = value;
		}
	}

	public virtual MonsterState MS {
		get {
			return _MS_Normal;
		}
		set {
			// Chain: MeleeReady waits 0.05 s and sets MeleeAttack, which resolves the hit and sets
			// Wait, and OnWait restores Move after 1 s. Move and Dead only store the value.
			_MS_Normal = value;
			if(value == MonsterState.Wait) {
				MonsterImg.GetComponent<Animator>().SetTrigger("Wait");
				StartCoroutine("OnWait");
			}
			if(value == MonsterState.Attacked) {
				MonsterImg.GetComponent<Animator>().SetTrigger("Attacked");
			}
			if(value == MonsterState.MeleeReady) {
				StartCoroutine("OnMeleeReady");
				MonsterImg.GetComponent<Animator>().SetTrigger("Attack");
			}
			if(value == MonsterState.MeleeAttack) {
				MeeleAttack();
			}
		}
	}

	void PatternReset() {
		for(int i = 0; i < PatternObjs.Length; i++) {
			PatternObjs[ i ].SetActive(true);
			PatternObjs[ i ].GetComponent<SpriteRenderer>().sprite = PatternImg[0];
			// Marks stack below the monster at z -2: index 0 at y -0.9, index 1 at -1.8, index 2
			// at -2.7.
			PatternObjs[ i ].transform.localPosition = new Vector3(0.0f, -0.9f + (-0.9f) * i, -2.0f);
		}
	}

	void Update() {
		MoveSpeed = GM.MonsterSpeed;
		MoveToPlayer();
		OnMarkPosition();
		DirectionChange();
		CurrentSpeed = GetComponent<Rigidbody>().velocity;
		if(CurrentSpeed.x != 0) {
			CurrentSpeed.x = 0;
		}

		if(GM.PM.PS == PlayerState.Attacked && MS != MonsterState.Wait) {
			MS = MonsterState.Wait;
		}

		// Each monster takes over RightEnemy or LeftEnemy when it lies further out, so after every
		// monster's Update they hold the extremes; both must already reference an object.
		if(GM.JM.RightEnemy.transform.position.x < transform.position.x) {
			GM.JM.RightEnemy = this.gameObject;
			GM.RunM.RightEnemy = this.gameObject;
		}
		if(GM.JM.LeftEnemy.transform.position.x > transform.position.x) {
			GM.JM.LeftEnemy = this.gameObject;
		}
	}

	//최고 속도 조절
	void FixedUpdate() {
		//설정한 MoveSpeed 보다 높은 속력을 낼 시 속력 감소
		if(GetComponent<Rigidbody>().velocity.magnitude > MoveSpeed) {
			// Rescales to MoveSpeed while keeping direction: (3, 4, 0) at MoveSpeed 2 becomes
			// (1.2, 1.6, 0).
			GetComponent<Rigidbody>().velocity = GetComponent<Rigidbody>().velocity.normalized * MoveSpeed;
		}
	}

	void OnDisable() {
		PlayerManager.Event_Player_Attacked -= Do_Wait;
	}
	#endregion

	#region Attack
	//근거리 공격
	public void MeeleAttack() {
		// The 1.3 hit range exceeds the 1.2 that starts MeleeReady, so a player who backs off by
		// under 0.1 during the wind-up is still struck.
		if(Distance < 1.3f && Player.GetComponent<PlayerManager>().PS != PlayerState.Attacked && GM.PM.God == false) {
			// atk 3 means three separate HP decrements through PlayerManager's HP property.
			for(int i = 0; i < atk; i++) {
				Player.GetComponent<PlayerManager>().HP--;
			}
			Player.GetComponent<PlayerManager>().PS = PlayerState.Attacked;
			MS = MonsterState.Wait;
		} else {//피격되지 않은 경우 공격하기전 상태로 복귀
			MS = MonsterState.Wait;
		}
	}
	#endregion

	#region Dead
	public void OnDead() {
		PlayerManager PM = Player.GetComponent<PlayerManager>();
		MS = MonsterState.Dead;
		GM.Score += MonsterScore;
		GM.NumberOfMonster -= 1;
		GM.KillCount++;
		// On the first normal wave, when one counted monster remains, time runs at half speed and
		// HitStop starts on GM, so it is not tied to this monster's coroutines.
		if(GM.WS == WaveState.Normal && GM.RM.WaveCount == 1) {
			if(GM.NumberOfMonster == 1) {
				GM.StartCoroutine("HitStop");
				Time.timeScale = 0.5f;
			}
		}

		//by Gold - 20191213
		float GoldSp_Multi = PM.ExtraSp;
		float GoldSp_Multi_Value = MonsterSp;
		// SP bonus is ExtraSp percent of MonsterSp, truncated: ExtraSp 20 with MonsterSp 100 gives
		// 120 SP.
		float GoldSp_Multi_Final = GoldSp_Multi / 100 * GoldSp_Multi_Value;
		Player.GetComponent<PlayerManager>().SP += MonsterSp + (int)GoldSp_Multi_Final;

		//by Gold - 2019-10-19
		int RR = UnityEngine.Random.Range(0, 14);
		// Int Range excludes the max, so RR is 0 to 13 and the chance is (RPChance + 1) in 14;
		// RPChance 2 gives 3 in 14.
		if(RR <= PM.RPChance) {
			GM.InstanteRP++;
			GM.InstanteRPTxt.text = string.Format("{0}", GM.InstanteRP);
			PlayerPrefs.SetInt("RP", ++GM.MM.RP);
			Eff_Dead Clone_Dead = ObjectPoolManager.GetInstance().GoldPool.PopObject() as Eff_Dead;
			Clone_Dead.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, 1.0f);
			Clone_Dead.GetComponent<SpriteRenderer>().sprite = GM.RPImg;
		}

		//by Chest - 2019-10-19
		int ChC = UnityEngine.Random.Range(0, 300);
		if(ChC == 0) {
			int currentBox0 = PlayerPrefs.GetInt("Box0");
			PlayerPrefs.SetInt("Box0", ++currentBox0);
			Eff_Dead Clone_Dead = ObjectPoolManager.GetInstance().GoldPool.PopObject() as Eff_Dead;
			Clone_Dead.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, 1.0f);
			Clone_Dead.GetComponent<SpriteRenderer>().sprite = GM.BoxImg;
		}


		int GC = UnityEngine.Random.Range(0, 101);
		// GC is 0 to 100 and GoldDropChance is 25, so the test is GC + GoldChance >= 75:
		// GoldChance 0 wins 26 of 101 rolls, while GoldChance 12 wins 38 and pays 5 + 12 / 5 = 7
		// gold.
		if(GC + PM.GoldChance >= 100 - GoldDropChance) {
			//by Gold - 2019-10-17
			float GoldValue_Multi = PM.GoldChance;
			float GoldValue_Multi_Value = GoldValue;
			float GoldValue_Multi_Final = GoldValue_Multi / 10 * GoldValue_Multi_Value;

			int GoldN = PM.GoldChance / 5;
			GM.InstanteGold += GoldValue + GoldN;
			GM.InstanteGoldTxt.text = string.Format("{0}", GM.InstanteGold);

			GM.MM.Gold += GoldValue + GoldN;
			PlayerPrefs.SetInt("Gold", GM.MM.Gold);
			Eff_Dead Clone_Dead = ObjectPoolManager.GetInstance().GoldPool.PopObject() as Eff_Dead;
			Clone_Dead.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, 1.0f);
			Clone_Dead.GetComponent<SpriteRenderer>().sprite = GM.GoldImg;
		}

		//by JackPot Gold - 20191020
		int JP1 = UnityEngine.Random.Range(0, 600);
		// Jackpots roll independently of the ordinary drops: 250 gold at 1 in 600 here and 50 RP
		// at 1 in 1000 below.
		if(JP1 == 0) {
			GM.InstanteGold += 250;
			GM.InstanteGoldTxt.text = string.Format("{0}", GM.InstanteGold);

			GM.MM.Gold += 250;
			PlayerPrefs.SetInt("Gold", GM.MM.Gold);
			Eff_Dead Clone_Dead = ObjectPoolManager.GetInstance().JackPotGoldPool.PopObject() as Eff_Dead;
			Clone_Dead.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, 1.0f);
			Clone_Dead.GetComponent<ParticleSystemRenderer>().material = GM.GoldMat;
		}

		//by JackPot RP - 20191020
		int JP2 = UnityEngine.Random.Range(0, 1000);
		if(JP2 == 0) {
			GM.InstanteRP += 50;
			GM.InstanteRPTxt.text = string.Format("{0}", GM.InstanteRP);

			GM.MM.RP += 50;
			PlayerPrefs.SetInt("RP", GM.MM.RP);
			Eff_Dead Clone_Dead = ObjectPoolManager.GetInstance().JackPotGoldPool.PopObject() as Eff_Dead;
			Clone_Dead.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, 1.0f);
			Clone_Dead.GetComponent<ParticleSystemRenderer>().material = GM.RPMat;
		}

		// EXP bonus is ExtraExp percent of MonsterExp, truncated: ExtraExp 15 with MonsterExp 100
		// gives 115.
		float ExpGoldTotal = (PM.ExtraExp / 100f) * MonsterExp;
		PM.EXP += MonsterExp + (int)ExpGoldTotal;

		Eff_Dead Clone_Dead2 = ObjectPoolManager.GetInstance().DeadEffPool.PopObject() as Eff_Dead;
		Clone_Dead2.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, 1.0f);
		Clone_Dead2.GetComponent<ParticleSystemRenderer>().material = DeadImg;
		//by musics
		int MonsterSoundNum = UnityEngine.Random.Range(0, 3);
		// The index is 0 to 2, so AttackedSound needs at least three clips.
		GM.MonsterAS.clip = AttackedSound[MonsterSoundNum];
		GM.MonsterAS.Play();

		if(IsBoss) {
			// Destroy takes effect at the end of the frame, so a boss is still moved away below;
			// having no pool, it is not handed back to one.
			Destroy(gameObject);
		}
		transform.position = new Vector3(99.0f, -0.39f, 0.0f);
		if(!IsBoss) {
			Pool.Dispose();
		}
	}
	#endregion

	#region OnCollision
	void OnCollisionEnter(Collision other) {
		if(other.transform.tag == "Ground") {
			GroundCheck = true;
		}
	}

	void OnCollisionExit(Collision other) {
		if(other.transform.tag == "Ground") {
			GroundCheck = false;
		}
	}
	#endregion

	#region PatternMake
	//Warrior 타입 피격 시 (강피격 점프) 점프 마크
	IEnumerator PatternMake_Warrior() {
		// Resumes after Update has run DirectionChange, so MD reflects the player's side before
		// the sprite is chosen.
		yield return null;
		PatternMake_Default();
	}
	//몬스터 removing 시간지연	
	IEnumerator OnDestroy2() {
		yield return new WaitForSeconds(1.0f);
		Pool.Dispose();
	}
	#endregion

	#region Coroutine
	public IEnumerator OnWait() {
		yield return new WaitForSeconds(1.0f);
		MS = MonsterState.Move;
		MonsterImg.GetComponent<Animator>().SetTrigger("Move");
	}

	public IEnumerator Remove() {
		yield return new WaitForSeconds(0.3f);
	}

	IEnumerator OnAttacked() {
		yield return new WaitForSeconds(0.3f);
		MS = MonsterState.Move;
	}

	IEnumerator OnMeleeReady() {
		yield return new WaitForSeconds(0.05f);
		MS = MonsterState.MeleeAttack;
	}

	IEnumerator OnRangeReady() {
		yield return new WaitForSeconds(0.2f);
		MS = MonsterState.RangeAttack;
	}

	IEnumerator DestroyMinion() {
		yield return new WaitForSeconds(1.0f);
		Pool.Dispose();
	}
	#endregion

	#region Stat
	//공격모션 정보표시
	public void OnMarkPosition() {
		// Marks show only inside the player's AttackRange, using the Distance last set by
		// MoveToPlayer.
		if(Distance < Player.GetComponent<PlayerManager>().AttackRange) {
			for(int i = 0; i < PatternObjs.Length; i++) {
				PatternObjs[ i ].SetActive(true);
			}
		} else {
			for(int j = 0; j < PatternObjs.Length; j++) {
				PatternObjs[ j ].SetActive(false);
			}
		}
	}

	//Default 몬스터 인식 방향
	public void PatternMake_Default() {
		//인식방향 고정
		switch(MD) {
			case MonsterDirection.Left:
			PatternObjs[ 0 ].GetComponent<SpriteRenderer>().sprite = PatternImg[ 1 ];
			break;
			case MonsterDirection.Right:
			PatternObjs[ 0 ].GetComponent<SpriteRenderer>().sprite = PatternImg[ 0 ];
			break;
			default:
			break;
		}
	}

	//플레이어와의 거리
	public void MoveToPlayer() {
		// Distance is 3D, but the move keeps the monster's own y; nothing moves or measures while
		// the player is Attacked or the game is not in Play, and GroundCheck must be true to
		// chase.
		if(Player.GetComponent<PlayerManager>().PS != PlayerState.Attacked && GM.GS == GameState.Play) {
			Distance = Vector3.Distance(Player.transform.position, gameObject.transform.position);
			if(MS == MonsterState.Move && Player != null && GroundCheck == true) { //평상시에는 플레이어 추격
				gameObject.transform.position = Vector3.MoveTowards(gameObject.transform.position, new Vector3(Player.transform.position.x, transform.position.y, Player.transform.position.z), MoveSpeed * Time.deltaTime);
			}
			if(Distance < 1.2f && Player != null && MS == MonsterState.Move) {
				MS = MonsterState.MeleeReady;
			}
		}
	}

	//몬스터 바라보는 방향
	public void DirectionChange() {
		// Equal x keeps the previous facing; flipping uses the sign of the image's x scale and a
		// 0.25 offset.
		if(Player.transform.position.x < transform.position.x) {
			MD = MonsterDirection.Left;
			Vector3 scaleLeft = MonsterImg.transform.localScale;
			scaleLeft.x = Mathf.Abs(scaleLeft.x);
			MonsterImg.transform.localScale = scaleLeft;
			MonsterImg.transform.localPosition = new Vector3(0.25f, MonsterImg.transform.localPosition.y, 0.0f);
		}
		if(Player.transform.position.x > transform.position.x) {
			MD = MonsterDirection.Right;
			Vector3 scaleRight = MonsterImg.transform.localScale;
			scaleRight.x = -Mathf.Abs(scaleRight.x);
			MonsterImg.transform.localScale = scaleRight;
			MonsterImg.transform.localPosition = new Vector3(-0.25f, MonsterImg.transform.localPosition.y, 0.0f);
		}
	}

	//몬스터가 겹칠 때.
	void OnCollisionStay(Collision other) {
		if(other.transform.tag == "Enemy") {
			float OnXPosi = transform.position.x;
			float OtherXPosi = other.transform.position.x;
			// Within 1 unit of another enemy on its facing side, a monster steps 0.5 back: facing
			// left at x 5.0 beside one at 4.4, it moves to 5.5.
			if(MD == MonsterDirection.Left && OnXPosi - OtherXPosi < 1.0f && OnXPosi - OtherXPosi > 0) {
				transform.position = new Vector3(OnXPosi + 0.5f, transform.position.y, transform.position.z);
			} else if(MD == MonsterDirection.Right && OnXPosi - OtherXPosi > -1.0f && OnXPosi - OtherXPosi < 0) {
				transform.position = new Vector3(OnXPosi - 0.5f, transform.position.y, transform.position.z);
			}
			Pushed = true;
		}
	}
	#endregion

	public void Do_Wait() {
		MS = MonsterState.Wait;
	}
}
