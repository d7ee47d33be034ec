// Online jobs: leaderboards, PK against the bot, online songs.
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Amazon.DynamoDBv2;
using UnityEngine;
using Xunit;

public class OnlineTests
{
    private const string AppId = "test-app", Secret = "MDEyMzQ1Njc4OWFiY2RlZg==";

    /// <summary>Presses stage 3's rank button in the stage list and returns the board it opens.</summary>
    static RankWndPanel OpenStage3Board()
    {
        var row = (StageButtonUnlockedUI)Facade.Instance.uiManager.stageMenuPanel.newHomePanel.childMusicListPanel.allList.First(e => e.id == 3).stageButtonUI;
        row.rank.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        EngineHost.Run(5);
        return Object.FindObjectOfType<RankWndPanel>();
    }

    [Fact]
    public void TheAllTimeBoardListsThePlayersScoresInOrderWithTheOwnRowFirst()
    {
        DynamoDBTables.Reset();
        // Five players, each on their own device, finish stage 3: the game over uploads the top score.
        string[] players = new string[5];
        for (int i = 0; i < 5; i++)
        {
            TestWorld.LaunchToMenu();
            players[i] = Facade.Instance.playerData.PlayerName;
            EventHandler.ExecuteEvent("SendStageScore2Rank", 3, "Blue Pulse", 500 - 100 * i);
        }

        // The last one presses the stage row's rank button: the podium, then the list with the own row first.
        RankWndPanel board = OpenStage3Board();
        Assert.Equal(new[] { "Blue Pulse", "Demo Beats" }, new[] { "Name", "Author" }.Select(t => board.transform.Find("Root/SongTitle/" + t).GetComponent<UnityEngine.UI.Text>().text));
        Assert.Equal(players.Take(3).Select((p, i) => p + " " + (500 - 100 * i)), board.topRankItems.Select(i => i.userName.text + " " + i.userScore.text));
        Assert.Equal(new[] { "5 " + players[4] + " 100", "4 " + players[3] + " 200", "5 " + players[4] + " 100" },
            board.infiniteScroll.GetComponentsInChildren<UIRankItem>().Select(r => r.rankNum.text + " " + r.userName.text + " " + r.userScore.text));
        // The board's share attaches the game's icon, which ships.
        board.shareBtn.onClick.Invoke();
        Assert.True(File.Exists(NativeShare.SharedItems.Single().Files.Single()));
    }

    [Fact]
    public void ABoardLongerThanTheViewKeepsItsRowsAtTheEndAndTheDailyBoardHoldsTodaysScoresInAZoneBehindUTC()
    {
        DynamoDBTables.Reset();
        TestWorld.LaunchToMenu();
        for (int i = 0; i < 11; i++)   // eleven other players' uploads, then this player's
            AWSNetManager.Instance.Context.SaveAsync(new NormalScore { UserId = "other" + i, SongId = "3", TopScore = 2000 - 100 * i, TopScoreDateTime = System.DateTime.Now, NickName = "P" + i }, r => { });
        EventHandler.ExecuteEvent("SendStageScore2Rank", 3, "Blue Pulse", 100);
        RankWndPanel board = OpenStage3Board();
        var scroll = board.infiniteScroll.GetComponent<UnityEngine.UI.ScrollRect>();
        // The own row and ranks 4 to 12: dragged to the end, the list asks for more and has no more.
        TestWorld.ScrollUp(scroll, 3000);
        Assert.Equal(10 * 145, scroll.content.sizeDelta.y);
        Assert.Contains("12 " + Facade.Instance.playerData.PlayerName, scroll.content.GetComponentsInChildren<UIRankItem>().Select(r => r.rankNum.text + " " + r.userName.text));

        string zone = System.Environment.GetEnvironmentVariable("TZ");
        try
        {
            System.Environment.SetEnvironmentVariable("TZ", "Pacific/Honolulu");
            System.TimeZoneInfo.ClearCachedData();
            board.transform.Find("Root/Date").GetComponent<UnityEngine.UI.Dropdown>().value = 0;   // Daily
            EngineHost.Run(2);
            Assert.Equal(new[] { "P0", "P1", "P2" }, board.topRankItems.Select(i => i.userName.text));
        }
        finally
        {
            System.Environment.SetEnvironmentVariable("TZ", zone);
            System.TimeZoneInfo.ClearCachedData();
        }
    }

