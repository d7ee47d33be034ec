/*
 * Checks the launch from a new folder to the Menu scene: a generated player name, the guide, then
 * the stage list. A relaunch on the same folder must skip the guide, count a second opening and
 * keep the name. The other tests check that a French system language gives French texts and that
 * the back key quits only on a quick second press.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LaunchTests
{
    [Fact]
    public void AFirstLaunchShowsTheGuideThenTheStageListAndARelaunchKeepsThePlayer()
    {
        string dir = TestWorld.NewFolder();
        Launcher.Launch(dir);
        Assert.True(Launcher.RunToMenu());
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        // The stage config must hold exactly these ids, in this order.
        Assert.Equal(new[] { 999, 3, 28, 12, 51, 40 }, Facade.Instance.stageConfig.stageList.Select(s => s.id));
        string name = PlayerPrefs.GetString("PlayerName");
        // A new player's name is U1 followed by five digits; the relaunch below must read the same
        // name from the player data.
        Assert.Matches("^U1[0-9]{5}$", name);
        Assert.Equal(1, PlayerPrefs.GetInt("OpenGameCount"));
        Assert.Equal(15, Facade.Instance.playerData.Energy);

        GameObject guide = GameObject.Find("pfb_GuidePanel(Clone)");
        Assert.True(guide.activeSelf);
        TestWorld.CloseGuide(guide);
        Assert.False(guide.activeSelf);
        MusicListPanel list = Facade.Instance.uiManager.stageMenuPanel.newHomePanel.childMusicListPanel;
        Assert.True(list.gameObject.activeInHierarchy);
        // The list's first entry is skipped, and only entries already built count, so four of the
        // six stages appear.
        Assert.Equal(new[] { 999, 3, 28, 12 }, list.allList.Skip(1).Where(e => e.inited).Select(e => e.id));
        Assert.DoesNotContain(EngineHost.Log, e => e.type == LogType.Exception || e.type == LogType.Error);

        Launcher.Launch(dir);
        Assert.True(Launcher.RunToMenu());
        Assert.Null(GameObject.Find("pfb_GuidePanel(Clone)"));
        Assert.Equal(2, Facade.Instance.playerData.OpenGameCount);
        Assert.Equal(name, Facade.Instance.playerData.PlayerName);
    }

    [Fact]
    public void ANewPlayerOnAFrenchDeviceGetsFrenchTexts()
    {
        EngineHost.SystemLanguage = SystemLanguage.French;
        // The language is set back in finally so later tests launch in English.
        try
        {
            Launcher.Launch(TestWorld.NewFolder());
            Assert.True(Launcher.RunToMenu());
            Assert.Equal(SystemLanguage.French, SimpleLocalization.Instance.Language);
            Assert.StartsWith("Ceci est un jeu musical.", GameObject.Find("pfb_GuidePanel(Clone)").GetComponentInChildren<UnityEngine.UI.Text>().text);
        }
        finally { EngineHost.SystemLanguage = SystemLanguage.English; }
    }

    [Fact]
    public void TwoBackPressesInTheMenuWithinHalfASecondQuitTheGame()
    {
        TestWorld.LaunchAsReturningPlayer();
        string loggedIn = Facade.Instance.playerData.FinalLogTime;
        EngineHost.QueueKey(KeyCode.Escape);
        EngineHost.Run(40);
        EngineHost.QueueKey(KeyCode.Escape);   // two thirds of a second later: only asks again
        EngineHost.Run(10);
        // Forty frames between the first two presses keep the game running. Two frames before the
        // third press make it quit and save a new last login time.
        Assert.False(EngineHost.QuitRequested);
        EngineHost.QueueKey(KeyCode.Escape);
        EngineHost.Run(2);
        Assert.True(EngineHost.QuitRequested);
        Assert.NotEqual(loggedIn, Facade.Instance.playerData.FinalLogTime);
    }
}
