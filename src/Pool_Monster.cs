/*
 * Monster object kept in an object pool; it passes Unity's enable and disable callbacks to the
 * pool hooks and parks itself at (10, 10, 0) when it is returned.
 */
using UnityEngine;

public class Pool_Monster : PoolableObject
{
    [HideInInspector]
    public Transform tm;

    [HideInInspector]
    public Rigidbody2D rb2D;

    public override void Create(ObjectPool<PoolableObject> pool)
    {
        base.Create(pool);
    }

    public override void Dispose()
    {
        base.Dispose();
        // Moved only after being pushed back to the pool.
        transform.position = new Vector3(10, 10, 0);
    }

    public override void _OnEnableContents()
    {
        base._OnEnableContents();
    }

    public override void _OnDisableContents()
    {
        base._OnDisableContents();
    }

    private void OnEnable()
    {
        _OnEnableContents();
    }

    private void OnDisable()
    {
        _OnDisableContents();
    }
}
