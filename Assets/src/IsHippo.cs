/*
 * Hides its GameObject as soon as the component starts.
 */
using UnityEngine;

public class IsHippo : MonoBehaviour
{
    void Start()
    {
        gameObject.SetActive(false);
    }

}
