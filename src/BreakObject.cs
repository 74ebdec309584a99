/*
 * When an object tagged Player enters this trigger, a pooled break effect is placed at this
 * object's x and y with z 1, and this object is destroyed.
 */
using UnityEngine;

public class BreakObject : MonoBehaviour
{
    public GameObject Eff_Dead;

    private void OnTriggerEnter(Collider other)
    {
        if(other.transform.tag == "Player")
        {
            Eff_Dead Dead = ObjectPoolManager.GetInstance().BreakEffPool.PopObject() as Eff_Dead;
            Dead.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, 1.0f);
            Destroy(this.gameObject);
        }
    }
}
