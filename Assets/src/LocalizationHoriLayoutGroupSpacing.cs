/*
 * Sets a HorizontalLayoutGroup's spacing per language. The first overrideList entry that matches
 * the language wins. defaultSpacing applies when no entry matches or the list is null.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///     Represent a localization component for HorizontalLayoutGroup spacing.
/// </summary>
public class LocalizationHoriLayoutGroupSpacing : LocalizationComponent {
    // Localization spacing overriden list.
    public Pairs[] overrideList;
    public HorizontalLayoutGroup layout;
    public float defaultSpacing = 50;
    // Update the layout spacing.
    protected override void OnLanguageChange(SystemLanguage language)
    {
        if (overrideList != null)
        {
            foreach (var pair in overrideList)
            {
                if (language == pair.language)
                {
                    layout.spacing = pair.spacing;
                    // Returning skips the default below. If a language appears twice, only its
                    // first entry applies.
                    return;
                }
            }
        }
        layout.spacing = this.defaultSpacing;
    }

    protected override void Initialize(){
    }

    [System.Serializable()]
    public struct Pairs{
        public SystemLanguage language;
        public float spacing;
    }
}
