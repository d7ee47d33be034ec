/*
 * VIP purchase panel that reports how it was opened and which button was pressed. PushShowEvent
 * must run first: it stores flag and btnName, which PushClickButtonCount reuses to pick the
 * matching click event. Each report sends a specific event plus a generic Show_VIP or Click_VIP
 * event whose p parameter names the specific one. The toggle records whether the panel should pop
 * again, and the link buttons open the subscription, terms and privacy pages.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class VIPPanel : MonoBehaviour
{
    /// <summary>
    /// -1 means no show has been recorded, so PushClickButtonCount sends nothing.
    /// </summary>
    private int flag = -1;
    private string btnName = "";

   /// <summary>
   /// clickEvent and showEvent are index-aligned and flag picks the pair, e.g. flag 2 gives
   /// Show_203_VIP and Click_203_VIP.
   /// </summary>
   private PushEventButton.PushEventType[] clickEvent = new PushEventButton.PushEventType[6] {PushEventButton.PushEventType.Click_201_VIP, PushEventButton.PushEventType.Click_202_VIP,PushEventButton.PushEventType.Click_203_VIP,
        PushEventButton.PushEventType.Click_201_2_VIP,PushEventButton.PushEventType.Click_VIP_BTN,PushEventButton.PushEventType.Click_207_2VIP };

    private PushEventButton.PushEventType[] showEvent = new PushEventButton.PushEventType[6] {PushEventButton.PushEventType.Show_201_VIP, PushEventButton.PushEventType.Show_202_VIP,PushEventButton.PushEventType.Show_203_VIP,
        PushEventButton.PushEventType.Show_201_2_VIP,PushEventButton.PushEventType.Show_VIP_BTN,PushEventButton.PushEventType.Show_207_2VIP};

    public Button FreeTrialVIP;
    public Text price;
    public Text iapprice;
    public GameObject Restore;
    public HorizontalLayoutGroup layoutGroup;
    public Text tips;
    public Toggle toggle;

    private void Start()
    {
        // Restore is hidden when the component first starts.
        Restore.SetActive(false);
    }

    private void OnEnable()
    {
    }

    public void CloseVIPPanel()
    {
        gameObject.SetActive(false);
    }
    public void PushShowEvent(int flag, string btnName)
    {
        this.flag = flag;
        this.btnName = btnName;

        Dictionary<string, string> dic = new Dictionary<string, string> {
            {"u",Facade.Instance.GetUserInfo }
        };
        // An empty btnName leaves out the btn parameter instead of sending an empty value.
        if (btnName != "")
        {
            dic.Add("btn", btnName);
        }


        PushEventButton.PushEvent(showEvent[flag].ToString(), dic);

        string eventType = PushEventButton.PushEventType.Show_VIP.ToString();
        Dictionary<string, string> dic2 = new Dictionary<string, string>();
        dic2.Add("p", showEvent[flag].ToString());
        PushEventButton.PushEvent(eventType, dic2);
    }

    public void LoadingPrice()
    {
    }
    public void PushClickButtonCount()
    {
        // Flags outside 0–5 skip all reporting.
        if (flag < 0 || flag >= clickEvent.Length)
            return;
        Dictionary<string, string> dic = new Dictionary<string, string> {
            {"u",Facade.Instance.GetUserInfo }
        };
        if (btnName != "")
        {
            dic.Add("btn", btnName);
        }

        PushEventButton.PushEvent(clickEvent[flag].ToString(), dic);

        string eventType = PushEventButton.PushEventType.Click_VIP.ToString();
        Dictionary<string, string> dic2 = new Dictionary<string, string>();
        dic2.Add("p", clickEvent[flag].ToString());
        PushEventButton.PushEvent(eventType, dic2);
    }

    public void NoPopToday()
    {
        // ShouldShowVIPPanel becomes 0 when the toggle is on and 1 when it is off; the opt-out
        // event is sent only when it is on.
        Facade.Instance.playerData.ShouldShowVIPPanel = toggle.isOn ? 0 : 1;
        if (toggle.isOn)
        {
            string eventType = PushEventButton.PushEventType.Click_201_NoVIP.ToString();
            Dictionary<string, string> dic = new Dictionary<string, string> {
                {"u",Facade.Instance.GetUserInfo }
            };
            PushEventButton.PushEvent(eventType, dic);
        }
    }

    public bool IsDisplay()
    {
        return this.gameObject.activeSelf;
    }

    private void Update()
    {
    }

    public void SubscMessage()
    {
        Application.OpenURL("https://docs.rhythmgame.example/subscription.html");
    }
    public void Terms()
    {
        Application.OpenURL("https://docs.rhythmgame.example/terms.html");
    }
    public void Privac()
    {
        Application.OpenURL("https://docs.rhythmgame.example/privacy.html");
    }
}
