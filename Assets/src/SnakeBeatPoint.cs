/*
 * Beat marker on a snake stage. It caches its position and squared hit radius, rotates itself 45
 * degrees and colours itself by the stage style. OnTigger fires the listeners of onTriggerAction.
 */
using UnityEngine;

public class SnakeBeatPoint : MonoBehaviour
{
    public static Sprite[] spr_endless;
    public static Sprite spr_normal;
    public float sqrR;
    public float r = 0.875f;
    public UnityEngine.Events.UnityEvent onTriggerAction = new UnityEngine.Events.UnityEvent();
    public Vector2 position;
    public int sprIndex;
    public bool flag;

    [HideInInspector]
    public SpriteRenderer sr;
    void Awake()
    {
        // The Vector2 position is captured once in Awake, so later movement of the transform is
        // not reflected.
        position = transform.position;
        flag = false;
        sqrR = r * r;
        sr = GetComponent<SpriteRenderer>();

        transform.eulerAngles = new Vector3(0, 0, 45);
        if (Facade.Instance.NowStage().chinesestyle)
        {
	    sr.color = Color.black;
        }
        else
        {
            sr.color = Color.white;
        }
    }

    public void Change2Endless(bool b)
    {
        // sprIndex must be a valid index into the static spr_endless array.
        sr.sprite = b ? spr_endless[sprIndex] : spr_normal;
    }

    public void OnTigger()
    {
        if(onTriggerAction != null)
        {
            onTriggerAction.Invoke();
        }
    }
}
