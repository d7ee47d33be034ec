/*
 * Binds a Lottery data object to a pooled on-screen entry and shows its count as text, linking the
 * two both ways. OnRecyle clears the link flags and relies on InitUI having set lottery first.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class LotteryUI : MonoBehaviour
{
    public Lottery lottery;
    public Text number;
    public Image showimage;
    public RectTransform rectTransform;
    public bool inited;
    protected static bool staticInited;
    public virtual void InitUI(Lottery newlottery)
    {
        lottery = newlottery;
        // The back-reference lets the Lottery reach its view, and its flag is cleared again by
        // OnRecyle.
        newlottery.lotteryUI = this;
        newlottery.lotteryUIinited = true;
        // For number 5, types "0" to "2" show "x5" and types "3" and "4" show "5H". Any other type
        // leaves the previous text in place.
        switch (lottery.type)
        {
            case "0":
                number.text = "x" + newlottery.number.ToString();
                break;
            case "1":
                number.text = "x" + newlottery.number.ToString();
                break;
            case "2":
                number.text = "x" + newlottery.number.ToString();
                break;
            case "3":
                number.text = newlottery.number.ToString()+"H";
                break;
            case "4":
                number.text = newlottery.number.ToString() + "H";
                break;
        }
        inited = true;
    }
    public virtual void OnRecyle()
    {
        inited = false;
        // This throws if InitUI never assigned lottery.
        lottery.lotteryUIinited = false;
    }
}
