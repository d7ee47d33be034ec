/*
 * Each frame shows how many of three daily lottery draws remain, so 1 used shows "2". The label is
 * hidden at 3 or more.
 */
using UnityEngine;
using UnityEngine.UI;

public class Lotterycountui : MonoBehaviour {

	public Text text=null;

    void Update()
    {
        if (Facade.Instance.GetLotteryCount1Day() < 3)
        {
            text.text =(3- Facade.Instance.GetLotteryCount1Day()).ToString();
            text.enabled = true;
        }
        else
        {
            text.enabled = false;
        }
    }
}
