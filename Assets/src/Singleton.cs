/*
 * Holds one shared T, created by Activator.CreateInstance when the generic class initialises.
 */
using UnityEngine;

public class Singleton<T> 
{


    public static T Instance { 
        get { return ms_instance; } 
    }

    protected static readonly T ms_instance = System.Activator.CreateInstance<T>();

    protected Singleton() { }

    public virtual void Init() { }
}
