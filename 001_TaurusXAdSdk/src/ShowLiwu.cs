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
        for (int i = 0; i < toshow.childCount; i++)
        {
            if (i % 5 == 0)
            {
                int _index = UnityEngine.Random.Range(0, liwu.childCount - 1);
                Transform gift = liwu.GetChild(_index);
                // Reparenting grows toshow.childCount while the loop runs, so moved gifts are also
                // visited.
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
