/*
 * A pool of reusable components (effects and monsters, see ObjectPoolManager). The factory makes
 * one object and hands it its pool through PoolableObject.Create, which leaves it inactive.
 * Allocate makes count of them up front; PopObject hands one out active, making a new one when
 * the pool is empty; PushObject deactivates an object and takes it back; Dispose destroys the
 * objects the pool still holds.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool<T> where T : Component
{
    int count;
    System.Func<T> factory;
    Stack<T> objects = new Stack<T>();

    public ObjectPool()
    {
    }

    public ObjectPool(int count, System.Func<T> factory)
    {
        this.count = count;
        this.factory = factory;
    }

    public void Allocate()
    {
        for (int i = 0; i < count; i++)
        {
            objects.Push(factory());
        }
    }

    public T PopObject()
    {
        T obj = objects.Count > 0 ? objects.Pop() : factory();
        obj.gameObject.SetActive(true);
        return obj;
    }

    public void PushObject(T obj)
    {
        obj.gameObject.SetActive(false);
        objects.Push(obj);
    }

    public void Dispose()
    {
        while (objects.Count > 0)
        {
            Object.Destroy(objects.Pop().gameObject);
        }
    }
}