    [Fact]
    public void APKWonAgainstTheBotGives80DiamondsAndOneWin()
    {
        TestWorld.LaunchAsReturningPlayer();
        EngineHost.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        PlayerData player = Facade.Instance.playerData;
        int diamonds = player.Diamond, energy = player.Energy;
        player.PK_BlackList = "28"; // PK picks among the ready line stages
        StageMenuPanel menu = Facade.Instance.uiManager.stageMenuPanel;
        menu.transform.Find("TabCanvas/Tabs/PKTab").GetComponent<UnityEngine.UI.Toggle>().isOn = true;
        PKPanel pk = menu.pkPanel;
        pk.transform.Find("Main/Match").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        Assert.Equal(energy - 1, player.Energy);
        Assert.True(EngineHost.RunUntil(() => StageManager.rival != null && Facade.Instance.GetStageManager != null, 60 * 30));

        StageManager stage = Facade.Instance.GetStageManager; // the player taps at each input time; the bot dies at 30 %
        foreach (float t in stage.controllers.SelectMany(c => c.inputTimePoints))
        {
            Assert.True(EngineHost.RunUntil(() => stage.clipTimeCount >= t - Time.deltaTime, 60 * 30));
            EngineHost.Tap(new Vector2(540, 960));
        }
        Assert.True(EngineHost.RunUntil(() => pk.state == PKPanel.State.GameOver, 60 * 30));
        Assert.True(EngineHost.RunUntil(() => player.Diamond == diamonds + 80, 60 * 10));
        Assert.Equal(new[] { 1, 1 }, new[] { player.PK_Win, player.PK_Times });

        // The result's share tells of the win; its back button asks first, and Quit returns to the menu.
        pk.transform.Find("GameOver/Share").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        Assert.True(NativeShare.SharedItems.Last().Win);
        pk.transform.Find("GameOver/Back").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        PKMessagePanel ask = Facade.Instance.uiManager.pkMessagePanel;
        Assert.True(ask.waitPlayer.activeInHierarchy);
        ask.transform.Find("WaitPlayer/Quit").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        EngineHost.Run(60);
        Assert.Equal(PKPanel.State.Main, pk.state);   // the PK tab's page again
        Assert.Equal("Menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void AnOnlineSongIsFetchedFromTheMusicServiceCachedAndReportedAndOneItDoesNotHoldIsRefused()
    {
        // The stage config as the CDN last delivered it lists online songs first: stages 201 ("tme_night") and
        // 203 ("tme_day"), which the music service holds, and 202 ("tme_gone"), which it doesn't.
        string dir = TestWorld.NewFolder(), data = Path.Combine(Launcher.ProjectRoot, "Assets");
        string config = "stage_config_android_200408_ZENVARO.txt";
        Directory.CreateDirectory(Path.Combine(dir, "_assets"));
        File.WriteAllText(Path.Combine(dir, "_assets", config), File.ReadAllText(Path.Combine(data, "StreamingAssets", config)).Replace("\n\n999\t", "\n\n"
            + "201\t007\tOnline Night\tMusic Service\t3\t2\t0\t0\t1\t2.0\t20.0\t1\ttme_night\tstage_12\t0\t0\t25\t0\t25200\t0\n"
            + "202\t008\tOnline Gone\tMusic Service\t3\t2\t0\t0\t1\t2.0\t20.0\t1\ttme_gone\tstage_12\t0\t0\t25\t0\t25200\t0\n"
            + "203\t009\tOnline Day\tMusic Service\t3\t2\t0\t0\t1\t2.0\t20.0\t1\ttme_day\tstage_3\t0\t0\t25\t0\t25000\t0\n999\t"));
        byte[] song = File.ReadAllBytes(Path.Combine(data, "Resources", "song_night.wav"));
        using (var music = new MusicService(AppId, Secret))
        {
            music.AddSong("tme_night", song);
            byte[] day = File.ReadAllBytes(Path.Combine(data, "Resources", "song_pulse.wav"));
            music.AddSong("tme_day", day);
            TestWorld.LaunchToMenu(dir);
            MusicHelper helper = MusicHelper.Instance;
            Set(helper, "serviceUrl", music.ServiceUrl);
            Set(helper, "reportUrl", music.ReportUrl);
            Set(helper, "appid", AppId);
            Set(helper, "secret", Secret);
            Facade facade = Facade.Instance;
            MusicListPanel list = facade.uiManager.stageMenuPanel.newHomePanel.childMusicListPanel;
            StageButtonUnlockedUI Row(int id) { return (StageButtonUnlockedUI)list.allList.First(e => e.id == id).stageButtonUI; }

            Row(201).tryListenButton.onClick.Invoke();
            Assert.True(EngineHost.RunUntil(() => facade.resourceManager.GetClip("tme_night", false) != null, 600));
            Assert.Equal(song, File.ReadAllBytes(FileUtile.LocalPath("tme_night")));
            Assert.True(facade.tryListenSource.isPlaying);

            Thread.Sleep(1100); // listening time is counted in wall-clock seconds
            Row(999).tryListenButton.onClick.Invoke();
            Assert.True(EngineHost.RunUntil(() => music.Reports.Count > 0, 600));
            string report = music.Reports.Single();
            Assert.Contains("\"song_id\":\"tme_night\"", report);
            Assert.Contains("\"report_type\":800100", report);

            // A song the service doesn't hold: the heart spent on the play comes back, and the menu with it.
            int energy = facade.playerData.Energy;
            Row(202).playButton.onClick.Invoke();
            Assert.True(EngineHost.RunUntil(() => facade.uiManager.DIYChooseMapPanel.gameObject.activeSelf, 300));
            facade.uiManager.DIYChooseMapPanel.StartPlay.onClick.Invoke();
            Assert.True(EngineHost.RunUntil(() => facade.playerData.Energy < energy, 300));
            Assert.True(EngineHost.RunUntil(() => facade.uiManager.stageMenuPanel.gameObject.activeSelf, 600));
            Assert.Equal(energy, facade.playerData.Energy);
            Assert.False(facade.uiManager.loadStagePanel.gameObject.activeSelf);

            // One it holds plays straight from its row, never tried before.
            StageTests.Play(203);
            Assert.Equal(203, facade.NowStageID);
            Assert.Equal(day, File.ReadAllBytes(FileUtile.LocalPath("tme_day")));
        }
    }

    private static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }
}
