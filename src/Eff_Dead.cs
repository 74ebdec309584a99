/*
 * A pooled effect (death, break, coin, jackpot and gun smoke, see ObjectPoolManager): each time
 * its pool hands it out it shows for LifeTime seconds, then returns itself to the pool.
 */
using System.Collections;
using UnityEngine;

public class Eff_Dead : PoolableObject
{
    //풀로 돌아가기까지의 시간
    public float LifeTime = 1f;

    private void OnEnable()
    {
        StartCoroutine("ReturnToPool");
    }

    IEnumerator ReturnToPool()
    {
        yield return new WaitForSeconds(LifeTime);
        Dispose();
    }
}
