/*
 * An object of a SafeObjectPool, told when it is taken back so it can reset itself.
 */
public interface IPoolAble
{
    void OnRecycled();
}
