/*
 * Show and Close switch the referenced canvas and this component on or off together.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlockRaycastPanel : MonoBehaviour
{
    public Canvas canvas;

    public void Show()
    {
        enabled = true;
        canvas.enabled = true;
    }
    public void Close()
    {
        enabled = false;
        canvas.enabled = false;
    }
}
