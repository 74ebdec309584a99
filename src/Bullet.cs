/*
 * A shot that a strike can deflect (the wizard's fireball, Minion_Wizard_Bullet). BoxMove,
 * ActiveSkill and Skill_DashAttack find it with GetComponent<Bullet>, read Friendly and lower
 * BulletHP; the subclass keeps the state itself.
 */
using UnityEngine;

public abstract class Bullet : MonoBehaviour
{
    //아군 총알(반사됨)인지
    public abstract bool Friendly { get; }
    public abstract int BulletHP { get; set; }
}
