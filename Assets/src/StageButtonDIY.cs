/*
 * Stage button for a user-made stage. OnSpawn wires the play, collect and delete buttons, plus a
 * listener that keeps the collect icon in sync; InitUI fills the shared fields and then shows the
 * collect state. Play checks Facade's heart flag and energy, then takes one of three paths: spend
 * one energy through a queued deduct animation before OnClickPlay(1), play directly with
 * OnClickPlay(0), or open the buy-energy panel. Each button action also sends an event through
 * PushEventButton.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


public class StageButtonDIY : StageButtonUI
{
    public Button playButton;
    public Button delectButton;
    public Image collectImage;
    public Button collectButton;
    public override void OnSpawn()
    {
        base.OnSpawn();
        playButton.onClick.AddListener(() =>
        {
            PlayerData playerData = Facade.Instance.playerData;
            bool hadHeart = Facade.Instance.HeartIsExpiration;
            // Play goes ahead when HeartIsExpiration is false or at least one energy remains. With
            // the flag true and 0 energy, the buy panel opens instead.
            if (playerData.Energy >= 1 || !hadHeart)
            {
                if (hadHeart)
                {
                    // Blocks UI input while the deduct node runs. OnClickPlay removes the block,
                    // so the order of these calls matters.
                    Facade.Instance.ShowBlockUIRaycastPanel();
                    Facade.Instance.UpdateEnergyUIAndSetEnergyReply(playerData.Energy - 1);
                    Facade.Instance.actionQueue.PushNode(Facade.Instance.uiManager.GetEnergyDeductNode(true, () =>
                    {
                        OnClickPlay(1);
                    }));
                }
                else
                {
                    OnClickPlay(0);
                }
            }
            else
            {
                Facade.Instance.ShowBuyEnergyPanel();
            }

        });
        collectButton.onClick.AddListener(() =>
        {
            // Toggles the collect flag. The ChangeCollectState broadcast below lets every spawned
            // button showing this id redraw its icon, this one included.
            myStageElement.collect = !myStageElement.collect;
            string str = myStageElement.collect ? PushEventButton.PushEventType.Collect.ToString() : PushEventButton.PushEventType.CollectCancel.ToString() ;
            PushEventButton.PushEvent(str, new Dictionary<string, string>() { { "u", Facade.Instance.GetUserInfo }, { "sid", "-1" }, { "p", "209" } });
            Facade.Instance.ShowMessagePanel(myStageElement.collect ? SimpleLocalization.Instance.GetTextFixArabic("add_success") : SimpleLocalization.Instance.GetTextFixArabic("add_cancel"), false, true, 3);
            //刷新登记收藏的图片状态
            EventHandler.ExecuteEvent("ChangeCollectState", myStageElement.id, myStageElement.collect);
        });
        delectButton.onClick.AddListener(() =>
        {
            EventHandler.ExecuteEvent("DelectDIYStage", myStageElement.id);
            string str = PushEventButton.PushEventType.del_mysong.ToString();
            PushEventButton.PushEvent(str, new Dictionary<string, string>() { { "u", Facade.Instance.GetUserInfo }, { "sid", "-1" }, { "p", "209" } });
        });
        EventHandler.RegisterEvent("ChangeCollectState", (int _id, bool _collect) =>
        {
            // The _inited check comes first, so a recycled button with a null myStageElement is
            // never dereferenced.
            if (_inited && myStageElement.id == _id)
            {
                collectImage.sprite = _collect ? StageButtonUI.collectSprite : StageButtonUI.normalCollectSprite;
            }
        });
    }
    private void OnClickPlay(int useHeart)
    {
        Facade.Instance.DisableBlockUIRaycastPanel();
        Facade.Instance.ClipType = ClipType.DIY;
        Facade.Instance.CurrentDIYClipName = myStageElement.stageName;
        // useHeart is 1 when energy was deducted through the queued node and 0 when the heart flag
        // was false.
        Facade.Instance.DIYChooseMapPanelshow(myStageElement.id, "PLAY", false, false, true, useHeart,myStageElement.difficulty);

        #region PUSH送歌数量
        Facade.Instance.CLosePanelShowClipPanel();
        string datap;
        // rec decides which play event is reported.
        if (!rec)
        {
            datap = PushEventButton.PushEventType.NewPlay.ToString();
        }
        else
        {
            datap = PushEventButton.PushEventType.Rec_Play.ToString();
        }
        PushEventButton.PushEvent(datap, new Dictionary<string, string>() { { "sid", "-1" }, { "p", "209" }, { "u", Facade.Instance.GetUserInfo }, { "sid_lan", "-1_" + SimpleLocalization.Instance.Language.ToString() } });

        #endregion
    }

    public override void InitUI(HomePanelStageButtonPool.StageElement newStage, Transform parent, Vector2 pos, string panelName)
    {
        base.InitUI(newStage, parent, pos, panelName);
        musicImage.transform.eulerAngles = Vector3.zero;
        // Sets the icon from the stored flag, so a reused pooled button does not keep the icon of
        // its previous stage.
        collectImage.sprite = myStageElement.collect ? StageButtonUI.collectSprite : StageButtonUI.normalCollectSprite;
    }
}
