/*
 * Calls action when Escape (the Android back button) is pressed while this object is active, so a
 * panel's back button can answer the hardware key.
 */
using UnityEngine;
using UnityEngine.Events;

public class EscapeListener : MonoBehaviour
{
    public UnityEvent action = new UnityEvent();

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            action.Invoke();
        }
    }
}
