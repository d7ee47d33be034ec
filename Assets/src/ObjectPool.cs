/*
 * Base of the object pools: idle objects wait on cacheStack, handed-out ones are kept in
 * activeList, and the factory makes a new object when the cache is empty. Recycle takes a
 * handed-out object back onto the cache (an object recycled twice is cached once). Spawn2Cache
 * creates objects ahead of use. Release drops the cached objects; the pools of engine objects
 * override it to destroy them.
 */
using System.Collections.Generic;

public abstract class ObjectPool<T>
{
    protected IObjectFactory<T> factory;
    protected Stack<T> cacheStack = new Stack<T>();
    protected List<T> activeList = new List<T>();

    public virtual T Allocate()
    {
        T obj = cacheStack.Count != 0 ? cacheStack.Pop() : factory.Create();
        activeList.Add(obj);
        return obj;
    }

    public virtual void Recycle(T obj)
    {
        if (activeList.Remove(obj))
        {
            cacheStack.Push(obj);
        }
    }

    public virtual void Release()
    {
        cacheStack.Clear();
    }

    public void Spawn2Cache(int count)
    {
        for (int i = 0; i < count; i++)
        {
            cacheStack.Push(factory.Create());
        }
    }
}
