/*
 * Swaps a RectTransform's sizeDelta per language. It uses the first matching override, or else the
 * size captured in Initialize.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocalizationOverrideRectSize : LocalizationComponent {
    // Localization rect size overriden list.
    public List<LocalizationText.RectSizeMatch> overrideList = new List<LocalizationText.RectSizeMatch>();

    private Vector2 defaultSize;
    private RectTransform rectTransform;
    protected override void Initialize() {
        rectTransform = GetComponent<RectTransform>();
        // Captured at Start before any override is applied. It is the authored size that languages
        // without an override fall back to.
        defaultSize = rectTransform.sizeDelta;
    }
    
    // Update the rect size.
    protected override void OnLanguageChange(SystemLanguage language)
    {
        Vector2 s = defaultSize;
        foreach (var item in overrideList) {
            if (item.language == language) {
                s = item.rectSize;
                break;
            }
        }

        rectTransform.sizeDelta = s;
    }
}
