/*
 * One of the offer buttons that slide in on the game over panel (named in the pop button config,
 * e.g. "Lottery", "ADReviveCoins2"). What it offers is the Button's own click handler; this part
 * reports its showing and its click as SHOW_207_POPUP_BTN_<name> / CLICK_207_POPUP_BTN_<name>, and
 * takes one click per showing: the click turns the button off and ActiveBtn turns it on again.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class GameOverPanelPopupBtn : MonoBehaviour
{
    public string buttonName;

    void Awake()
    {
        Button button = GetComponent<Button>();
        button.onClick.AddListener(() =>
        {
            button.interactable = false;
            PushEventButton.PushEvent(PushEventButton.PushEventType.CLICK_207_POPUP_BTN_.ToString() + buttonName, null);
        });
    }

    public void PushShow()
    {
        PushEventButton.PushEvent(PushEventButton.PushEventType.SHOW_207_POPUP_BTN_.ToString() + buttonName, null);
    }

    public void ActiveBtn()
    {
        GetComponent<Button>().interactable = true;
    }
}
