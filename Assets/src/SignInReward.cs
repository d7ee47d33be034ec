/*
 * One day slot of the sign-in panel. ChangeState sets its size, frame sprite and tags for today or
 * another day, and whether it shows as already claimed. GetReward grants each entry of RewardList
 * through Facade, scaled by a multiplier that the manager chooses. EquipSkin uses the first
 * entry's value as a skin id.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SignInReward : MonoBehaviour
{
    public enum RewardType
    {
        Heart, Revive, Diamond, HeartUnlimited, ReviveUnlimited, RemovePopAd, Skin, VIP
    }
    
    [Serializable]
    public struct Reward
    {
        public RewardType type;
        public int value;
    }
    [SerializeField] GameObject finishGO;
    [SerializeField] GameObject todayTag;
    [SerializeField] GameObject tagGO;
    [SerializeField] Text priceText;

    [SerializeField] Vector2 defaultSize;
    [SerializeField] Vector2 todaySize;
    [SerializeField] Sprite defaultBoxSprite;
    [SerializeField] Sprite todayBoxSprite;
    [SerializeField] Image image;
    [SerializeField] public bool doubleReward;

    public Sprite itemIcon;

    public Reward[] RewardList;

    SignInManager manager;

    public void Init(SignInManager _manager)
    {
        manager = _manager;
    }

    public void ChangeState(bool today, bool claimable)
    {
        (transform as RectTransform).sizeDelta = today ? todaySize : defaultSize;
        image.sprite = today ? todayBoxSprite : defaultBoxSprite;
        finishGO.SetActive(!claimable);
        todayTag.SetActive(today);
        tagGO.SetActive(!today);
    }
    public void GetReward(int mult)
    {
        Facade.Instance.PlaySound("Lock", true);
        Debug.Log("GetReward");
        // Marks the slot finished before granting, independent of any ChangeState call.
        finishGO.SetActive(true);
        foreach (var t in RewardList)
        {
            switch (t.type)
            {
                case RewardType.Diamond:
                    Facade.Instance.OnDidGive_FreeDiamonds(transform, Facade.Instance.PlayerItemPanelDiamondImageTransf, t.value* mult);
                    break;
                case RewardType.RemovePopAd:
                    // Time rewards are hours converted to ticks, e.g. value 24 with mult 2 gives
                    // 48 hours.
                    Facade.Instance.UpdateExpirationTime4Ad(TimeSpan.FromHours(t.value * mult).Ticks);
                    break;
                case RewardType.Heart:
                    Facade.Instance.OnDidGive_FreeEnergy(transform, Facade.Instance.PlayerItemPanelEnergyImageTransf, t.value * mult);
                    break;
                case RewardType.HeartUnlimited:
                    Facade.Instance.UpdateExpirationTime4Heart(TimeSpan.FromHours(t.value * mult).Ticks);
                    break;
                case RewardType.Revive:
                    Facade.Instance.OnDidGive_FreeRevive(transform, Facade.Instance.PlayerItemPanelReviveImageTransf, t.value * mult);
                    break;
                case RewardType.ReviveUnlimited:
                    Facade.Instance.UpdateExpirationTime4Revive(TimeSpan.FromHours(t.value * mult).Ticks);
                    break;
                case RewardType.Skin:
                    // Skin entries pass value as a skin id string and ignore mult.
                    Facade.Instance.UnlockSkinSuccess((t.value).ToString());
                    break;
                case RewardType.VIP:
                    // VIP hides this slot's game object and then calls SignVIP with 0.
                    gameObject.SetActive(false);
                    Facade.Instance.SignVIP(0);
                    break;
            }
        }
    }
    public void EquipSkin()
    {
        Facade.Instance.SelectSkinAndChangeUI(RewardList[0].value);
    }
}
