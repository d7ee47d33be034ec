/*
 * Caches the localized Perfect, Good and Miss labels, Arabic-shaped when needed, so callers read
 * properties instead of looking up text each time.
 */
using UnityEngine;

public static class LocalizationCacheText
{
    public static string Prefect { get; private set; }
    public static string Good { get; private set; }
    public static string Miss { get; private set; }

    public static void OnLanguageChange(SystemLanguage language)
    {
        Prefect = SimpleLocalization.Instance.GetTextFixArabic("Perfect");
        Good = SimpleLocalization.Instance.GetTextFixArabic("Good");
        Miss = SimpleLocalization.Instance.GetTextFixArabic("Miss");
    }
}
