/*
 * Shows a tap-to-continue prompt and resumes play when it is clicked. Each time the prompt is
 * enabled, its marker `point` is placed in one of two ways, depending on the kind of stage
 * controller. For a BreakLineStageController it goes to a fixed left or right slot; otherwise it
 * goes just below the controller's on-screen position. The prompt colours are then set to black or
 * white from the current stage's chinesestyle flag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ContinueWherePlayerInput : MonoBehaviour, IPointerClickHandler
{
    public Transform point;
    public RectTransform rt;
    Camera main;
    bool inited;
    public Canvas canvas;
    public Image tapto;
    public Text taptos;

    /// <summary>
    /// After calling Continue, the prompt deactivates itself, so the next activation runs OnEnable
    /// again and repositions the marker.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        Facade.Instance.Continue();
        this.gameObject.SetActive(false);
    }
    public void ONShuimo()
    {
        tapto.color =Color.black; taptos.color = Color.black;
    }
    void OnEnable()
    {
        // Camera.main is looked up only on the first enable, and that same camera is given to the
        // canvas and used for the projections below.
        if (!inited)
        {
            inited = true;
            main = Camera.main;
            canvas.worldCamera =main;
        }
        if (Facade.Instance.stageController is BreakLineStageController)
        {
            // x is l_r times 251: l_r = -1 puts the marker at (-251, -220), and l_r = 1 puts it at
            // (251, -220).
            int dir = (Facade.Instance.stageController as BreakLineStageController).l_r;
            point.localPosition = new Vector3(dir * 251, -220, 0);
        }
        else
        {
            Vector2 p;
            // The world position goes to screen pixels and then into rt's local space, so `p` is
            // in the same space as point's localPosition.
            Vector2 v1= main.WorldToScreenPoint(Facade.Instance.stageController.transform.position);
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, v1 , main, out p);
            (point as RectTransform).localPosition = p + new Vector2(0, -200);
        }

        if (Facade.Instance.NowStage().chinesestyle)
        {
            tapto.color = Color.black;
            taptos.color = Color.black;
        }
        else
        {
            tapto.color = Color.white;
            taptos.color = Color.white;
        }
    }

}
