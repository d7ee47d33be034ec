/*
 * Places target at the local point of rt that matches a screen position, using the main camera: a
 * fixed point when enabled, and the mouse position on each left click.
 */
using UnityEngine;

public class ScreenPoint2UIPositionTest : MonoBehaviour
{
    public RectTransform rt;
    public RectTransform target;
    public Canvas canvs;
    private void OnEnable()
    {
        // Assigns the main camera to the canvas before converting, so both use the same camera.
        canvs.worldCamera = Camera.main;
        Vector2 localPoint;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, new Vector2(540, 960), Camera.main, out localPoint);
        target.localPosition = localPoint;
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Debug.Log(Input.mousePosition);
            Vector2 localPoint;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, Input.mousePosition, Camera.main, out localPoint);
            target.localPosition = localPoint;
        }
    }
}
