/*
 * Builds and updates the skin store list. InitShowSkinButton instantiates one button per skin
 * config and registers it with Facade. Each button is then set to an equipped, equip,
 * diamond-price, free-by-ad or paid state from the player's data. UnlockSkinUI later finds a
 * button by the skin name given to it during setup. Start hides the VIP, revive and gift entries,
 * and the revive label shows a value out of 40.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using Random = UnityEngine.Random;


public class StorePanel : MonoBehaviour
{
    /// <summary>
    /// Set to the clicked Free button just before the free-skin ad is requested.
    /// </summary>
    public static GameObject skinAdTarget;
    
    public Transform skinParentNode;

    public Button ToBuyItemPanel;
    public Text ReviveNum;

    public GameObject FirstBuy;
    public GameObject ToVIP;

    public GameObject Revive;

    public GameObject BigGift;
    public RectTransform freediamond;

    public void ShowVipPanel()
    {
        Facade.Instance.ShowVipPanel(false, 1, "");
    }

    public void ShowBuyRevivePanel()
    {
        Facade.Instance.ShowBuyEnergyPanel();
    }

    void Start()
    {
        ToVIP.SetActive(false);
        Revive.SetActive(false);
        BigGift.SetActive(false);
        freediamond.anchoredPosition = new Vector2(536,-100);
    }
    

    public void InitShowSkinButton(PlayerData playerData, SkinConfig.Data[] skinConfig)
    {
        // After the loop, the content height is 270 × (Length + 1.5) + 183, so five skins give 270
        // × 6.5 + 183 = 1938.
        GameObject free;
        GameObject diamond;
        GameObject vip;
        GameObject loadPrefab = null;
        // Diamond and Free skins share one prefab and Money skins use the VIP prefab; any other
        // buy type reuses the previous iteration's prefab.
        for (int i = 0; i < skinConfig.Length; i++)
        {
            SkinConfig.Data skin = skinConfig[i];
            switch (skinConfig[i].buyType)
            {
                case SkinConfig.SkinBuyType.Diamond:
                    loadPrefab = Resources.Load<GameObject>("pfb_SkinButton");
                    break;
                case SkinConfig.SkinBuyType.Free:
                    loadPrefab = Resources.Load<GameObject>("pfb_SkinButton");
                    break;
                case SkinConfig.SkinBuyType.Money:
                    loadPrefab = Resources.Load<GameObject>("pfb_SkinButtonVIP");
                    break;
            }

            skin.transform = Instantiate<GameObject>(loadPrefab, skinParentNode).transform;

            diamond = skin.transform.Find("NoHaving/Diamond").gameObject;
            free = skin.transform.Find("Free").gameObject;
            vip = skin.transform.Find("NoHaving/Money").gameObject;
            skin.transform.Find("Name").GetComponent<LocalizationText>().key = skinConfig[i].name;
            // The name is stored both as a localization key and as text. Rows then stack from the
            // bottom: with five skins, i = 0 sits at y = 1740 and i = 4 at y = 660, 270 apart.
            skin.transform.Find("Name").GetComponent<Text>().text =
                SimpleLocalization.Instance.GetTextFixArabic(skinConfig[i].name);
            (skin.transform as RectTransform).anchoredPosition3D = new Vector3(24, 270 * (skinConfig.Length - 1 - i) + 660, 0);
            
           
            Image btnbg = skin.transform.Find("Having/Equipped").GetComponent<Image>();
            Text Btnbg = skin.transform.Find("Having/Equipped").transform.GetChild(0).GetComponent<Text>();
            // Index i + 4 assumes four children come before the buttons in skinParentNode; this
            // renamed child is what Facade.Skins receives and what UnlockSkinUI looks up by name.
            skinParentNode.GetChild(i + 4).name = skinConfig[i].name;
            Facade.Instance.Skins.Add(skinParentNode.GetChild(i + 4).gameObject);
            Instantiate<GameObject>(Facade.Instance.SkinUI(i), skinParentNode.GetChild(i + 4).Find("bg/Mask Layer"));
            // Only the first skin's stage image is turned on.
            skin.transform.Find("bg/StageImage/Image").gameObject.SetActive(false);
            skin.transform.Find("ID").GetComponent<Text>().text = skin.newid.ToString();
            if (i == 0)
            {
                skin.transform.Find("bg/StageImage/Image").gameObject.SetActive(true);
            }
            
            // GetSkin values 1 and 2 both count as owned; an owned skin shows Equipped or Equip
            // depending on whether Facade's selected skin has its name.
            if (playerData.GetSkin(skinConfig[i].name) == 1 || playerData.GetSkin(skinConfig[i].name) == 2)
            {
                skin.transform.Find("NoHaving").gameObject.SetActive(false);
                skin.transform.Find("Having").gameObject.SetActive(true);
                skin.transform.Find("Free").gameObject.SetActive(false);
                if (Facade.Instance.GetSeleSkin() == skinConfig[i].name)
                {
                    skinParentNode.transform.GetChild(i + 4).Find("Having").gameObject.SetActive(true);
                    btnbg.sprite = Facade.Instance.GetSprite("Rectangle 8");
                    Btnbg.GetComponent<LocalizationText>().key = "Equipped";
                    Btnbg.text = SimpleLocalization.Instance.GetTextFixArabic("Equipped");
                    // Byte color channels divided by 255 give Unity's 0 to 1 range.
                    Btnbg.color = new Color(236.0f/255.0f,231.0f/255.0f,238.0f/255.0f, 1);
                }
                else
                {
                    btnbg.sprite = Facade.Instance.GetSprite("icon_btn_bg");
                    Btnbg.GetComponent<LocalizationText>().key = "Equip";
                    Btnbg.text = SimpleLocalization.Instance.GetTextFixArabic("Equip");
                    Btnbg.color = new Color(19.0f/255.0f,16.0f/255.0f,78.0f/255.0f, 1);
                }
            }
            else
            {
                skin.transform.Find("Having").gameObject.SetActive(false);
                skin.transform.Find("NoHaving").gameObject.SetActive(true);

                //获取皮肤花费
                int value = skinConfig[i].value;
                Btnbg.GetComponent<LocalizationText>().key = "Equip";
                Btnbg.text = SimpleLocalization.Instance.GetTextFixArabic("Equip");
                switch (skinConfig[i].buyType)
                {
                    case SkinConfig.SkinBuyType.Diamond:
                        diamond.SetActive(true);
                        free.SetActive(false);
                        vip.SetActive(false);
                        diamond.transform.Find("Diamond/Image/Num").GetComponent<Text>().text = value.ToString();
                        skin.transform.Find("Free").GetComponent<Button>().onClick.AddListener(() =>
                        {
                            AdsEvent.ShowReward_SkinPanel_FreeSkin(skin.name,PushEventButton.AdButton.AD202_505_,skin.newid.ToString());
                        });
                        break;
                    case SkinConfig.SkinBuyType.Free:
                        skin.transform.Find("NoHaving").gameObject.SetActive(false);
                        skin.transform.Find("Having").gameObject.SetActive(false);
                        skin.transform.Find("Free").gameObject.SetActive(true);
                        // skin is declared inside the loop, so each handler captures its own
                        // config rather than the last one.
                        skin.transform.Find("Free").GetComponent<Button>().onClick.AddListener(() =>
                        {
                            skinAdTarget = skin.transform.Find("Free").gameObject;
                            AdsEvent.ShowReward_SkinPanel_FreeSkin(skin.name,PushEventButton.AdButton.AD202_505_,skin.newid.ToString());
                        });
                        break;
                    case SkinConfig.SkinBuyType.Money:
                        skin.transform.Find("NoHaving").gameObject.SetActive(false);
                        skin.transform.Find("Having").gameObject.SetActive(false);
                        skin.transform.Find("Money").gameObject.SetActive(true);
                        skin.transform.Find("Free").gameObject.SetActive(false);
                        skin.transform.Find("Money").GetComponent<Button>().onClick.AddListener(() =>
                        {
                            // Paid skins open the VIP panel with the skin name prefixed by sk_.
                            Facade.Instance.ShowVipPanel(false, 4, "sk_" + skin.name);
                        });
                        break;
                }

                // The new-skin badge is only turned on for skins the player does not own.
                if (skinConfig[i].isnewskin)
                {
                    skin.transform.Find("NewSkin").gameObject.SetActive(true);
                }
            }
        }

        (skinParentNode as RectTransform).sizeDelta =
            new Vector2(1080, 270 * (skinConfig.Length + 1.5f) + 183);
    }


    public void UpdateReviveConisText(int value)
    {
        // "{0}/" + 40 builds the format {0}/40, so value 12 shows 12/40.
        ReviveNum.text = string.Format("{0}/" + 40, value);
    }


    public void UnlockSkinUI(string skinname)
    {
        // Looks up the child by the name set in InitShowSkinButton; an unknown name gives null and
        // the next line throws.
        Transform skin = skinParentNode.Find(skinname);
        Destroy(skin.Find("LockedIcon").gameObject);
        Destroy(skin.Find("BuyButton").gameObject);
    }

    void Update()
    {
    }
}
