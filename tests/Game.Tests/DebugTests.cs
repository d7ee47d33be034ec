// The debug screens.
using System.IO;
using UnityEngine;
using Xunit;

public class DebugTests
{
    [Fact]
    public void FpsRecordingWritesTheReadingsToATimestampedFile()
    {
        string dir = TestWorld.LaunchToMenu();
        new GameObject("ShowFPS").AddComponent<ShowFPS>(); // as a debug scene holds it
        EngineHost.Run(60);
        // Recording runs for the 120 frames between the two events, and the file must hold exactly
        // four readings, one per line, each written as 60.00.
        EventHandler.ExecuteEvent("StartRecordFPS");
        EngineHost.Run(120);
        EventHandler.ExecuteEvent("EndRecordFPS");
        string file = Assert.Single(Directory.GetFiles(Path.Combine(dir, "Fps")));
        // The name must end in a year_month_day-hour_minute_second stamp.
        Assert.Matches(@"\d{4}_\d\d_\d\d-\d\d_\d\d_\d\d\.txt$", file);
        Assert.Equal(new[] { "60.00", "60.00", "60.00", "60.00" }, File.ReadAllLines(file));
    }
}
