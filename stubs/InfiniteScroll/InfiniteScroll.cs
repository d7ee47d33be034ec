// Stand-in for the InfiniteScroll UI asset (global InfiniteScroll): a recycling vertical list on a ScrollRect.
// The rows stack from the top of the ScrollRect's content with the heights that OnHeight gives; only the rows
// in view exist, made from the content's first child as template (kept hidden) and filled through OnFill as they
// come into view; rows that leave the view are kept for reuse. Reaching the top or the bottom end of a list
// longer than the view raises OnPull with that end.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class InfiniteScroll : MonoBehaviour
{
    public enum Direction { Top, Bottom }

    public event Action<int, GameObject> OnFill;
    public event Func<int, int> OnHeight;
    public event Action<Direction> OnPull;

    private readonly List<float> mTops = new List<float>(), mHeights = new List<float>();
    private readonly Dictionary<int, GameObject> mRows = new Dictionary<int, GameObject>();
    private readonly Stack<GameObject> mFree = new Stack<GameObject>();
    private float mHeight;
    private bool mAtTop = true, mAtBottom;
    private GameObject mTemplate;

    private ScrollRect Scroll { get { return GetComponent<ScrollRect>(); } }
    private Transform Content { get { var s = Scroll; return s != null && s.content != null ? s.content : transform; } }

    private float ViewHeight
    {
        get
        {
            var view = (Scroll != null ? Scroll.transform : transform) as RectTransform;
            return view != null && view.rect.height > 0 ? view.rect.height : Screen.height;
        }
    }

    private float Hidden { get { return mHeight - ViewHeight; } }

    /// <summary>How far down the list the view's top is.</summary>
    private float Offset
    {
        get { return Hidden > 0 && Scroll != null ? (1 - Mathf.Clamp01(Scroll.verticalNormalizedPosition)) * Hidden : 0; }
        set { if (Hidden > 0 && Scroll != null) Scroll.verticalNormalizedPosition = 1 - Mathf.Clamp01(value / Hidden); }
    }

    /// <summary>Shows a new list of count rows from its top.</summary>
    public void InitData(int count)
    {
        RecycleAll();
        Layout(count);
        if (Scroll != null) Scroll.verticalNormalizedPosition = 1;
        mAtTop = true;
        mAtBottom = false;
        UpdateVisible();
    }

    /// <summary>The list now has count rows, newCount of them added at the given end; the rows in view stay.</summary>
    public void ApplyDataTo(int count, int newCount, Direction direction)
    {
        float offset = Offset, before = mHeight;
        foreach (var index in mRows.Keys.ToList()) Recycle(index);
        Layout(count);
        Offset = direction == Direction.Top ? offset + mHeight - before : offset;
        UpdateVisible();
    }

    /// <summary>Empties the list.</summary>
    public void RecycleAll()
    {
        foreach (var index in mRows.Keys.ToList()) Recycle(index);
        Layout(0);
    }

    private void Update()
    {
        if (mTops.Count == 0) return;
        UpdateVisible();
        float position = Scroll != null ? Scroll.verticalNormalizedPosition : 1;
        bool top = Hidden > 0 && position >= 0.999f, bottom = Hidden > 0 && position <= 0.001f;
        if (top && !mAtTop && OnPull != null) OnPull(Direction.Top);
        if (bottom && !mAtBottom && OnPull != null) OnPull(Direction.Bottom);
        mAtTop = top;
        mAtBottom = bottom;
    }

    private void Layout(int count)
    {
        mTops.Clear();
        mHeights.Clear();
        float y = 0;
        for (int i = 0; i < count; i++)
        {
            float h = OnHeight != null ? OnHeight(i) : 0;
            mTops.Add(y);
            mHeights.Add(h);
            y += h;
        }
        mHeight = Math.Max(0, y);
        var content = Content as RectTransform;
        if (content != null && content != transform) content.sizeDelta = new Vector2(content.sizeDelta.x, mHeight);
    }

    private void UpdateVisible()
    {
        float from = Offset, to = from + ViewHeight;
        Func<int, bool> visible = i => i < mTops.Count && mTops[i] < to && mTops[i] + mHeights[i] > from;
        foreach (var index in mRows.Keys.ToList()) if (!visible(index)) Recycle(index);
        for (int i = 0; i < mTops.Count; i++)
        {
            if (!visible(i) || mRows.ContainsKey(i)) continue;
            var row = mFree.Count > 0 ? mFree.Pop() : Instantiate(Template(), Content, false);
            row.SetActive(true);
            var rt = row.transform as RectTransform;
            if (rt != null)
            {
                rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, -mTops[i]);
                rt.sizeDelta = new Vector2(rt.sizeDelta.x, mHeights[i]);
            }
            mRows[i] = row;
            if (OnFill != null) OnFill(i, row);
        }
    }

    private GameObject Template()
    {
        if (mTemplate == null && Content.childCount > 0)
        {
            mTemplate = Content.GetChild(0).gameObject;
            mTemplate.SetActive(false);
        }
        return mTemplate;
    }

    private void Recycle(int index)
    {
        mRows[index].SetActive(false);
        mFree.Push(mRows[index]);
        mRows.Remove(index);
    }
}
