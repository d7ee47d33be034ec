/*
 * Factories that create pooled objects by default construction, a supplied delegate, or a delegate
 * that also receives its PureObjectPool. SafeObjectPool uses default construction and calls
 * OnRecycled on each object it takes back. SafeObjectPoolManager exposes one lazily created pool
 * per type T through static Allocate and Recycle.
 */
using System;


public class DefaultObjectFactory<T> : IObjectFactory<T> where T : new()
{
    public T Create()
    {
        return new T();
    }
}

public class CustomObjectFactory<T> : IObjectFactory<T>
{
    protected Func<T> factoryMethod;

    public CustomObjectFactory(Func<T> factoryMethod)
    {
        this.factoryMethod = factoryMethod;
    }

    public T Create()
    {
        return factoryMethod();
    }
}


public class PostPoolCustomObjectFactory<T> : IObjectFactory<T>
{
    private Func<PureObjectPool<T>, T> factoryMethod;

    private PureObjectPool<T> pool;

    public PostPoolCustomObjectFactory(Func<PureObjectPool<T>, T> factoryMethod, PureObjectPool<T> pool)
    {
        this.factoryMethod = factoryMethod;
        this.pool = pool;
    }

    public T Create()
    {
        return factoryMethod(pool);
    }
}


public class SafeObjectPool<T> : ObjectPool<T> where T : IPoolAble, new()
{
    public SafeObjectPool()
    {
        this.factory = new DefaultObjectFactory<T>();
    }

    public override void Recycle(T obj)
    {
        base.Recycle(obj);
        obj.OnRecycled();
    }
}

public class SafeObjectPoolManager<T> where T : IPoolAble, new()
{
    /// <summary>
    /// Created on first access, so each closed type T gets its own single manager and pool.
    /// </summary>
    static SafeObjectPoolManager<T> instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new SafeObjectPoolManager<T>();
            }
            return m_Instance;
        }
    }
    static SafeObjectPoolManager<T> m_Instance;

    public static T Allocate()
    {
        return instance.pool.Allocate();
    }

    /// <summary>
    /// Recycling goes through SafeObjectPool, so the object's OnRecycled runs after the base pool
    /// takes it back.
    /// </summary>
    public static void Recycle(T target)
    {
        instance.pool.Recycle(target);
    }

    SafeObjectPool<T> pool = new SafeObjectPool<T>();
}
