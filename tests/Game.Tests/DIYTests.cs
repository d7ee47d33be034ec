// A DIY stage made from a song on the device, through the DIY screens' buttons.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DIYTests
{
    static UIManager UI { get { return Facade.Instance.uiManager; } }

    /// <summary>A press of a button on screen.</summary>
    static void Press(Transform button)
    {
        Assert.True(button.gameObject.activeInHierarchy);
        button.GetComponent<Button>().onClick.Invoke();
        EngineHost.Run(1);
    }

    static Transform Row(string song)
    {
        return UI.loadmusic.clipparent.Cast<Transform>().Single(r => r.Find("Name").GetComponent<Text>().text == song);
    }

    /// <summary>The DIY tab of the stage list.</summary>
    static Transform DIYTab()
    {
        Transform list = UI.stageMenuPanel.newHomePanel.childMusicListPanel.transform;
        list.Find("Tabs/DIY").GetComponent<Toggle>().isOn = true;
        EngineHost.Run(2);
        return list.Find("View/Content");
    }

    /// <summary>The choose-map panel's start, the load, then the tap to start and a tap at each input time.</summary>
    static StageManager StartAndPlay()
    {
        Assert.True(EngineHost.RunUntil(() => UI.DIYChooseMapPanel.gameObject.activeSelf, 600));
        Press(UI.DIYChooseMapPanel.transform.Find("Start"));
        StageManager manager = StageTests.TapToStart();
        foreach (float t in manager.controllers.SelectMany(c => c.inputTimePoints))
        {
            Assert.True(EngineHost.RunUntil(() => manager.clipTimeCount >= t - Time.deltaTime, 3000));
            EngineHost.Tap(new Vector2(540, 960));
        }
        Assert.True(EngineHost.RunUntil(() => UI.gameOverPanel.gameObject.activeSelf, 1800));
        Assert.Equal(1, manager.isFinish);
        return manager;
    }

    /// <summary>A copy of the WAV song with its samples repeated: a three-minute song.</summary>
    static void WriteLongSong(string from, string to, int times)
    {
        byte[] song = File.ReadAllBytes(from), header = song.Take(44).ToArray();
        int data = (song.Length - 44) * times;
        BitConverter.GetBytes(36 + data).CopyTo(header, 4);
        BitConverter.GetBytes(data).CopyTo(header, 40);
        using (FileStream f = File.Create(to))
        {
            f.Write(header, 0, 44);
            for (int i = 0; i < times; i++) f.Write(song, 44, song.Length - 44);
        }
    }

    [Fact]
    public void ImportingADeviceSongAddsAStageThatPlaysAgainAfterARelaunchAndBackCancelsAnImport()
    {
        string dir = TestWorld.LaunchToMenu();
        EngineHost.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        // The device's songs are the files of its music folder (by default persistentDataPath/Music):
        // the project's 8 KB Die.wav, its 25 s song_pulse.wav and a three-minute song.
        string music = Directory.CreateDirectory(Path.Combine(dir, "Music")).FullName;
        foreach (string song in new[] { "Die.wav", "song_pulse.wav" })
            File.Copy(Path.Combine(EngineHost.ResourcesPath, song), Path.Combine(music, song));
        WriteLongSong(Path.Combine(EngineHost.ResourcesPath, "song_pulse.wav"), Path.Combine(music, "long_pulse.wav"), 8);
        Facade facade = Facade.Instance;
        string diyFolder = Path.Combine(dir, "_assets", "DIYClip");

        // The DIY entry plays a rewarded ad, then lists the device's songs.
        Press(DIYTab().Find("DIY"));
        Assert.True(EngineHost.RunUntil(() => UI.loadmusic.gameObject.activeSelf, 600));
        Assert.Equal(new[] { "Die", "long_pulse", "song_pulse" }, UI.loadmusic.clipparent.Cast<Transform>().Select(r => r.Find("Name").GetComponent<Text>().text));
        Transform generate = UI.loadmusic.transform.Find("Generate");
        Press(generate);
        Assert.Equal("Please choose a song first.", UI.messagePanel.toastText.text);

        Press(Row("Die"));
        Assert.True(Row("Die").Find("Bingo").gameObject.activeSelf);
        Press(generate);
        EngineHost.Run(30);
        Assert.Equal("This song file can't be read.", UI.messagePanel.toastText.text);
        Assert.True(UI.loadmusic.gameObject.activeSelf);

        // Back on the loading panel while the long song is analysed: the list again, and no stage.
        Press(Row("long_pulse"));
        Press(generate);
        Assert.True(UI.loadDIYSategPanel.activeSelf);
        Press(UI.loadDIYSategPanel.transform.Find("Back"));
        EngineHost.Run(60);
        Assert.False(UI.loadDIYSategPanel.activeSelf);
        Assert.True(UI.loadmusic.gameObject.activeSelf);
        Assert.False(UI.DIYChooseMapPanel.gameObject.activeSelf);
        Assert.Empty(facade.stageConfig.diystageList);
        Assert.False(Directory.Exists(diyFolder));

        Press(Row("song_pulse"));
        Press(generate);
        Assert.True(EngineHost.RunUntil(() => facade.stageConfig.diystageList.Count == 1, 600));
        Stage stage = facade.stageConfig.diystageList[0];
        Assert.Equal(Stage.UnlockType.DIY, stage.unlockType);
        Assert.Equal(facade.playerData.DIYID, stage.id);
        Assert.Equal("song_pulse", stage.stageName);
        string[] points = File.ReadAllLines(Path.Combine(diyFolder, stage.diyStageFileName));
        Assert.NotEmpty(points);
        Assert.All(points, p => Assert.Contains("\tInput", p));
        StageManager manager = StartAndPlay();
        Assert.Equal(stage.id, facade.NowStageID);
        Assert.Equal(points.Length, manager.controllers[0].GetComponent<LineRecord>().timePointConfigList.Count);

        // After a relaunch the stage is in the DIY tab; its row's play button loads the song again.
        TestWorld.LaunchToMenu(dir);
        StageButtonDIY row = DIYTab().GetComponentsInChildren<StageButtonDIY>().Single(b => b.myStageElement != null && b.myStageElement.id == stage.id);
        Press(row.playButton.transform);
        StartAndPlay();
        Assert.Equal(stage.id, Facade.Instance.NowStageID);
    }
}
