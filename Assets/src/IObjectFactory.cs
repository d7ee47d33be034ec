/*
 * Creates the objects of an ObjectPool.
 */
public interface IObjectFactory<T>
{
    T Create();
}
