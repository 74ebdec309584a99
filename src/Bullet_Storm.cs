/*
 * Skill 3's storm (ActiveSkill.OnSkillOn). Switched on at the player, it flies in direction MD,
 * which the skill sets when cast, and strikes each enemy it meets as the player's strike does
 * (Attacked, HP down by the attack power, combo up). Past Range from where it started it switches
 * itself off. Its children Eff_Strom, Eff_Shuriken, Eff_Wave and Eff_CannonBall are the skins'
 * looks (GameManager.StanceCheck).
 */
using UnityEngine;

public class Bullet_Storm : MonoBehaviour
{
    public GameManager GM;
    public MonsterDirection MD;
    public float Speed = 20f;
    public float Range = 12f;

    Vector3 StartPos;

    void OnEnable()
    {
        StartPos = GM.Player.transform.position;
        transform.position = StartPos;
    }

    void Update()
    {
        float dir = MD == MonsterDirection.Right ? 1f : -1f;
        transform.position += new Vector3(dir * Speed * Time.deltaTime, 0, 0);

        //사거리를 벗어나면 꺼짐
        if (Mathf.Abs(transform.position.x - StartPos.x) > Range)
        {
            gameObject.SetActive(false);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Enemy")
        {
            Monster M = other.GetComponent<Monster>();
            if (M != null)
            {
                M.MS = MonsterState.Attacked;
                M.HP -= GM.PM.AttackPower;
                GM.Combo += 1;
            }
        }
    }
}
