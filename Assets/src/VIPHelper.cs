/*
 * VIP badge on the home screen. It exposes itself through the static instance, places itself on
 * start, and each frame mirrors the energy timer text from the player item panel while the player
 * is VIP. Its buttons open the VIP offer for non-VIP players, or the GN panel only when network
 * time is synced.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class VIPHelper : MonoBehaviour
{
    public static VIPHelper instance;
    public Text timecount;
    StringBuilder sb = new StringBuilder();
    private void Awake()
    {
        instance = this;
        // The timer text must be the first child, because Awake fetches it by index.
        timecount = transform.GetChild(0).GetComponent<Text>();
    }
    public void UpdateVIPTime()
    {
    }

    private void Start()
    {
        RectTransform rt = this.transform as RectTransform;
        // The anchored position is fixed in code and overrides any layout set in the scene.
        rt.anchoredPosition = new Vector2(-437f, -25f);
    }

    public void ShowVIPPanel2()
    {
        // Only VIP value 0 opens the offer; any other value does nothing.
        if (Facade.Instance.playerData.VIP == 0)
        {
            Facade.Instance.ShowVipPanel(false, 2, "");
        }
    }
    public void ShowVIPPanel201_2()
    {
    }

    public void ShowVIPGN()
    {
        string eventType = PushEventButton.PushEventType.click_201_VIP_GN.ToString();
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("u", Facade.Instance.GetUserInfo);
        PushEventButton.PushEvent(eventType, dic);

        // Without synced network time the GN panel stays closed; the player sees vip_timeerror and
        // Facade.CancelVIP runs.
        if (NetTime.Instance.Sync)
        {
            Facade.Instance.uiManager.VIPPanelGN.Show(Facade.Instance.playerData.ADTOVIP);
        }
        else
        {
            Facade.Instance.ShowMessagePanel(SimpleLocalization.Instance.GetText("vip_timeerror"), false, true, 3f);
            Facade.Instance.CancelVIP();
        }
    }

    private void Update()
    {
        if (timecount != null)
        {
            if (Facade.Instance.IsVIP())
            {
                timecount.text = Facade.Instance.uiManager.playerItemPanel.timeCount4EnergyText.text;
                if (!timecount.gameObject.activeSelf)
                {
                    timecount.gameObject.SetActive(true);
                }
            }
            else
            {
                // When the player is not VIP, the timer hides only if it lacks
                // LocalizationOverrideExpandText, so a text carrying that component stays visible.
                if (timecount.GetComponent<LocalizationOverrideExpandText>() == null )
                {
                    timecount.gameObject.SetActive(false);
                }
            }
        }
    }
}
