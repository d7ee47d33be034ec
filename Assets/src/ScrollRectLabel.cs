/*
 * Keeps a label aligned with a followed object inside a scroll view and pins it to the top edge
 * once it would cross it. While pinned, the view rect shrinks by the label's height and the
 * content shifts by the same amount, and both are undone when the label drops back. Work happens
 * in LateUpdate only after OnValueChange flags it, and the last drag event from OnDrag is reused
 * to restart the ScrollRect's drag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScrollRectLabel : MonoBehaviour, IDragHandler
{
    public RectTransform follow;
    public RectTransform viewRect;
    public RectTransform defaultViewRect;
    public RectTransform contentRect;
    public RectTransform rectTransform;
    public bool disableOneFrame;
    private Camera mainCamera;
    public ScrollRect scrollRect;
    public bool outRect = false;

    private Vector2 contentSize;
    private Vector2 contentLocalPosition;

    [System.NonSerialized]
    public Vector3[] contentFourCornersArray = new Vector3[4];
    public Vector3[] defaultcontentFourCornersArray = new Vector3[4];

    private void Awake()
    {
        mainCamera = Camera.main;
    }

    private void Start()
    {
        contentSize = defaultViewRect.sizeDelta;
        contentLocalPosition = defaultViewRect.localPosition;
        defaultViewRect.GetLocalCorners(defaultcontentFourCornersArray);
    }

    bool _update = true;
    private void LateUpdate()
    {
        if (!_update)
            return;
        // Runs once per flag, so the label only moves after a value change.
        _update = false;


        contentSize = defaultViewRect.sizeDelta;
        contentLocalPosition = defaultViewRect.localPosition;
        defaultViewRect.GetLocalCorners(defaultcontentFourCornersArray);
        Vector2 ab = RectTransformUtility.WorldToScreenPoint(mainCamera, follow.position);
        Vector2 localAB = Vector2.zero;
        // The follow position goes to screen space and then into defaultViewRect's local space;
        // corner 1 from GetLocalCorners is the top-left, so its y is the top edge.
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(defaultViewRect, ab, mainCamera, out localAB))
        {
            // For example, with top 400 and label height 60, a point at y 350 reaches 410, so the
            // label is pinned at 340.
            if (localAB.y + rectTransform.sizeDelta.y >= defaultcontentFourCornersArray[1].y)
            {

                if (!outRect)
                {
                    viewRect.sizeDelta = contentSize - new Vector2(0, rectTransform.sizeDelta.y);
                    // With a centred pivot, moving down by half the height keeps the bottom edge
                    // in place while the top drops by the full height.
                    viewRect.localPosition = contentLocalPosition - new Vector2(0, rectTransform.sizeDelta.y / 2);
                    contentRect.anchoredPosition += new Vector2(0, rectTransform.sizeDelta.y);
                    // Re-bases the drag on the shifted content so an ongoing drag continues from
                    // there.
                    if (eventData != null) scrollRect.OnBeginDrag(eventData);
                    localAB.y = defaultcontentFourCornersArray[1].y - rectTransform.sizeDelta.y;
                    outRect = true;
                    rectTransform.localPosition = localAB;
                }
            }
            else
            {
                if (outRect)
                {
                    viewRect.sizeDelta = contentSize;
                    viewRect.localPosition = contentLocalPosition;
                    outRect = false;
                    contentRect.anchoredPosition -= new Vector2(0, rectTransform.sizeDelta.y);
                    if (eventData != null) scrollRect.OnBeginDrag(eventData);
                }

                rectTransform.localPosition = localAB;
            }

        }
    }

    public void OnValueChange(Vector2 v)
    {
        // Skips exactly one value change, then clears itself.
        if (disableOneFrame)
        {
            disableOneFrame = false;
            return;
        }
        _update = true;
    }

    PointerEventData eventData;
    public void OnDrag(PointerEventData eventData)
    {
        this.eventData = eventData;
    }
}
