// The menu's jobs through its own panels after a launch: the stage list, unlocking stages,
// skins, settings and language.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Each lookup starts again from Facade.Instance, so after a relaunch it reaches the new
    /// launch's list, not one held from the last launch.
    /// </summary>
    static MusicListPanel StageList() { return Facade.Instance.uiManager.stageMenuPanel.newHomePanel.childMusicListPanel; }

    /// <summary>
    /// Finds the row for a stage id, passing over the first entry of allList, and casts its button
    /// to the expected type. First throws when no row has the id, and the cast throws when the row
    /// holds another kind of button, so a wrong lock state fails here.
    /// </summary>
    static T Row<T>(int id) where T : StageButtonUI
    {
        return (T)StageList().allList.Skip(1).First(e => e.id == id).stageButtonUI;
    }

    /// <summary>
    /// Menu tabs sit under TabCanvas/Tabs of the stage menu panel, while Tab below looks under the
    /// list's own Tabs.
    /// </summary>
    static Toggle MenuTab(string name) { return Facade.Instance.uiManager.stageMenuPanel.transform.Find("TabCanvas/Tabs/" + name).GetComponent<Toggle>(); }

    /// <summary>A click as the event system gives it: the pointer selects the object, then clicks it.</summary>
    static void Click(Transform target)
    {
        ((IPointerClickHandler)target.GetComponent<Selectable>()).OnPointerClick(new PointerEventData(EventSystem.current));
        // One frame lets the click's effects run before the caller asserts; the cast throws if the
        // Selectable is not also a click handler, as a Button or Toggle is.
        EngineHost.Run(1);
    }

    static Toggle Tab(string name) { return StageList().transform.Find("Tabs/" + name).GetComponent<Toggle>(); }

    [Fact]
    public void StageListShowsEachUnlockTypeTriesASongAndKeepsAFavourite()
    {
        string dir = TestWorld.LaunchToMenu();
        MusicListPanel list = StageList();
        TestWorld.ScrollUp(list.sr, -500);   // a drag past the top stops at the top row
        Assert.Equal(Vector2.zero, list.sr.content.anchoredPosition);
        // Only inited rows carry a button, so row types are gathered at the top and again after
        // scrolling 1000; an id seen in both passes keeps its second entry.
        Dictionary<int, string> rows = new Dictionary<int, string>();
        foreach (var e in list.allList.Skip(1).Where(e => e.inited)) rows[e.id] = e.stageButtonUI.GetType().Name;
        TestWorld.ScrollUp(list.sr, 1000);
        foreach (var e in list.allList.Skip(1).Where(e => e.inited)) rows[e.id] = e.stageButtonUI.GetType().Name;
        // The ids are joined in the order 999, 3, 28, 12, 51, 40; an id never inited in either
        // pass makes rows[id] throw.
        Assert.Equal("StageButtonUnlockedUI StageButtonUnlockedUI StageButtonUnlockedUI StageButtonUnlockByCrownUI StageButtonUnlockByDiamondUI StageButtonUnlockByAD",
            string.Join(" ", new[] { 999, 3, 28, 12, 51, 40 }.Select(id => rows[id])));
        Assert.Equal(2, list.groupElementList.Count(g => g.inited));

        StageButtonUnlockedUI row = Row<StageButtonUnlockedUI>(28);
        // The try-listen button toggles: the first press starts tryListenSource and shows the
        // player02 icon, the second stops it and restores the plain icon.
        row.tryListenButton.onClick.Invoke();
        Assert.True(Facade.Instance.tryListenSource.isPlaying);
        Assert.Equal("icon_home_player02", row.playStateImage.sprite.name);
        row.tryListenButton.onClick.Invoke();
        Assert.False(Facade.Instance.tryListenSource.isPlaying);
        Assert.Equal("icon_home_player", row.playStateImage.sprite.name);

        // The focus loss comes before LaunchToMenu(dir) reopens the same folder, and the relaunch
        // expects both the favourite and the earlier 1000 scroll offset back.
        row.collectButton.onClick.Invoke();
        EngineHost.ApplicationFocus(false);
        TestWorld.LaunchToMenu(dir);
        // The list is fetched again because the old one belongs to the previous launch.
        list = StageList();
        Assert.Equal(new Vector2(0, 1000), list.sr.content.anchoredPosition);
        Click(Tab("Collect").transform);
        // Buttons with no myStageElement are left out, so only real rows decide that the Collect
        // tab holds just stage 28.
        Assert.Equal(new[] { 28 }, list.transform.Find("View/Content").GetComponentsInChildren<StageButtonUI>().Where(b => b.myStageElement != null).Select(b => b.myStageElement.id));
        Click(Tab("VIP").transform);
        Assert.Equal("VIP", Assert.Single(list.transform.Find("Tabs").GetComponentsInChildren<Toggle>(), t => t.isOn).name);
        Assert.Contains(list.transform.Find("View/Content").GetComponentsInChildren<StageButtonUnlockByVIPUI>(), b => b.myStageElement != null && b.myStageElement.id == 30);
    }

    [Fact]
    public void BuyingAStageWithDiamondsUnlocksItOnlyWhenThePriceIsThere()
    {
        TestWorld.LaunchToMenu();
        TestWorld.ScrollUp(StageList().sr, 1000);
        // With a zero balance the buy press opens the ad tips panel instead; closing it leaves the
        // stage locked and nothing spent.
        Row<StageButtonUnlockByDiamondUI>(51).buyButton.onClick.Invoke();
        UnlockWithADTipsPanel tips = Facade.Instance.uiManager.GetUnlockWithADTipsPanel();
        Assert.True(tips.gameObject.activeSelf);
        tips.transform.Find("Close").GetComponent<Button>().onClick.Invoke();
        Assert.False(tips.gameObject.activeSelf);
        Assert.Equal(0, Facade.Instance.playerData.GetStageUnlocked("51"));
        Assert.Equal(0, Facade.Instance.playerData.Diamond);

        Facade.Instance.DiamondUP(250);
        // From 250 diamonds the balance drops to 50, so the stage costs 200; the unlock is saved
        // under StageUnlocked plus the id.
        Row<StageButtonUnlockByDiamondUI>(51).buyButton.onClick.Invoke();
        Assert.Equal(1, PlayerPrefs.GetInt("StageUnlocked51"));
        Assert.Equal(50, Facade.Instance.playerData.Diamond);
        // Unlocking gives stage 51 a StageButtonUnlockedUI in place of its diamond button, so the
        // row is looked up again.
        Assert.IsType<StageButtonUnlockedUI>(StageList().allList.Skip(1).First(e => e.id == 51).stageButtonUI);
    }

    [Fact]
    public void TheDailyPopupOffersALockedStageAndItsAdUnlocksIt()
    {
        // The day's sign-in claimed on the second launch; the next launch that day shows the popup.
        string dir = TestWorld.LaunchAsReturningPlayer();
        GameObject.Find("pfb_DailyRewardCanvas(Clone)").transform.Find("Claim").GetComponent<Button>().onClick.Invoke();
        TestWorld.LaunchToMenu(dir);
        UnlockWithAdDailyPanel popup = Facade.Instance.uiManager.unlockWithADDailyPanel;
        Assert.True(popup.gameObject.activeSelf);
        Assert.Equal(new[] { "Ad Break", "Demo Beats" }, new[] { "Name", "Author" }.Select(n => popup.transform.Find(n).GetComponent<Text>().text));

        // Rewarded ads need reachability, so it is set before the wait for IsRewardReady.
        EngineHost.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Assert.True(EngineHost.RunUntil(() => BuAdSDK.instance.IsRewardReady()));
        popup.transform.Find("Unlock").GetComponent<Button>().onClick.Invoke();
        // The popup closes at once; the unlock lands only after the ad runs, hence the three
        // seconds before the checks, which cover both the saved flag and the in-memory stageConfig
        // entry.
        Assert.False(popup.gameObject.activeSelf);
        EngineHost.RunSeconds(3);
        Assert.Equal(1, PlayerPrefs.GetInt("StageUnlocked40"));
        Assert.True(Facade.Instance.stageConfig[40].unlocked);
    }

    [Fact]
    public void BuyingASkinWithDiamondsAndEquippingItKeepsBoth()
    {
        TestWorld.LaunchAsReturningPlayer();
        Click(MenuTab("StoreTab").transform);
        // Switching to the store turns the home toggle off; two frames then let the store build
        // its skin rows.
        Assert.False(MenuTab("HomeTab").isOn);
        Assert.False(Facade.Instance.uiManager.stageMenuPanel.newHomePanel.gameObject.activeSelf);   // the home tab's list closes
        EngineHost.Run(2);
        Transform skin = Facade.Instance.skinConfig.dataList[1].transform;
        Assert.Equal("Neon Comet", skin.Find("Name").GetComponent<Text>().text);
        Facade.Instance.DiamondUP(250);
        // From 250 the balance falls to 50, a price of 200; the purchase is saved as Skin plus the
        // skin's name and the row switches to its Having part.
        Click(skin.Find("NoHaving/Diamond"));
        Assert.Equal(1, PlayerPrefs.GetInt("SkinNeon Comet"));
        Assert.Equal(50, Facade.Instance.playerData.Diamond);
        Assert.True(skin.Find("Having").gameObject.activeSelf);

        Click(skin.Find("Having/Equipped"));
        Assert.Equal("Neon Comet", PlayerPrefs.GetString("SelectedSkin"));
        Assert.Equal("Equipped", skin.Find("Having/Equipped/Text").GetComponent<Text>().text);

        // Bubble is had for a rewarded ad.
        EngineHost.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Assert.True(EngineHost.RunUntil(() => BuAdSDK.instance.IsRewardReady()));
        Transform bubble = Facade.Instance.skinConfig.dataList[3].transform;
        // Free plays a rewarded ad, and the skin is granted only after the three seconds it takes.
        Click(bubble.Find("Free"));
        EngineHost.RunSeconds(3);
        Assert.Equal(1, PlayerPrefs.GetInt("SkinBubble"));

        // The last skin of the list shows in the store and is equipped as the others.
        Assert.True(EngineHost.RunUntil(() => BuAdSDK.instance.IsRewardReady()));
        Transform last = Facade.Instance.skinConfig.dataList[4].transform;
        Click(last.Find("Free"));
        EngineHost.RunSeconds(3);
        Click(last.Find("Having/Equipped"));
        Assert.Equal("shuimo", PlayerPrefs.GetString("SelectedSkin"));
    }

    [Fact]
    public void SettingsMuteTheMusicAndSwitchTheLanguage()
    {
        string dir = TestWorld.LaunchAsReturningPlayer();
        Click(MenuTab("SettingsTab").transform);
        EngineHost.Run(2);
        Transform settings = Facade.Instance.uiManager.stageMenuPanel.settingPanel.transform;
        // The 0 saved under BGM is what must bring the mute back after the relaunch below.
        Click(settings.Find("Bg/Chooses/List/Music"));
        Assert.True(Facade.Instance.backgroundAudioSource.mute);
        Assert.Equal(0, PlayerPrefs.GetInt("BGM"));

        Click(settings.Find("Bg/Chooses/List/Language"));
        // French is picked inside the Language view opened by the click before; five frames then
        // let the stage rows reload their texts.
        Click(settings.Find("Bg/Language/View/French/Button"));
        EngineHost.Run(5);
        Assert.Equal("French", PlayerPrefs.GetString("Language"));
        Assert.False(settings.Find("Bg/Language/View/English/Button").GetComponent<Toggle>().isOn);   // one language is chosen
        Assert.Equal("Français", settings.Find("Bg/Chooses/List/Language/Now").GetComponent<Text>().text);
        Assert.Equal("Requis", Row<StageButtonUnlockByCrownUI>(12).localizationTextV2.GetComponent<Text>().text);

        // The relaunch from the same folder checks that both the mute and the language were saved
        // and read back.
        TestWorld.LaunchToMenu(dir);
        Assert.True(Facade.Instance.backgroundAudioSource.mute);
        Assert.Equal(SystemLanguage.French, SimpleLocalization.Instance.Language);
    }
}
