/*
 * Object pools built on the ObjectPool base, which keeps idle objects on cacheStack and handed-out
 * ones in activeList. GameObjectPool and MonoObjectPool create prefab instances under a root,
 * inactive. They activate instances on Allocate, and on Recycle they reparent them to the root and
 * deactivate them. PureObjectPool hands itself to its factory method so created objects can hold
 * their pool and recycle themselves. MonoObjectPoolAble instances get a callback that returns them
 * to their MonoObjectPool.
 */
using System;
using UnityEngine;

public class GameObjectPool : ObjectPool<GameObject>
{
    protected GameObject prefab;
    protected Transform root;

    public GameObjectPool(GameObject prefab, Transform root)
    {
        this.prefab = prefab;
        this.root = root;

        factory = new CustomObjectFactory<GameObject>(FactoryMethod);
    }

    private GameObject FactoryMethod()
    {
        var obj = GameObject.Instantiate(prefab, root) as GameObject;
        obj.SetActive(false);
        return obj;
    }

    public override GameObject Allocate()
    {
        var obj = base.Allocate();

        obj.SetActive(true);

        return obj;
    }
    /// <summary>
    /// Hands out an object without activating it, leaving activation to the caller.
    /// </summary>
    public GameObject AllocateDontActive()
    {
        return base.Allocate();
    }

    public GameObject Allocate(Vector3 pos, Quaternion rotation)
    {
        var obj = base.Allocate();
        obj.transform.position = pos;
        obj.transform.rotation = rotation;
        obj.SetActive(true);
        return obj;
    }

    /// <summary>
    /// SetParent with false keeps local values rather than world position; the parent is touched
    /// only when the object has moved elsewhere.
    /// </summary>
    public override void Recycle(GameObject obj)
    {
        base.Recycle(obj);
        if (obj.transform.parent != root)
        {
            obj.transform.SetParent(root, false);
        }
        obj.SetActive(false);
    }

    /// <summary>
    /// Destroys only cached objects; anything still allocated stays alive.
    /// </summary>
    public override void Release()
    {
        while (cacheStack.Count != 0)
        {
            GameObject.Destroy(cacheStack.Pop());
        }
    }
}

public class PureObjectPool<T> : ObjectPool<T>
{
    Action<PureObjectPool<T>, T> recycleAction;

    /// <summary>
    /// The factory receives this pool, so each created object can be given a reference back to it;
    /// recycleAction runs after every Recycle.
    /// </summary>
    public PureObjectPool(Func<PureObjectPool<T>, T> factoryMethod, Action<PureObjectPool<T>, T> recycleAction = null)
    {
        factory = new PostPoolCustomObjectFactory<T>(factoryMethod, this);
        this.recycleAction = recycleAction;
    }

    public override void Recycle(T obj)
    {
        base.Recycle(obj);
        if (recycleAction != null)
        {
            recycleAction(this, obj);
        }
    }
    /// <summary>
    /// Caution ! This is a very expensive operation << O(n) >>
    /// </summary>
    public void RecycleAll()
    {
        // Always takes the first active object, so the loop ends only if base Recycle removes that
        // object from activeList.
        while (activeList.Count != 0)
        {
            Recycle(activeList[0]);
        }
    }
}

public class MonoObjectPool<T> : ObjectPool<T> where T : MonoObjectPoolAble
{
    protected GameObject prefab;
    protected Transform root;
    public event Action<T> onRecycleAction;

    /// <summary>
    /// Prewarms the pool with count inactive instances pushed onto the cache; zero prewarms none.
    /// </summary>
    public MonoObjectPool(GameObject prefab, Transform root, int count = 0)
    {
        this.prefab = prefab;
        this.root = root;

        factory = new CustomObjectFactory<T>(FactoryMethod);
        for (int i = 0; i != count; i++)
        {
            var o = factory.Create();
            cacheStack.Push(o);
        }
    }
    private T FactoryMethod()
    {
        var obj = GameObject.Instantiate(prefab, root) as GameObject;
        obj.SetActive(false);
        var comp = obj.GetComponent<T>();
        // Lets the component return itself to this pool through MonoObjectPoolAble.Recycle.
        comp.actRecycle = () =>
        {
            Recycle(comp);
        };
        return comp;
    }

    public override T Allocate()
    {
        var obj = base.Allocate();

        obj.gameObject.SetActive(true);

        return obj;
    }

    public override void Recycle(T obj)
    {
        base.Recycle(obj);

        if (obj.transform.parent != root)
        {
            obj.transform.SetParent(root, false);
        }

        obj.gameObject.SetActive(false);

        if (onRecycleAction != null)
        {
            onRecycleAction(obj);
        }
    }

    public override void Release()
    {
        // Returns every allocated object to the cache first, so Release destroys all instances the
        // pool knows of.
        RecycleAll();

        while (cacheStack.Count != 0)
        {
            GameObject.Destroy(cacheStack.Pop().gameObject);
        }
    }
    /// <summary>
    /// Caution ! This is a very expensive operation << O(n) >>
    /// </summary>
    public void RecycleAll()
    {
        while (activeList.Count != 0)
        {
            Recycle(activeList[0]);
        }
    }
}


public class MonoObjectPoolAble : MonoBehaviour
{
    public Action actRecycle;
    /// <summary>
    /// Does nothing when the object did not come from a MonoObjectPool, since only that factory
    /// sets actRecycle.
    /// </summary>
    public void Recycle()
    {
        if (actRecycle != null)
        {
            actRecycle();
        }
    }
}
