/*
 * Holds one shared set of object pools for death, break, coin, jackpot and gun smoke effects and
 * for ten monster kinds, reached through the static GetInstance. Awake claims the singleton slot,
 * and Start replaces each initial pool with one built from a size and a factory delegate. The
 * factory instantiates the prefab and hands the new object its owning pool through Create. Callers
 * such as Monster.OnDead pop objects from these pools, which hold only the empty initial pools
 * until this Start has run.
 */
using UnityEngine;

public class ObjectPoolManager : MonoBehaviour {
	/// <summary>
	/// Set in Awake and cleared in that manager's OnDestroy; GetInstance returns null before the
	/// first Awake and after its destruction.
	/// </summary>
	static ObjectPoolManager singleton;

	#region Effect
	public Eff_Dead DeadPrefab;
	public Eff_Dead BreakPrefab;
	//CoinEffect
	public Eff_Dead GoldPrefab;
	public Eff_Dead JackPotGoldPrefab;
	public Eff_Dead GunSmokePrefab;
	#endregion

	#region Monster
	//Warrior
	public Pool_Monster Obj_Warrior;
	public Pool_Monster Obj_Thief;
	public Pool_Monster Obj_Shielder;
	public Pool_Monster Obj_Wizard;
	public Pool_Monster Obj_Charger;
	public Pool_Monster Obj_Assassin;
	public Pool_Monster Obj_Named;
	public Pool_Monster Obj_Tanker;
	public Pool_Monster Obj_Stalker;
	public Pool_Monster Obj_Ghost;
	#endregion

	#region Effect
	/// <summary>
	/// Field initializers give every pool a value before Start replaces it, so the fields are never
	/// null.
	/// </summary>
	public ObjectPool<PoolableObject> DeadEffPool = new ObjectPool<PoolableObject>();
	public ObjectPool<PoolableObject> BreakEffPool = new ObjectPool<PoolableObject>();

	public ObjectPool<PoolableObject> GoldPool = new ObjectPool<PoolableObject>();
	public ObjectPool<PoolableObject> JackPotGoldPool = new ObjectPool<PoolableObject>();
	public ObjectPool<PoolableObject> GunSmokePool = new ObjectPool<PoolableObject>();
	#endregion

	#region Monster
	public ObjectPool<PoolableObject> WarriorPool = new ObjectPool<PoolableObject>();
	public ObjectPool<PoolableObject> ThiefPool = new ObjectPool<PoolableObject>();
	public ObjectPool<PoolableObject> ShielderPool = new ObjectPool<PoolableObject>();
	public ObjectPool<PoolableObject> WizardPool = new ObjectPool<PoolableObject>();
	public ObjectPool<PoolableObject> ChargerPool = new ObjectPool<PoolableObject>();
	public ObjectPool<PoolableObject> AssassinPool = new ObjectPool<PoolableObject>();
	public ObjectPool<PoolableObject> NamedPool = new ObjectPool<PoolableObject>();
	public ObjectPool<PoolableObject> TankerPool = new ObjectPool<PoolableObject>();
	public ObjectPool<PoolableObject> StalkerPool = new ObjectPool<PoolableObject>();
	public ObjectPool<PoolableObject> GhostPool = new ObjectPool<PoolableObject>();
	#endregion

	public static ObjectPoolManager GetInstance() {
		return singleton;
	}

	void Awake() {
		// A second manager destroys its own GameObject and leaves the first as the singleton.
		if(singleton != null && singleton != this)
			Destroy(gameObject);
		else
			singleton = this;
	}

