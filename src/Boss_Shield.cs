/*
 * Shield whose hit points reset from Boss.ShieldHP when shown; at 0 it ends the heal, stuns the
 * boss and hides itself.
 */
using UnityEngine;

public class Boss_Shield : MonoBehaviour
{
    public Boss Boss;

    private int _HP;

    void OnEnable()
    {
        _HP = Boss.ShieldHP;
    }

    public int HP
    {
        get { return _HP; }
        set
        {
            // Capped at 10, the value Boss gives ShieldHP.
            _HP = Mathf.Clamp(value, 0, 10);
            if (_HP <= 0)
            {
                Boss.HealMode = false;
                Boss.Stun = true;
                Boss.MS = MonsterState.Wait;

                Boss.Eff_ShieldBreak.Play();

                Boss.Shield.SetActive(false);
            }
        }
    }

}
