/*
 * Shows a reward popup for a granted item. Awake caches child components by path. Show picks the
 * label, icon and count text from the item type and highlights one goods object. close hides that
 * object and the panel, then runs the callback Show stored. close relies on goodsid from the most
 * recent Show, so the two must be paired.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CongratulationPanel : MonoBehaviour
{
    private Image image;
    private Text congratulationText;
    private Button button;

    private Image         icon;
    private Text          GetNum;
    public  Text          hintText2;
    public  GameObject    infinite;
    public  GameObject    hintType2x2Icon;
    private int           goodsid;
    public  List<GameObject> goods       = new List<GameObject>();
    private bool          canShowDoubleReward = true;
    //获取到Icon
    public Sprite sprManyDiamond;
    public Sprite sprsomediamond;
    public Sprite sprManyHeart;
    public Sprite sprsomeheart;
    public Sprite removeAd;
    [SerializeField]private ItemGetData data;
    
    public         GameObject[] hintTypeArray;

    private void Awake()
    {
        // transform.Find returns null for a missing child, so a renamed path throws here on
        // GetComponent.
        image = transform.Find("GetIconBig").GetComponent<Image>();
        congratulationText = transform.Find("CongratulationText").GetComponent<Text>();
        icon = transform.Find("HintType1/GetIconSmall").GetComponent<Image>();
        GetNum = transform.Find("HintType1/GetNum").GetComponent<Text>();
    }

    private Action OnCloseAction;
    /// <summary>
    /// 显示祝贺界面
    /// </summary>
    /// <param name="data"></param>
    /// <param name="canShowDoubleReward">是否显示双倍奖励按钮</param>
    public void Show(ItemGetData data, bool canShowDoubleReward, Action OnCloseAction)
    {
        // Both hint layouts and the extra objects are reset first so nothing from a previous Show
        // stays visible.
        infinite.gameObject.SetActive(false);
        this.OnCloseAction = OnCloseAction;
        foreach (GameObject t in hintTypeArray)
        {
            t.SetActive(false);
        }
        hintType2x2Icon.SetActive(false);

        this.canShowDoubleReward = canShowDoubleReward;
        gameObject.SetActive(true);
        this.data = data;  
        switch (data.type)
        {
            case ItemType.Diamond:
                goodsid = 3;
                // Amounts below 460 use the smaller diamond display: 100 gives goodsid 2, 500
                // gives 3.
                if (data.value < 460)
                {
                    goodsid = 2;
                }
                congratulationText.text = "DIAMOND";
                icon.sprite = Facade.Instance.GetSprite("Icon_Diamond");

                GetNum.text = data.value.ToString();
                hintTypeArray[0].SetActive(true);
                break;

            case ItemType.Energy:
                goodsid = 1;
                image.sprite = sprManyHeart;
                // Same split for energy at 90: 50 gives goodsid 0, 120 gives 1.
                if (data.value < 90)
                {
                    goodsid = 0;
                }

                congratulationText.text = "ENERGY";
                icon.sprite = Facade.Instance.GetSprite("icon_topbar_hearts");
                GetNum.text = data.value.ToString();
                hintTypeArray[0].SetActive(true);
                break;

            case ItemType.Revive:
                goodsid = 4;
                congratulationText.text = "REVIVE";
                icon.sprite = Facade.Instance.GetSprite("icon_topbar_hearts 1");
                GetNum.text = data.value.ToString();
                hintTypeArray[0].SetActive(true);
                break;

            case ItemType.InfRevive:
                goodsid = 5;
                congratulationText.text = "REVIVE";
                icon.sprite = Facade.Instance.GetSprite("icon_topbar_hearts 1");
                // Timed items show a fixed duration label; data.value is not displayed.
                GetNum.text = "1h";
                hintTypeArray[0].SetActive(true);
                break;

            case ItemType.InfHeart:
                goodsid = 6;
                congratulationText.text = "ENERGY";
                icon.sprite = Facade.Instance.GetSprite("icon_topbar_hearts");
                GetNum.text = "24h";
                hintTypeArray[0].SetActive(true);
                break;
            case ItemType.RemoveAD:
                // Remove-ads uses the second hint layout with localized text instead of the icon
                // and count.
                goodsid = 7;
                hintTypeArray[1].SetActive(true);
                hintText2.text = SimpleLocalization.Instance.GetTextFixArabic("Remove Pop-up ADs");
                break;
        }
        // goods must hold at least eight entries, since goodsid reaches 7; a type outside these
        // cases leaves goodsid from the previous Show.
        goods[goodsid].SetActive(true);
    }

    public void close()
    {
        // Hides only the goods object chosen by the last Show, and runs the stored callback after
        // the panel is deactivated.
        goods[goodsid].SetActive(false);
        gameObject.SetActive(false);
        if (OnCloseAction != null) OnCloseAction();
    }
}