	void Start() {
		#region Effect		
		// Sizes differ per pool: 7 death effects, 3 break, 6 coin, 2 jackpot and 4 gun smoke.
		DeadEffPool = new ObjectPool<PoolableObject>(7, delegate {
			var newObject = Instantiate(DeadPrefab) as Eff_Dead;
			// The delegate reads the DeadEffPool field when it is invoked, so Create receives the
			// pool built on this line rather than the initial one; copying this block for a new
			// pool means changing both the field and the prefab.
			newObject.Create(DeadEffPool);
			return newObject;
		});
		DeadEffPool.Allocate();

		BreakEffPool = new ObjectPool<PoolableObject>(3, delegate {
			var newObject = Instantiate(BreakPrefab) as Eff_Dead;
			newObject.Create(BreakEffPool);
			return newObject;
		});
		BreakEffPool.Allocate();

		GoldPool = new ObjectPool<PoolableObject>(6, delegate {
			var newObject = Instantiate(GoldPrefab) as Eff_Dead;
			newObject.Create(GoldPool);
			return newObject;
		});
		GoldPool.Allocate();

		JackPotGoldPool = new ObjectPool<PoolableObject>(2, delegate {
			var newObject = Instantiate(JackPotGoldPrefab) as Eff_Dead;
			newObject.Create(JackPotGoldPool);
			return newObject;
		});
		JackPotGoldPool.Allocate();

		GunSmokePool = new ObjectPool<PoolableObject>(4, delegate {
			var newObject = Instantiate(GunSmokePrefab) as Eff_Dead;
			newObject.Create(GunSmokePool);
			return newObject;
		});
		GunSmokePool.Allocate();
		#endregion

		#region Monster
		WarriorPool = new ObjectPool<PoolableObject>(8, delegate {
			// Each monster pool is sized 8 and its instances are cast to Pool_Monster; a prefab
			// that is not a Pool_Monster yields null from the as cast.
			var newObject = Instantiate(Obj_Warrior) as Pool_Monster;
			newObject.Create(WarriorPool);
			return newObject;
		});
		WarriorPool.Allocate();

		ThiefPool = new ObjectPool<PoolableObject>(8, delegate {
			var newObject = Instantiate(Obj_Thief) as Pool_Monster;
			newObject.Create(ThiefPool);
			return newObject;
		});
		ThiefPool.Allocate();

		ShielderPool = new ObjectPool<PoolableObject>(8, delegate {
			var newObject = Instantiate(Obj_Shielder) as Pool_Monster;
			newObject.Create(ShielderPool);
			return newObject;
		});
		ShielderPool.Allocate();

		WizardPool = new ObjectPool<PoolableObject>(8, delegate {
			var newObject = Instantiate(Obj_Wizard) as Pool_Monster;
			newObject.Create(WizardPool);
			return newObject;
		});
		WizardPool.Allocate();

		ChargerPool = new ObjectPool<PoolableObject>(8, delegate {
			var newObject = Instantiate(Obj_Charger) as Pool_Monster;
			newObject.Create(ChargerPool);
			return newObject;
		});
		ChargerPool.Allocate();

		AssassinPool = new ObjectPool<PoolableObject>(8, delegate {
			var newObject = Instantiate(Obj_Assassin) as Pool_Monster;
			newObject.Create(AssassinPool);
			return newObject;
		});
		AssassinPool.Allocate();

		NamedPool = new ObjectPool<PoolableObject>(8, delegate {
			var newObject = Instantiate(Obj_Named) as Pool_Monster;
			newObject.Create(NamedPool);
			return newObject;
		});
		NamedPool.Allocate();

		TankerPool = new ObjectPool<PoolableObject>(8, delegate {
			var newObject = Instantiate(Obj_Tanker) as Pool_Monster;
			newObject.Create(TankerPool);
			return newObject;
		});
		TankerPool.Allocate();

		StalkerPool = new ObjectPool<PoolableObject>(8, delegate {
			var newObject = Instantiate(Obj_Stalker) as Pool_Monster;
			newObject.Create(StalkerPool);
			return newObject;
		});
		StalkerPool.Allocate();

		GhostPool = new ObjectPool<PoolableObject>(8, delegate {
			var newObject = Instantiate(Obj_Ghost) as Pool_Monster;
			newObject.Create(GhostPool);
			return newObject;
		});
		GhostPool.Allocate();
		#endregion
	}

	void OnDestroy() {
		// Disposes the death, break and coin pools, then clears singleton if it is this manager, so
		// later GetInstance calls return null.
		DeadEffPool.Dispose();
		BreakEffPool.Dispose();
		GoldPool.Dispose();
		if(singleton == this)
			singleton = null;
	}
}
