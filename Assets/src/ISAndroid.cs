/*
 * Hides its GameObject as soon as the component starts.
 */
using UnityEngine;

public class ISAndroid : MonoBehaviour
{
    void Start()
    {
        gameObject.SetActive(false);
    }
}
