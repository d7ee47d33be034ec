/*
 * A song of the music service that MusicHelper keeps (saved as JSON under "MusicItems" through
 * LitJson, so its state is public fields). One marked needDown is fetched from url when Update is
 * ticked: the bytes are saved as soundFile through FileUtile, and needDown is cleared, also when
 * the download fails. ReadFile gives the saved bytes, or marks the song for download again when
 * its file is gone.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

public class MusicData
{
    public string url;
    public string itemId;
    public string soundFile;
    public bool needDown;

    private UnityWebRequest request;

    public void Update()
    {
        if (!needDown)
        {
            return;
        }
        if (request == null)
        {
            request = UnityWebRequest.Get(url);
            request.SendWebRequest();
            return;
        }
        if (!request.isDone)
        {
            return;
        }
        if (string.IsNullOrEmpty(request.error))
        {
            FileUtile.SaveFileBinary(request.downloadHandler.data, soundFile);
        }
        else
        {
            Debug.LogError("[MusicData] download failed " + itemId + ": " + request.error);
        }
        request.Dispose();
        request = null;
        needDown = false;
    }

    public byte[] ReadFile()
    {
        string path = FileUtile.LocalPath(soundFile);
        if (!File.Exists(path))
        {
            needDown = true;
            return null;
        }
        return File.ReadAllBytes(path);
    }
}
