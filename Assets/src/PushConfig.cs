/*
 * Parses push-notification config text into a version, three push times and three push entries,
 * and also copies the first time into the player data.
 */
using System;
using UnityEngine;

public class PushConfig
{
    public string version;
    public string pushtimeA;
    public string pushtimeB;
    public string pushtimeC;
    public string PushA;
    public string PushB;
    public string PushC;

    public PushConfig(string dataText,PlayerData playerData)
    {
        // The text is split on newline, carriage return and tab alike, with empty pieces kept, so
        // fields 0 to 6 must be the first seven pieces: CRLF line endings would insert empty
        // pieces, and fewer than seven pieces throws. The extra Split('\t') on each field finds no
        // tab left.
        string[] data = dataText.Split('\n', '\r', '\t');
        version = data[0].Split('\t')[0];
        pushtimeA = playerData.PushTime = data[1].Split('\t')[0];
        pushtimeB = data[2].Split('\t')[0];
        pushtimeC = data[3].Split('\t')[0];
        PushA = data[4].Split('\t')[0];
        PushB = data[5].Split('\t')[0];
        PushC = data[6].Split('\t')[0];
    }
}
