/*
 * Shared asset that adjusts a localized text when the language changes (LocalizationOverrideFont
 * picks the font). The base leaves the text as it is.
 */
using UnityEngine;

public class LocalizationOverrideConfig : ScriptableObject
{
    public virtual void OnLanguageChange(SystemLanguage language, ILocalizationTextOverrideAble able)
    {
    }
}
