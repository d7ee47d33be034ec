/*
 * Hides this object once the stage button list's anchored y reaches hideAndShowValue and shows it
 * again when y falls below it; the show flag keeps SetActive from being called on every scroll
 * event. With the default 120, y of 130 hides it and y of 119 shows it.
 */
using UnityEngine;
using UnityEngine.UI;

public class DotlineControl : MonoBehaviour
{
    [SerializeField]
    private RectTransform stageButtonParentNode;

    private bool show = true;
    public float hideAndShowValue = 120;
    /// <summary>
    /// The Vector2 argument is not read; the decision rests on the parent node's anchored position
    /// alone.
    /// </summary>
    public void OnScrollRectValueChanged(Vector2 v2)
    {
        if (show)
        {
            if (stageButtonParentNode.anchoredPosition.y >= hideAndShowValue)
            {
                show = false;
                gameObject.SetActive(false);
            }
        }
        else
        {
            if (stageButtonParentNode.anchoredPosition.y < hideAndShowValue)
            {
                show = true;
                gameObject.SetActive(true);
            }
        }
    }
}
