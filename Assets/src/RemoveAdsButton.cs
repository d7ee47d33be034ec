/*
 * Disables its button and fires onRemovePopAdSuccess once the facade reports pop-up ads removed,
 * checking when enabled and polling every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class RemoveAdsButton : MonoBehaviour
{
    private Button button;
    public bool remove;
    public UnityEvent onRemovePopAdSuccess;
    private void Awake()
    {
        button = GetComponent<Button>();
    }

    private void OnEnable()
    {
        if (Facade.Instance.RemovePopAds)
        {
            button.interactable = false;
            onRemovePopAdSuccess.Invoke();
        }
    }

    void Update()
    {
        // remove holds the last state seen, so the event fires only when the flag changes to true,
        // not on every frame.
        if (Facade.Instance.RemovePopAds != remove)
        {
            remove = Facade.Instance.RemovePopAds;
            button.interactable = !remove;
            if (remove)
            {
                onRemovePopAdSuccess.Invoke();
            }
        }
    }
}
