/*
 * Switches its own particle object off at start while the store panel is active, and on otherwise.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class PasystemManger : MonoBehaviour
{
    void Start()
    {
        if (Facade.Instance.StorePanelActive())
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
        }
    }
}
