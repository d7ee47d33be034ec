/*
 * Stage entry on the comeback panel. Show fills in the name, author, price and image; OnClickPlay
 * closes the panel, starts the stage and pushes NewPlay events. The image comes either from the
 * sprite passed to Show or from the stage record once it loads, and both OnStageImageLoaded
 * (subscribed only while enabled) and Update copy the loaded image.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ComebackPanelUnlockedStageButton : MonoBehaviour
{
    private string stageName;
    private int id;
    /// <summary>
    /// Shared price text that Show writes into every button.
    /// </summary>
    public static string storePrice = "$ 3.99";

    [SerializeField]
    private Text stageNameText;

    [SerializeField]
    private Text authorText;

    [SerializeField]
    private Image image;

    [SerializeField]
    private Text price;

    /// <summary>
    /// Ignores load events for other stages.
    /// </summary>
    private void OnStageImageLoaded(int _id)
    {
        if (id == _id)
        {
            image.sprite = Facade.Instance.GetStageByID(id).stageimage;
        }
    }

    private void OnEnable()
    {
        EventHandler.RegisterEvent<int>(
            "OnStageImageLoaded", OnStageImageLoaded);
    }

    private void OnDisable()
    {
        EventHandler.UnregisterEvent<int>(
            "OnStageImageLoaded", OnStageImageLoaded);
    }

    // Use this for initialization
    private void Start()
    {
        ((Button)transform.Find("UnLockPanel/PlayButton")
          .GetComponent<Button>()).onClick.AddListener(OnClickPlay);
    }

    public void OnClickPlay()
    {
        Facade.Instance.CloseOldComebackPanel();
        Facade.Instance.OnMenuSceneClickPlay(id, true, "PLAY");
        string eventType = PushEventButton.PushEventType.NewPlay.ToString();
        var param = new Dictionary<string, string>();
        param.Add("p", "oldUserP");
        param.Add("sid", id.ToString());
        param.Add("u", Facade.Instance.GetUserInfo);
        param.Add("sid_lan", id.ToString() + "_" + SimpleLocalization.Instance.Language.ToString());
        PushEventButton.PushEvent(eventType, param);

        // Stage ids 201 to 211 inclusive also push a NewPlay event suffixed with the id.
        if (id <= 211 && id >= 201)
        {
            PushEventButton.PushEvent(PushEventButton.PushEventType.NewPlay.ToString() + "_" + id, null);
        }
    }

    public void Show(int id, string stageName, string author, Sprite musicImage)
    {
        this.id = id;
        this.stageName = stageName;
        stageNameText.text = stageName;
        authorText.text = author;
        gameObject.SetActive(true);

        if (musicImage == null)
        {
            Facade.Instance.TryLoadStageImage(id);
            image.sprite = StageButtonUI.defaultStageSprite;
        }
        else
        {
            image.sprite = musicImage;
        }
        price.text = storePrice;
    }

    /// <summary>
    /// Polls every frame: while the stage has no image, it requests a load again, so the default
    /// sprite set by Show stays until an image arrives.
    /// </summary>
    void Update()
    {
        if (Facade.Instance.GetStageByID(id).stageimage == null)
        {
            Facade.Instance.TryLoadStageImage(id);
            return;
        }
        image.sprite = Facade.Instance.GetStageByID(id).stageimage;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
