/*
 * Shows one of three rewards chosen by index. The lists filled in Awake are parallel: title and
 * amount share an index with the images and icons. Show hides the previous reward's visuals and
 * fills the text, and Close resumes a paused run in Play state before hiding the panel. The static
 * receivetransform exposes the receive button's position.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GNADToGiftPanel : MonoBehaviour
{
    public int typeid;
    public Text Type;
    public Text title;
    public Button receive;
    public Button btn_close;

    public static Transform receivetransform;

    public List<Image> images = new List<Image>();
    public List<Image> icons = new List<Image>();

    public List<string> titles = new List<string>();
    /// <summary>
    /// Amounts line up with titles by index, so any id passed to Show must be 0 to 2.
    /// </summary>
    public List<int> numbers = new List<int>();

    private Lottery newLottery = new Lottery();
    void Awake()
    {
        receivetransform = receive.transform;

        titles.Add("Heart");
        titles.Add("Diamond");
        titles.Add("Revive Coin");

        numbers.Add(10);
        numbers.Add(100);
        numbers.Add(2);

        receive.onClick.AddListener(() => { PushEventButton.PushEvent(PushEventButton.PushEventType.click_lotteryreceive_receive.ToString(), null); });
        btn_close.onClick.AddListener(Close);
    }

    public void Close()
    {
        if (Facade.Instance.gameState == Facade.GameState.Play)
        {
            Facade.Instance.uiManager.revivePanel.ContinuePlay();
        }

        images[typeid].gameObject.SetActive(false);
        icons[typeid].gameObject.SetActive(false);

        this.gameObject.SetActive(false);

        if (Facade.Instance.uiManager.VIPPanelGN.gameObject.activeSelf)
        {
            Facade.Instance.uiManager.playerItemPanel.gameObject.SetActive(false);
        }
    }

    public void Show(int id)
    {
        // The old typeid is used here before it is overwritten, so the previous reward is hidden
        // first.
        images[typeid].gameObject.SetActive(false);
        icons[typeid].gameObject.SetActive(false);
        this.gameObject.SetActive(true);
        typeid = id;
        receive.gameObject.SetActive(true);
        images[id].gameObject.SetActive(true);

        icons[id].gameObject.SetActive(true);

        // For example, id 1 gives "  x   100".
        Type.text = "  x   " + numbers[id].ToString();

        title.text = SimpleLocalization.Instance.GetTextFixArabic(titles[id]);
    }
}
