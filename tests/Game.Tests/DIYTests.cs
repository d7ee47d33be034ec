// J19: a DIY stage made from a song on the device.
using System.IO;
using UnityEngine;
using Xunit;

public class DIYTests
{
    [Fact]
    public void ImportingADeviceSongAddsAPlayableDIYStageAndATooSmallFileIsRefused()
    {
        string dir = TestWorld.LaunchToMenu();
        // The device's songs are the files of its music folder (by default persistentDataPath/Music):
        // the project's 8 KB Die.wav and its 25 s song_pulse.wav.
        string music = Directory.CreateDirectory(Path.Combine(dir, "Music")).FullName;
        foreach (string song in new[] { "Die.wav", "song_pulse.wav" })
            File.Copy(Path.Combine(EngineHost.ResourcesPath, song), Path.Combine(music, song));
        Facade facade = Facade.Instance;
        LocalMusicManager list = facade.uiManager.loadmusic;
        string diyFolder = Path.Combine(dir, "_assets", "DIYClip");
        int diyID = facade.playerData.DIYID;

        facade.DIYShowLocalClipList();
        Assert.Equal(2, list.clipparent.childCount);
        list.clipparent.GetChild(0).GetComponent<ClipButton>().loadmusic();
        list.loadmusic();
        EngineHost.Run(30);
        Assert.Equal("This song file can't be read.", facade.uiManager.messagePanel.toastText.text);
        Assert.False(Directory.Exists(diyFolder));
        Assert.Equal(diyID, facade.playerData.DIYID);

        list.clipparent.GetChild(1).GetComponent<ClipButton>().loadmusic();
        list.loadmusic();
        Assert.True(EngineHost.RunUntil(() => facade.stageConfig.diystageList.Count == 1, 600));
        Stage stage = facade.stageConfig.diystageList[0];
        Assert.Equal(Stage.UnlockType.DIY, stage.unlockType);
        Assert.Equal(diyID - 1, stage.id);
        Assert.Equal(stage.id, facade.DIYStageID);
        Assert.Equal("song_pulse", stage.stageName);
        string[] points = File.ReadAllLines(Path.Combine(diyFolder, stage.diyStageFileName));
        Assert.NotEmpty(points);
        Assert.All(points, p => Assert.Contains("\tInput", p));

        facade.uiManager.DIYChooseMapPanel.StartDIYPlay();
        StageManager manager = null;
        Assert.True(EngineHost.RunUntil(() => GameObject.Find("StageManager") && (manager = GameObject.Find("StageManager").GetComponent<StageManager>()).inited, 600));
        Assert.Equal(stage.id, facade.NowStageID);
        Assert.Equal(points.Length, manager.controllers[0].GetComponent<LineRecord>().timePointConfigList.Count);

        // It plays as a catalogue stage: the tap to start, then a tap at each of its input times.
        UIManager ui = facade.uiManager;
        Assert.True(EngineHost.RunUntil(() => ui.startByWaitPlayerInputPanel.gameObject.activeSelf, 600));
        ui.startByWaitPlayerInputPanel.transform.Find("Guide/Close").GetComponent<UnityEngine.UI.Button>().onClick.Invoke(); // the first play's guide
        ui.startByWaitPlayerInputPanel.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
        foreach (float t in System.Linq.Enumerable.SelectMany(manager.controllers, c => c.inputTimePoints))
        {
            Assert.True(EngineHost.RunUntil(() => manager.clipTimeCount >= t - Time.deltaTime, 3000));
            EngineHost.Tap(new Vector2(540, 960));
        }
        Assert.True(EngineHost.RunUntil(() => ui.gameOverPanel.gameObject.activeSelf, 1800));
        Assert.Equal(1, manager.isFinish);
    }
}
