/*
 * Editor helper, run from the Show context menu, that moves random gifts from liwu next to every
 * fifth child of toshow.
 */
using System;
using UnityEngine;

public class ShowLiwu : MonoBehaviour
{
    public Transform liwu;
    public Transform toshow;

    [ContextMenu("Show")]
    public void test()
    {
        int count = toshow.childCount;
        for (int i = 0; i < count; i++)
        {
            if (i % 5 == 0 && liwu.childCount > 0)
            {
                int _index = UnityEngine.Random.Range(0, liwu.childCount);
                Transform gift = liwu.GetChild(_index);
                // Reparenting grows toshow.childCount while the loop runs; the bound is taken
                // beforehand, so moved gifts are not visited.
                gift.SetParent(toshow);
                // A value of 0 or 1 places the gift 2.5 units left or right.
                switch (UnityEngine.Random.Range(0, 2))
                {
                    case 0:
                        gift.position = toshow.GetChild(i).position + new Vector3(-2.5f, .0f, .0f);
                        break;
                    case 1:
                        gift.position = toshow.GetChild(i).position + new Vector3(2.5f, .0f, .0f);
                        break;
                }
            }
        }
    }
}
