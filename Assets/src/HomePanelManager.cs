/*
 * Slides the dotted-line object vertically with the y of the passed Vector2: y 0 puts it at 21.8,
 * y 1 at 2.8.
 */
using UnityEngine;

public class HomePanelManager : MonoBehaviour
{
    public RectTransform StageList;

    public GameObject Dotlines;

    public void OnValueChange(Vector2 UpOrDown)
    {
        Dotlines.transform.position = new Vector3(0, 21.8f - UpOrDown.y * 19f, 0);
    }
}
