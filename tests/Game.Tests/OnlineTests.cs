// Online jobs: leaderboards (J16), PK against the bot (J17), online songs (J23).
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

    [Fact]
    public void TheAllTimeBoardListsBothPlayersScoresInOrderWithTheOwnRowFirst()
    {
        DynamoDBTables.Reset();
        // Two players, each on their own device, finish stage 3: the game over uploads the top score.
        TestWorld.LaunchToMenu();
        string first = Facade.Instance.playerData.PlayerName;
        EventHandler.ExecuteEvent("SendStageScore2Rank", 3, "Blue Pulse", 480);
        EventHandler.ExecuteEvent("PostCrown2Rank", 2);
        TestWorld.LaunchToMenu();
        string second = Facade.Instance.playerData.PlayerName;
        EventHandler.ExecuteEvent("SendStageScore2Rank", 3, "Blue Pulse", 320);

        EventHandler.ExecuteEvent<int, string>("ShowStageRankByName", 3, "Blue Pulse"); // the stage row's rank button
        EngineHost.Run(5);
        RankWndPanel board = Object.FindObjectOfType<RankWndPanel>();
        Assert.Equal(new[] { first + " 480", second + " 320", " " }, board.topRankItems.Select(i => i.userName.text + " " + i.userScore.text));
        UIRankItem own = board.infiniteScroll.GetComponentsInChildren<UIRankItem>().First();
        Assert.Equal(new[] { "2", second, "320" }, new[] { own.rankNum.text, own.userName.text, own.userScore.text });
        // The board's share attaches the game's icon, which ships.
        board.shareBtn.onClick.Invoke();
        Assert.True(File.Exists(NativeShare.SharedItems.Single().Files.Single()));
    }

    [Fact]
    public void APKWonAgainstTheBotGives80DiamondsAndOneWin()
    {
        TestWorld.LaunchToMenu(TestWorld.LaunchToMenu()); // a returning player: the menu shows its tabs
        EngineHost.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        PlayerData player = Facade.Instance.playerData;
        int diamonds = player.Diamond, energy = player.Energy;
        player.PK_BlackList = "28"; // PK picks among the ready line stages
        StageMenuPanel menu = Facade.Instance.uiManager.stageMenuPanel;
        menu.transform.Find("TabCanvas/Tabs/PKTab").GetComponent<UnityEngine.UI.Toggle>().isOn = true;
        PKPanel pk = menu.pkPanel;
        pk.OnMainClickMatch(); // the match button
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
    }

    [Fact]
    public void AnOnlineSongIsFetchedFromTheMusicServiceCachedAndReported()
    {
        // The stage config as the CDN last delivered it lists an online song: stage 201, item "tme_night".
        string dir = TestWorld.NewFolder(), data = Path.Combine(Launcher.ProjectRoot, "001_TaurusXAdSdk");
        string config = "stage_config_android_200408_ZENVARO.txt";
        Directory.CreateDirectory(Path.Combine(dir, "_assets"));
        File.WriteAllText(Path.Combine(dir, "_assets", config), File.ReadAllText(Path.Combine(data, "StreamingAssets", config)).TrimEnd('\n')
            + "\n201\t007\tOnline Night\tMusic Service\t3\t2\t0\t0\t1\t2.0\t20.0\t1\ttme_night\tstage_201\t0\t0\t25\t0\t25000\t0\n");
        byte[] song = File.ReadAllBytes(Path.Combine(data, "Resources", "song_night.wav"));
        using (var music = new MusicService(AppId, Secret))
        {
            music.AddSong("tme_night", song);
            TestWorld.LaunchToMenu(dir);
            MusicHelper helper = MusicHelper.Instance;
            Set(helper, "serviceUrl", music.ServiceUrl);
            Set(helper, "reportUrl", music.ReportUrl);
            Set(helper, "appid", AppId);
            Set(helper, "secret", Secret);

            Facade.Instance.ChangeBGMPlayState(201, false); // the stage row's try-listen button
            Assert.True(EngineHost.RunUntil(() => Facade.Instance.resourceManager.GetClip("tme_night", false) != null, 600));
            Assert.Equal(song, File.ReadAllBytes(FileUtile.LocalPath("tme_night")));
            Assert.True(Facade.Instance.tryListenSource.isPlaying);

            Thread.Sleep(1100); // listening time is counted in wall-clock seconds
            Facade.Instance.ChangeBGMPlayState(999, false);
            Assert.True(EngineHost.RunUntil(() => music.Reports.Count > 0, 600));
            string report = music.Reports.Single();
            Assert.Contains("\"song_id\":\"tme_night\"", report);
            Assert.Contains("\"report_type\":800100", report);
        }
    }

    private static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }
}
