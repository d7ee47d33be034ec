/*
 * Component that adjusts a localized text, or the object around it, when the language changes
 * (the LocalizationOverrideExpand* subclasses set text, size, line spacing or position). The base
 * leaves everything as it is.
 */
using UnityEngine;

public class LocalizationOverrideExpand : MonoBehaviour
{
    public virtual void OnLanguageChange(SystemLanguage language, ILocalizationTextOverrideAble able)
    {
    }
}
