using UnityEngine;

/// <summary>
///     Represent a base class for localization components.
/// </summary>
public abstract class LocalizationComponent  : MonoBehaviour
{
    // Initialize the component.
    protected abstract void Initialize();

    // Update the components language.
    protected abstract void OnLanguageChange(SystemLanguage language);
    
    // Initialize and subscribe to language changes.
    private void Start()
    {
        Initialize();
        SimpleLocalization.Instance.AddListener(OnLanguageChange);
        if (SimpleLocalization.Instance.IsLoad)
        {
            OnLanguageChange(SimpleLocalization.Instance.Language);
        }
    }
    
    // Unsubscribe from language changes when destroyed.
    private void OnDestroy()
    {
        SimpleLocalization.RemoveListener(OnLanguageChange);
    }
}
