/*
 * Positions and sizes a group header in the home scroll list from a GroupScrollElement and shows
 * how many crowns the group requires. Init and OnRecyle keep element.inited and the element's ui
 * link in step with this object; OnSpawn must run first because Init uses the cached
 * RectTransform.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageGroupUI : MonoBehaviour
{
    public LocalizationTextV2 requiredText;
    public LocalizationOverrideExpandText expandText;
    public int requiredCrownNum;
    public StageButtonUI stageButton;
    public GroupScrollElement element;
    public void OnSpawn()
    {
        expandText.onLanguageChangeAction = GetRequiredString;
        rectTransform = transform as RectTransform;
    }

    RectTransform rectTransform;
    public bool inited;

    public void Init(GroupScrollElement element)
    {
        requiredCrownNum = element.id;
        requiredText.Refresh();
        this.element = element;
        element.inited = true;
        element.ui = this;
        rectTransform.localPosition = new Vector2(14, element.top);
        // Height is top minus buttom, e.g. top -100 and buttom -400 give 300; the size is written
        // only when it changes.
        float height = element.top - element.buttom;
        if (rectTransform.sizeDelta.y != height)
            rectTransform.sizeDelta = new Vector2(1041, height);
        inited = true;
    }

    string GetRequiredString(string x)
    {
        return string.Format(x, requiredCrownNum);
    }

    public void OnRecyle()
    {
        element.inited = false;
        inited = false;
    }
}
