/*
 * Popup offering a second grant of a reward: Show scales it up over animLen seconds, and Yes
 * grants the stored data again through Facade.
 */
using UnityEngine;

public class DoubleRewardPanel : MonoBehaviour
{
    //动画时间
    public  float    animLen = 0.5f;
    [SerializeField] ItemGetData data;
    public void Show(ItemGetData data)
    {
        this.data = data;
        transform.localScale = new Vector3(0, 0, 1);
        gameObject.SetActive(true);
        var timeCount = 0f;
        // The queued action adds f to its running total; with animLen 0.5, a total of 0.25 gives
        // scale 0.5, and once the total reaches animLen the scale is fixed at 1 and the action
        // returns true.
        Facade.Instance.actionQueue.PushAction((f) =>
        {
            timeCount += f;
            var t = timeCount / animLen;
            if (t < 1)
            {
                transform.localScale = new Vector3(t, t, 1);
                return false;
            }
            else
            {
               transform.localScale=new Vector3(1,1,1);
                return true;
            }
        });
    }

    public void OnClickNo()
    {
        gameObject.SetActive(false);
    }

    public void OnClickYes()
    {
        Facade.Instance.GetItem(data, false, false, null);
        gameObject.SetActive(false);
    }
}
