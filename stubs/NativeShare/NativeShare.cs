// Stand-in for the NativeShare plug-in (global NativeShare), with the game's SetWin addition. There is no share
// sheet: Share records what would be shared (title, text, files, win flag) and logs it.
using System.Collections.Generic;
using UnityEngine;

public class NativeShare
{
    public class Shared
    {
        public string Title, Text;
        public bool Win;
        public List<string> Files;
    }

    public static readonly List<Shared> SharedItems = new List<Shared>();

    private string mTitle = "", mText = "";
    private bool mWin;
    private readonly List<string> mFiles = new List<string>();

    public NativeShare SetTitle(string title) { mTitle = title; return this; }
    public NativeShare SetText(string text) { mText = text; return this; }
    public NativeShare SetWin(bool win) { mWin = win; return this; }
    public NativeShare AddFile(string filePath, string mime = null) { mFiles.Add(filePath); return this; }

    public void Share()
    {
        SharedItems.Add(new Shared { Title = mTitle, Text = mText, Win = mWin, Files = new List<string>(mFiles) });
        Debug.Log("[NativeShare] " + mTitle + ": " + mText);
    }
}
