/*
 * Imports a user song. Import logs an analytics event whose count is the negated DIYID, then makes
 * sure a SongImport component exists on a GameObject named "SongImportBehaviour", finding or
 * creating it. onSongExportFinish receives the export result as a string. An empty string closes
 * the clip panel, "protected" and "not_mp3" each show a localized message and close it, and any
 * other value is treated as a file path and loaded as a DIY clip.
 */
using UnityEngine;
using System.IO;

public class SongImport : MonoBehaviour
{

    public static SongImport _Instance;

    public static void Import()
    {
        string eventType = PushEventButton.PushEventType.ad_mysong.ToString();
        System.Collections.Generic.Dictionary<string, string> globalOption = new System.Collections.Generic.Dictionary<string, string>();
        globalOption.Add("count", (-Facade.Instance.playerData.DIYID).ToString());
        PushEventButton.PushEvent(eventType, globalOption);
        Initialize();
    }

    public static void Initialize()
    {
        if (_Instance == null)
        {
            GameObject go = GameObject.Find("SongImportBehaviour");
            if (go == null)
            {
                go = new GameObject("SongImportBehaviour");
                _Instance = go.AddComponent<SongImport>();
                return;
            }
            // An existing object without the component leaves _Instance null.
            _Instance = go.GetComponent<SongImport>();
        }
    }

    public void onSongExportFinish(string filePath)
    {
        Debug.Log("On Export Finish " + filePath);
		if (string.IsNullOrEmpty(filePath))
        {
            Facade.Instance.OpenPanelCloseClipPanel();
            return;
        }

		if (filePath.Equals("protected"))
		{
			Facade.Instance.ShowMessagePanel(SimpleLocalization.Instance.GetTextFixArabic("copyright"), false, true, 5);
			Facade.Instance.OpenPanelCloseClipPanel();
			return;
		}
		if (filePath.Equals("not_mp3"))
		{
			Facade.Instance.ShowMessagePanel(SimpleLocalization.Instance.GetTextFixArabic("bad_mp3"), false, true, 3);
			Facade.Instance.OpenPanelCloseClipPanel();
            return;
		}

        // The clip name is the file name without extension, and it is resolved back to a stored
        // path. If that fails, a message is shown but the panels are not switched.
        Facade.Instance.CurrentDIYClipName = Path.GetFileNameWithoutExtension(filePath);
        var tmpName = Facade.Instance.CurrentDIYClipName;
        var path = Facade.Instance.DIYGetCLIPpathByName(tmpName);

        if (string.IsNullOrEmpty(path))
        {
			Facade.Instance.ShowMessagePanel(SimpleLocalization.Instance.GetTextFixArabic("bad_mp3"), false, true, 3);
            return;
        }
        else
        {
            Facade.Instance.DIYLoadLocalClip(path);
            Facade.Instance.CLosePanelShowClipPanel();
        }
    }
}
