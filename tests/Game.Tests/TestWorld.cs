// Test support: each test runs the game in a fresh world with its own persistent folder, launched as
// the Player launches it.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

internal static class TestWorld
{
    /// <summary>A new, empty persistent-data folder.</summary>
    public static string NewFolder()
    {
        string dir = Path.Combine(Path.GetTempPath(), "rhythm-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>Launches the game on the folder and runs it to the menu; on a first launch the player
    /// closes the guide with its button.</summary>
    public static string LaunchToMenu(string dir = null)
    {
        dir = dir ?? NewFolder();
        Launcher.Launch(dir);
        if (!Launcher.RunToMenu()) throw new InvalidOperationException("The game did not reach the menu.");
        GameObject guide = GameObject.Find("pfb_GuidePanel(Clone)");
        if (guide != null) CloseGuide(guide);
        return dir;
    }

    /// <summary>A returning player's launch (a second one): the first launch shows the stage list alone;
    /// the tabs, the player's items and the day's sign-in come with the first return to the menu.</summary>
    public static string LaunchAsReturningPlayer() { return LaunchToMenu(LaunchToMenu()); }

    public static void CloseGuide(GameObject guide)
    {
        guide.transform.Find("Close").GetComponent<Button>().onClick.Invoke();
        EngineHost.Run(2);
    }

    /// <summary>Drags the list up by the distance, as the event system hands a drag to the scroll rect.</summary>
    public static void ScrollUp(ScrollRect scrollRect, float distance)
    {
        PointerEventData drag = new PointerEventData(EventSystem.current) { position = new Vector2(540, 400) };
        scrollRect.OnBeginDrag(drag);
        drag.position += new Vector2(0, distance);
        scrollRect.OnDrag(drag);
        scrollRect.OnEndDrag(drag);
        EngineHost.Run(2);
    }
}
