/*
 * A MonoBehaviour of which the game uses one instance, reached through Instance. The first access
 * takes the one that a scene holds (AWSNetManager is an object of the Setup scene, with its
 * inspector values), or else creates it on a new persistent GameObject named after the type (so
 * its Awake runs then); later accesses return that instance until it is destroyed.
 */
using UnityEngine;

public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T m_Instance;

    public static T Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = FindObjectOfType<T>();
            }
            if (m_Instance == null)
            {
                GameObject go = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(go);
                m_Instance = go.AddComponent<T>();
            }
            return m_Instance;
        }
    }
}
