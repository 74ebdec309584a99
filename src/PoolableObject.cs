using UnityEngine;

public class PoolableObject : MonoBehaviour
{
    //오브젝트 풀
    protected ObjectPool<PoolableObject> pPool;

    //소속된 풀에 스스로를 등록
    public virtual void Create(ObjectPool<PoolableObject> pool)
    {
        pPool = pool;
        gameObject.SetActive(false);
    }

    //오브젝트를 소속된 풀에 즉시 반환
    public virtual void Dispose()
    {
        pPool.PushObject(this);
    }

    //오브젝트 활성화
    //초기화 코드 구현용으로 대체될 수 있으며(Override)
    //직접 호출하거나 타이머에 의해 호출 할 수 있다.
    public virtual void _OnEnableContents()
    {  

    }

    //오브젝트 비활성화
    //초기화 코드 구현용으로 대체될 수 있으며(Override)
    //직접 호출하거나 타이머에 의해 호출 할 수 있다.
    public virtual void _OnDisableContents()
    {

    }

}
