/*
 * Interstitial ad pacing read from InsAdConfig.txt, in the form of the game's other config texts:
 * lines split on '\n', fields on '\t', the value in field 0 and a label after it. Line 0 is the
 * version; then, one a line: GameTime (seconds between interstitials), PlayCounttoIns (plays
 * between interstitials), SwitchTab (1: an interstitial may show on a tab switch), BackMain
 * (1: one may show on the way back to the menu), FirstAdiCount (plays before the first one in a
 * first-open session). The values go into PlayerData, which keeps them for the next launch.
 */
public class InsAdConfig
{
    public string version;
    public string GameTime;
    public int PlayCounttoIns;
    public int SwitchTab;
    public int BackMain;
    public int FirstAdiCount;

    public InsAdConfig(string dataText, PlayerData playerData)
    {
        string[] data = dataText.Split('\n');
        version = Field(data[0]);
        GameTime = playerData.GameTime = Field(data[1]);
        PlayCounttoIns = playerData.PlayCounttoIns = int.Parse(Field(data[2]));
        SwitchTab = playerData.SwitchTab = int.Parse(Field(data[3]));
        BackMain = playerData.BackMain = int.Parse(Field(data[4]));
        FirstAdiCount = playerData.FirstAdiCount = int.Parse(Field(data[5]));
    }

    private static string Field(string line)
    {
        return line.Split('\t')[0].Trim();
    }
}
