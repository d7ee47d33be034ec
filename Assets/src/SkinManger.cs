/*
 * Drives one skin entry in a store list: Start resolves its position index and skin id through
 * Facade from the first child's localization key and caches the mask layer. Selecting it asks
 * Facade to switch to that skin. Buying with diamonds, when Facade's check passes, deducts the
 * price, hides the clicked button's parent, unlocks the skin named by the ID child's text and
 * sends an Unlock push event; otherwise the diamond shop opens.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SkinManger : MonoBehaviour
{
    int id;
    public int newID;
    GameObject mask;

    private void Start()
    {
        id = Facade.Instance.Skinnum(transform.GetChild(0).GetComponent<LocalizationText>().key);
        newID= Facade.Instance.SkinId(transform.GetChild(0).GetComponent<LocalizationText>().key);
        mask = transform.Find("bg/Mask Layer").gameObject;
    }
    public void ChanggePlayer(bool changged)
    {
        Facade.Instance.SelectSkinAndChangeUI(newID);
    }

    public void BuySkinByDiamond(int price)
    {
        if (Facade.Instance.CheckBuyWithDiamond(price))
        {
            Facade.Instance.DiamondUP(-price);
            var a = EventSystem.current.currentSelectedGameObject.transform.parent.parent;
            string name = transform.Find("Name").GetComponent<LocalizationText>().key;
            string id = transform.Find("ID").GetComponent<Text>().text;
            EventSystem.current.currentSelectedGameObject.transform.parent.gameObject.SetActive(false);
            
                Facade.Instance.UnlockSkinSuccess(id);

            string pushEvent = PushEventButton.PushEventType.Unlock.ToString();
            var parameters = new System.Collections.Generic.Dictionary<string, string>();
            parameters.Add("skin", id);
            PushEventButton.PushEvent(pushEvent, parameters);
        }
        else
        {
            Facade.Instance.ShowBuyDiamondPanel();
        }
    }

    private void Update()
    {
        // The mask hides once the parent's anchored y passes 300 plus 270 per index, e.g. index 2
        // needs more than 840, or whenever the store panel is shown.
        if (((transform.parent as RectTransform).anchoredPosition.y > 300f + 270 * id) || Facade.Instance.IsShowStorePanel())
        {
            mask.SetActive(false);
           
        }
        else
        {
            mask.SetActive(true);
        }
    }
}
