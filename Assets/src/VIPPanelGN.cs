using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A VIP offer panel with two ways to become VIP. One spends 1500 diamonds; the other spends 3
/// ad-watch credits from playerData.ADTOVIP, and both end in SignVIP(0). The count passed to Show
/// decides whether the claim button or the watch-ad button is visible. The player item panel is
/// hidden while this panel is open and restored by ClosePanel.
/// </summary>
public class VIPPanelGN : MonoBehaviour
{
    public Button diamond1500;
    public Button ad6;
    public Button receive;
    public Text adcount;

    void Start()
    {
        diamond1500.onClick.AddListener(Diamond);
        receive.onClick.AddListener(AdToBeVip);
    }

    public void Show(int count)
    {
        Dictionary<string, string> dictionary1 = new Dictionary<string, string>();
        dictionary1.Add("u", Facade.Instance.GetUserInfo);
        // The show event is logged before the game-state check, so it is sent even when the panel
        // stays closed during Play.
        PushEventButton.PushEvent(PushEventButton.PushEventType.show_VIP_GN.ToString(), dictionary1);

        if (Facade.Instance.gameState == Facade.GameState.Play)
            return;
        gameObject.SetActive(true);
        // A count of 2 shows ad6 and hides receive; a count of 3 or more does the reverse.
        receive.gameObject.SetActive(count < 3 ? false : true);
        ad6.gameObject.SetActive(count < 3 ? true : false);

        Facade.Instance.uiManager.playerItemPanel.gameObject.SetActive(false);
    }
    public void ClosePanel()
    {
        Facade.Instance.uiManager.playerItemPanel.gameObject.SetActive(true);
        gameObject.SetActive(false);
    }
    public void AdToBeVip()
    {
        // Credits are taken only when at least 3 are available; with 2 credits the method returns
        // without logging or granting anything.
        if (Facade.Instance.playerData.ADTOVIP >= 3)
        {
            Facade.Instance.playerData.ADTOVIP -= 3;
        }
        else
        {
            return;
        }
        Dictionary<string, string> dictionary1 = new Dictionary<string, string>();
        dictionary1.Add("u", Facade.Instance.GetUserInfo);
        PushEventButton.PushEvent(PushEventButton.PushEventType.click_adVIP_success.ToString(), dictionary1);
        Facade.Instance.SignVIP(0);
    }

    public void Diamond()
    {
        if (Facade.Instance.CheckBuyWithDiamond(1500))
        {
            // The 1500 diamonds are taken only after CheckBuyWithDiamond approves the purchase.
            Facade.Instance.DiamondUP(-1500);
          
            Dictionary<string, string> dictionary1 = new Dictionary<string, string>();
            dictionary1.Add("u", Facade.Instance.GetUserInfo);
            PushEventButton.PushEvent(PushEventButton.PushEventType.click_zsVIP_success.ToString(), dictionary1);

            Facade.Instance.SignVIP(0);
        }
        else
        {
            // When the player cannot afford it, the item panel is brought back before the
            // buy-diamond panel opens.
            Facade.Instance.uiManager.playerItemPanel.gameObject.SetActive(true);
            Facade.Instance.ShowBuyDiamondPanel();
        }
    }

    void Update()
    {
        // The text is rebuilt every frame, so it follows ADTOVIP as it changes, for example
        // "...(2/3)".
        adcount.text = SimpleLocalization.Instance.GetText("vip_watch6") + "(" + Facade.Instance.playerData.ADTOVIP + "/3)";
    }
}
