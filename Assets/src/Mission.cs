/*
 * Base for a single mission row. Progress toward targetProssage shows on a slider and an
 * "n/target" label, and the bonus button becomes clickable once the target is reached and the
 * bonus is unclaimed. Init must run before UpdateProssage or ProssageUP, since it finds the
 * button, slider and label by child path and wires the claim handler. Claiming grants bonusData
 * through Facade, marks the mission got, saves that state under MissionName and calls
 * OnGotBonusFinish, which subclasses may extend.
 */
using UnityEngine;
using UnityEngine.UI;

public class Mission : MonoBehaviour
{
    /// <summary>
    /// Progress needed to unlock the bonus, set in the Inspector; it also caps nowProssage.
    /// </summary>
    [SerializeField]
    protected int targetProssage;

    protected int nowProssage;

    protected Slider slider;
    protected Button getBonusButton;
    protected Text prossageText;


    public ItemGetData bonusData;
    /// <summary>
    /// True once the bonus is claimed, which keeps UpdateProssage from enabling the button again.
    /// </summary>
    public bool got;
    [HideInInspector]
    public string MissionName;

    /// <summary>
    /// 获取完奖励回调
    /// </summary>
    protected virtual void OnGotBonusFinish()
    {
        getBonusButton.interactable = false;
    }

    public virtual void Init(int prossage, bool got)
    {
        this.got = got;
        getBonusButton = transform.Find("GetBonusButton").GetComponent<Button>();
        getBonusButton.onClick.AddListener(() =>
        {
            Facade.Instance.GetItem(bonusData, true, false);
            this.got = true;
            Facade.Instance.SaveMissionGotState(MissionName);
            OnGotBonusFinish();
        });

        slider = transform.Find("Prossage").GetComponent<Slider>();
        prossageText = transform.Find("Prossage/ProssageText").GetComponent<Text>();

        transform.Find("GetBonusButton/TextNum").GetComponent<Text>().text = bonusData.value.ToString();
        // Only Diamond and Energy bonuses get an icon; other types keep the prefab's sprite.
        switch (bonusData.type)
        {
            case ItemType.Diamond:
                transform.Find("GetBonusButton/Icon").GetComponent<Image>().sprite = Facade.Instance.GetSprite("Icon_Diamond");
                break;
            case ItemType.Energy:
                transform.Find("GetBonusButton/Icon").GetComponent<Image>().sprite = Facade.Instance.GetSprite("icon_topbar_hearts");
                break;
        }

        // Runs last, so the slider, label and button reflect the saved progress.
        UpdateProssage(prossage);
    }

    public void UpdateProssage(int value)
    {
        // Clamps to the target: with target 5, a value of 7 shows "5/5", fills the slider and
        // enables the button unless already claimed. Below the target, the button state is left
        // unchanged.
        if (value >= targetProssage)
        {
            value = targetProssage;
            if (!got)
            {
                getBonusButton.interactable = true;
            }
        }

        nowProssage = value;

        slider.value = (float)nowProssage / (float)targetProssage;
        prossageText.text = nowProssage + "/" + targetProssage;
    }


    public void ProssageUP(int value)
    {
        // Adds to the already-clamped progress, so any excess past the target is dropped.
        int newValue = nowProssage + value;
        UpdateProssage(newValue);
    }


}
