/*
 * Keeps this RectTransform's size equal to the target's size plus 100 by 50, so a 200x80 target
 * gives 300x130.
 */
using UnityEngine;

public class CopyTargetSize : MonoBehaviour
{
    public RectTransform target;
    RectTransform myT;
    Vector2 size;

    void Start()
    {
        myT = this.transform as RectTransform;

        size = target.sizeDelta;
        myT.sizeDelta = size + new Vector2(100, 50);
    }

    void Update()
    {
        // The size is written only when the target's sizeDelta changes.
        if(target.sizeDelta != size)
        {
            size = target.sizeDelta; 
            myT.sizeDelta = size + new Vector2(100, 50);
        }
    }
}
