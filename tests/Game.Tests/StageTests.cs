// Stage play: each test starts at the menu's play button of an unlocked stage, goes through
// the choose-map panel, the stage scene load and the tap to start, and plays with taps from the input queue.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class StageTests
{
    /// <summary>
    /// Read through Facade.Instance on every use, so it follows each relaunch.
    /// </summary>
    static UIManager UI { get { return Facade.Instance.uiManager; } }

    /// <summary>Menu play button of the stage, the choose-map panel (mode button, endless toggle, start),
    /// the load, then the tap to start. Gives the stage's manager, moving. The start button is pressed as a
    /// finger would (it stays selected), so the stage's taps come after a button press.</summary>
    internal static StageManager Play(int id, string mode = null, bool endless = false)
    {
        // Only a row holding a StageButtonUnlockedUI matches, so First throws when the stage is
        // locked.
        var row = UI.stageMenuPanel.newHomePanel.childMusicListPanel.allList.First(e => e.id == id && e.stageButtonUI is StageButtonUnlockedUI);
        ((StageButtonUnlockedUI)row.stageButtonUI).playButton.onClick.Invoke();
        DIYChooseMapPanel panel = UI.DIYChooseMapPanel;
        Assert.True(EngineHost.RunUntil(() => panel.gameObject.activeSelf, 300));
        // Endless is set on every call, so a true from an earlier play doesn't carry into a call
        // that leaves it false; a mode, when given, is the child button named after it.
        panel.endlessMode.isOn = endless;
        if (mode != null) panel.transform.Find(mode).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        panel.StartPlay.OnPointerClick(new PointerEventData(EventSystem.current));
        return TapToStart();
    }

    /// <summary>The tap to start; on the first play of a line or a snake stage its guide is up, and a tap
    /// starts nothing until the guide's Close button hides it.</summary>
    internal static StageManager TapToStart()
    {
        // The stage is ready when its manager exists and both the stage canvas and the start panel
        // are active, waiting up to 1200 frames.
        Assert.True(EngineHost.RunUntil(() => StageManager.Instance != null && UI.stageUpdateCanvasPanel.activeSelf && UI.startByWaitPlayerInputPanel.gameObject.activeSelf, 1200));
        Transform guide = UI.startByWaitPlayerInputPanel.transform.Find("Guide");
        if (guide.gameObject.activeSelf)
        {
            // With the guide up, this tap must leave the start panel open; only after Close does
            // the tap below start the stage.
            UI.startByWaitPlayerInputPanel.OnPointerClick(new PointerEventData(EventSystem.current));
            Assert.True(UI.startByWaitPlayerInputPanel.gameObject.activeSelf);
            guide.Find("Close").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        }
        UI.startByWaitPlayerInputPanel.OnPointerClick(new PointerEventData(EventSystem.current));
        return StageManager.Instance;
    }

    /// <summary>Taps the screen when the stage's clock reaches each time (the tap lands in the next frame).</summary>
    static void TapAt(StageManager sm, params float[] times)
    {
        foreach (float t in times)
        {
            // Running until one frame before the time makes the tap, which lands on the next
            // frame, arrive at about the input time; each wait allows 3000 frames.
            Assert.True(EngineHost.RunUntil(() => sm.clipTimeCount >= t - Time.deltaTime, 3000));
            EngineHost.Tap(new Vector2(540, 960));
        }
    }

    /// <summary>
    /// Times come in controller order, each controller's list whole, which is the order the taps
    /// are made.
    /// </summary>
    static float[] InputTimes(StageManager sm) { return sm.controllers.SelectMany(c => c.inputTimePoints).ToArray(); }

    /// <summary>Runs until the game over panel is up, then for its show animation.</summary>
    static bool GameOver()
    {
        // The 120 frames run whether or not the panel came up; the result is returned for the
        // caller to assert.
        bool shown = EngineHost.RunUntil(() => UI.gameOverPanel.gameObject.activeSelf, 900);
        EngineHost.Run(120);
        return shown;
    }

    [Fact]
    public void LineStageTapsScoreAndFinishAndAMissedTapKills()
    {
        TestWorld.LaunchToMenu();
        StageManager sm = Play(3);
        Assert.IsType<BreakLineStageController>(sm.stageController);
        float[] times = InputTimes(sm);
        // Only the first input is tapped, so the next is missed and the round ends unfinished
        // before the fourth input's time.
        TapAt(sm, times[0]);
        Assert.True(GameOver());
        Assert.Equal(0, sm.isFinish);
        Assert.True(sm.clipTimeCount < times[3]);

        Quit();
        Assert.True(UI.stageMenuPanel.newHomePanel.gameObject.activeInHierarchy);
        sm = Play(3);
        // Tapping every time gives a full combo, over 10 points per tap, three crowns and three
        // diamonds.
        TapAt(sm, times);
        Assert.True(GameOver());
        Assert.Equal(times.Length, sm.combo);
        Assert.True(sm.score > 10 * times.Length);
        Assert.Equal(3, sm.crown);
        Assert.Equal(3, sm.diamond);
        Assert.Equal(1, sm.isFinish);
        Assert.DoesNotContain(EngineHost.Log, e => e.type == LogType.Exception || e.type == LogType.Error);
    }

    /// <summary>
    /// Press and Label reach a child by path; a wrong path makes Find return null and the call
    /// throw.
    /// </summary>
    static void Press(Component panel, string button) { panel.transform.Find(button).GetComponent<UnityEngine.UI.Button>().onClick.Invoke(); }

    static string Label(Component panel, string text) { return panel.transform.Find(text).GetComponent<UnityEngine.UI.Text>().text; }

    /// <summary>The panel that names the stages a result unlocked.</summary>
    static UnlockStagePanel NewStagePanel() { return GameObject.Find("pfb_UnlockStagePanel(Clone)").GetComponent<UnlockStagePanel>(); }

    [Fact]
    public void GameOverSavesTheRecordAndRestartPlaysAgain()
    {
        TestWorld.LaunchToMenu();
        EngineHost.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        int postedCrowns = -1, sentScore = -1;
        // The -1 start values show a rank event that never fired.
        EventHandler.RegisterEvent<int>("PostCrown2Rank", c => postedCrowns = c);
        EventHandler.RegisterEvent<int, string, int>("SendStageScore2Rank", (id, name, score) => sentScore = score);
        StageManager sm = Play(3);
        Assert.True(GameOver());
        Assert.True(UI.gameOverPanel.transform.Find("Pop/Share").gameObject.activeInHierarchy);   // offered after any round
        Press(UI.gameOverPanel, "Pop/Share");
        Assert.Single(NativeShare.SharedItems);
        // Restart goes straight to the tap to start, without the menu or choose-map panel, and the
        // score begins again at 0.
        Press(UI.gameOverPanel, "Restart");
        sm = TapToStart();
        Assert.Equal(0, sm.score);
        TapAt(sm, InputTimes(sm));
        Assert.True(GameOver());
        PlayerData pd = Facade.Instance.playerData;
        // The full round's score, three crowns, 100 progress and three diamonds are saved for
        // stage 3, and the same crowns and score reach the rank events.
        Assert.Equal(sm.score, pd.GetTopScore("3"));
        Assert.Equal(3, pd.GetCrown("3"));
        Assert.Equal(100, pd.GetStageProgress("3"));
        Assert.Equal(3, pd.GetStageTopDiamond("3"));
        Assert.Equal(3, postedCrowns);
        Assert.Equal(sm.score, sentScore);
        Assert.True(EngineHost.RunUntil(() => Label(UI.gameOverPanel, "Score") == sm.score.ToString(), 300));   // the score counts up
        Assert.Equal(new[] { "Blue Pulse", "3/3" }, new[] { "Name", "Diamonds" }.Select(n => Label(UI.gameOverPanel, n)));

        int diamonds = pd.Diamond;
        // After Double the balance rises by 2 * (6 + 3) = 18.
        Assert.True(UI.gameOverPanel.transform.Find("Double").gameObject.activeSelf);
        Press(UI.gameOverPanel, "Double");
        EngineHost.Run(300);
        Assert.Equal(diamonds + 2 * (6 + 3), pd.Diamond);
        // Three crowns unlock stage 12: its panel names it, and the game over panel waits for its Close.
        UnlockStagePanel unlocked = NewStagePanel();
        Assert.Equal("Night Run", Label(unlocked, "Stage0/Name"));
        Assert.False(unlocked.transform.Find("Stage1").gameObject.activeSelf);
        // While the unlock panel is open, Next leaves the game over panel up; after its Close,
        // Next opens the choose-map panel, and starting there loads stage 28.
        Press(UI.gameOverPanel, "Next");
        Assert.True(UI.gameOverPanel.gameObject.activeSelf);
        Press(unlocked, "Close");
        Assert.False(unlocked.gameObject.activeSelf);
        Press(UI.gameOverPanel, "Next");
        Assert.True(EngineHost.RunUntil(() => UI.DIYChooseMapPanel.gameObject.activeSelf, 300));
        UI.DIYChooseMapPanel.StartPlay.onClick.Invoke();
        Assert.Equal(28, Facade.Instance.loadingStageID);
    }

    [Fact]
    public void ReviveByDiamondsAtTheCheckpointThenPauseAndQuit()
    {
        TestWorld.LaunchToMenu();
        PlayerData pd = Facade.Instance.playerData;
        // Starting from 300 diamonds, the diamond revive leaves 100, a cost of 200.
        pd.Diamond = 300;
        pd.Resurrection = 0;
        StageManager sm = Play(3);
        float[] times = InputTimes(sm);
        float checkpoint = sm.controllers[0].reviveTimePoints[0];
        // Only inputs before the first revive time are tapped, so the next one is missed and the
        // revive panel comes up.
        TapAt(sm, times.Where(t => t < checkpoint).ToArray());
        Assert.True(EngineHost.RunUntil(() => UI.revivePanel.gameObject.activeSelf, 600));
        EngineHost.Run(30);
        Assert.EndsWith("Continue from the last checkpoint?", Label(UI.revivePanel, "Hint"));
        Assert.Equal((int)(sm.stageProgressValue * 100) + "%", Label(UI.revivePanel, "Progress"));
        Assert.Equal("2", Label(UI.revivePanel, "Countdown"));   // half a second into its three
        Assert.True(UI.revivePanel.continueByDiamondButton.activeSelf);
        UI.revivePanel.continueByDiamondButton.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        Assert.True(EngineHost.RunUntil(() => UI.continueWherePlayerInputPanel.activeSelf, 120));
        Assert.Equal(100, pd.Diamond);
        // The revive rewinds the clock to exactly the checkpoint, and the manager stays disabled
        // while the continue panel waits for its tap.
        Assert.Equal(checkpoint, sm.clipTimeCount);
        Assert.False(sm.enabled);

        UI.continueWherePlayerInputPanel.GetComponent<ContinueWherePlayerInput>().OnPointerClick(new PointerEventData(EventSystem.current));
        TapAt(sm, times.Where(t => t > checkpoint).Take(3).ToArray());
        EngineHost.Run(10);
        // Three taps after the checkpoint give a combo of exactly 3, so the combo restarts with
        // the revive.
        Assert.Equal(3, sm.combo);
        // Losing focus pauses: 30 frames later the pause panel is up and the manager disabled, and
        // Continue enables it again.
        EngineHost.ApplicationFocus(false);
        EngineHost.Run(30);
        Assert.True(UI.pausePanel.gameObject.activeSelf);
        Assert.False(sm.enabled);
        Press(UI.pausePanel, "ContinueButton");
        Assert.True(sm.enabled);
        // The in-stage pause button is pressed before the panel's Quit, which ends in the game
        // over panel with the round unfinished.
        UI.stagePlayerListenerPanel.GetComponent<StageControllerInputListener>().pauseButton.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        Press(UI.pausePanel, "QuitButton");
        Assert.True(GameOver());
        Assert.Equal(0, sm.isFinish);
    }

    /// <summary>Back to the menu from the game over panel, past the new-stage panel if one came up.</summary>
    static void Quit()
    {
        // When a result unlocked a stage, its panel is closed before Quit is pressed.
        if (UI.UnlockStagePanelIsDisplay()) Press(NewStagePanel(), "Close");
        Press(UI.gameOverPanel, "Quit");
        EngineHost.Run(60);
    }

    [Fact]
    public void SnakeAndMixStagesFinishAndAnEndlessRoundRestartsFaster()
    {
        string dir = TestWorld.LaunchToMenu();
        Facade.Instance.playerData.AllPagePos = "0,1000";   // the list left scrolled to stage 28's row
        TestWorld.LaunchToMenu(dir);
        // Snake is the choose-map child button of that name, and it gives a single
        // SnakeStageController.
        StageManager sm = Play(3, "Snake");
        Assert.IsType<SnakeStageController>(Assert.Single(sm.controllers));
        float[] times = InputTimes(sm);
        TapAt(sm, times);
        Assert.True(GameOver());
        Assert.Equal(1, sm.isFinish);
        // A full snake round counts one fewer than its inputs in the combo.
        Assert.Equal(times.Length - 1, sm.combo);
        Assert.Equal(3, sm.crown);

        Quit();
        sm = Play(28, "Mix");
        // Mix runs line, snake, line; finishing leaves nowControllerIndex at 2, the last.
        Assert.Equal(new[] { typeof(BreakLineStageController), typeof(SnakeStageController), typeof(BreakLineStageController) }, sm.controllers.Select(c => c.GetType()));
        TapAt(sm, InputTimes(sm));
        Assert.True(GameOver());
        Assert.Equal(1, sm.isFinish);
        Assert.Equal(2, sm.nowControllerIndex);
        Assert.Equal(3, sm.crown);

        Quit();
        sm = Play(3, null, true);
        times = InputTimes(sm);
        TapAt(sm, times);
        // In endless mode the first finish sets isFinish to 1 without the game over panel and
        // raises the target speed to 1.2; a second pass of the same taps gives isFinish 2 and a
        // combo over both rounds.
        Assert.True(EngineHost.RunUntil(() => sm.isFinish == 1, 600));
        Assert.Equal(1.2f, StageManager.stageTargetSpeed, 3);
        Assert.False(UI.gameOverPanel.gameObject.activeSelf);
        TapAt(sm, times[0]);
        float clip = sm.clipTimeCount;
        EngineHost.Run(30);
        Assert.Equal(0.6f, sm.clipTimeCount - clip, 2);   // half a second of frames, at 1.2 times the pace
        TapAt(sm, times.Skip(1).ToArray());
        Assert.True(EngineHost.RunUntil(() => sm.isFinish == 2, 600));
        Assert.Equal(2 * times.Length, sm.combo);
    }

    /// <summary>Runs a component's inspector context-menu item, as the editor does.</summary>
    static void Menu(Component c, string item)
    {
        // Takes the first method of any visibility whose ContextMenu attribute has the item's
        // name; First throws when none does, and Invoke passes no arguments, so the method must
        // take none.
        c.GetType().GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
            .First(m => m.GetCustomAttributes(typeof(ContextMenu), true).Cast<ContextMenu>().Any(a => a.menuItem == item)).Invoke(c, null);
    }

    /// <summary>A level designer's record object on a stage file (times offset 1.5 s, as the game loads them).</summary>
    static DIYLineRecord Record(StageController controller)
    {
        DIYLineRecord record = new GameObject("Record").AddComponent<DIYLineRecord>();
        record.target = new GameObject("Target").transform;
        // The time points come from the stage_3 file in streaming assets.
        record.timePointsAsset = System.IO.File.ReadAllText(System.IO.Path.Combine(Application.streamingAssetsPath, "stage", "stage_3"));
        record.offsetTime = 1.5f;
        record.endTime = 24f;
        record.stageController = controller;
        controller.finalController = true;
        return record;
    }

    [Fact]
    public void EditorToolsBakeAStageFile()
    {
        TestWorld.LaunchToMenu();
        DIYLineRecord line = Record(UnityEngine.Object.Instantiate(Resources.Load<GameObject>("pfb_BLSC")).GetComponent<BreakLineStageController>());
        line.pointGO = Resources.Load<GameObject>("pfb_LineStage_Point 1.6");
        // LoadLineStage builds 25 inputs and 25 beat points under target from the file.
        Menu(line, "LoadLineStage");
        Assert.Equal(25, line.stageController.inputTimePoints.Length);
        Assert.Equal(25, line.target.GetComponentsInChildren<BeatPoint>().Length);
        // 2 + 2 * 25 = 52 mesh positions: two per beat point and two more.
        Assert.Equal(2 + 2 * 25, line.linePosition4Mesh.Count);   // no two beat points close enough to merge
        Assert.Equal(3, line.stageController.diamonds.Length);
        Assert.Equal(2, ((BreakLineStageController)line.stageController).revivePosition.Length);
        // The expected height is 3.5 * 5 = 17.5 plus 1.38 / (10 / tan 15°) * 5 ≈ 1.38 / 37.32 * 5
        // ≈ 0.185, about 17.685, checked to three decimals.
        Assert.Equal(3.5f * 5 + 1.38f / (10 / Mathf.Tan(15 * Mathf.Deg2Rad)) * 5, line.target.GetComponentsInChildren<BeatPoint>()[0].transform.position.y, 3);

        DIYSnakeStageController ssc = new GameObject("SSC").AddComponent<DIYSnakeStageController>();
        ssc.angle = -45;
        ssc.moveSpeed = 5;
        DIYLineRecord snake = Record(ssc);
        snake.ssc = ssc;
        // LoadSnakeStage gives one path point per input, 25.
        Menu(snake, "LoadSnakeStage");
        Assert.Equal(25, ssc.pathPoints.Length);
        DIYSnakePathMeshWindow window = new GameObject("Window").AddComponent<DIYSnakePathMeshWindow>();
        // The mesh comes out as OBJ text: the first line names design.mtl, then 2 * 27 = 54 vertex
        // lines and 2 * 26 = 52 face lines.
        string obj = window.MeshToString(window.Generate(snake, snake.snakePosition4Mesh, 1.18f, 100, 28, true), "stage_3");
        string[] lines = obj.Split('\n');
        Assert.Equal("mtllib design.mtl", lines[0]);
        Assert.Equal(2 * 27, lines.Count(l => l.StartsWith("v ")));
        Assert.Equal(2 * 26, lines.Count(l => l.StartsWith("f ")));

        JumpStageController jump = new GameObject("Jump").AddComponent<JumpStageController>();
        jump.gravityDir = Vector2.right;
        Menu(Record(jump), "GetJumpStagePoint");
        Assert.Equal(3.5f, jump.inputTimePoints[0]);
        jump.Initialize(0);
        jump.OnActive(0);
        // Frames of 1/60 s up to just below 3.5 start no jump; the update at 3.51 does, putting y
        // at 3.51 * moveSpeed, to one decimal.
        for (float clip = 1f / 60; clip < 3.5f; clip += 1f / 60) jump.OnUpdate(1f / 60, clip, true);
        Assert.False(jump.jumping);
        jump.OnUpdate(1f / 60, 3.51f, true);
        Assert.True(jump.jumping);
        Assert.Equal(3.51f * JumpStageController.moveSpeed, jump.position.y, 1);
    }
}
