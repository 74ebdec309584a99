/*
 * The states, directions and kinds that the managers, the player and the monsters share.
 */

//게임 상태 (Start: 메인 메뉴)
public enum GameState { Start, Ready, Play, Pause, Over, Clear }

//스테이지 모드 (Normal, OneStage, Default는 같은 기본 모드)
public enum WaveState { Normal = 0, OneStage = 0, Default = 0, Endless, Jungle, RunMode }

//몬스터 상태 (Move는 0)
public enum MonsterState { Move = 0, Wait, Attacked, MeleeReady, MeleeAttack, RangeReady, RangeAttack, Charge, Dead }

public enum MonsterType { Warrior, Shielder, Thief, Wizard, Charger, Assassin, Named, Tanker, Stalker, Ghost }

public enum MonsterDirection { Left, Right }

public enum PlayerState { Stand, Move, Attack, Attacked, Miss, Dead }

public enum PlayerDirection { Right, Left }

public enum Direction { Right, Left }

public enum ItemState { Off, On }

public enum BulletState { Enemy, Friendly }

public enum BulletDirection { Left, Right }

//장비 종류 (EquipmentManager, ItemActive 순서)
public enum equipment_type { sword, armor, boots, shoulder }
