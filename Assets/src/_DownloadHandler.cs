/*
 * Streams a download straight into a file. The file keeps what earlier tries received: the caller
 * asks the server for the rest with "Range: bytes=<DownedLength>-", and the new bytes are appended.
 * Progress is the share of the whole file on disk, reported through the registered callback as
 * chunks arrive. The file is closed when the content is complete or on OnDispose (after an abort).
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

public class _DownloadHandler : DownloadHandlerScript
{
    private string filePath;
    private FileStream fileStream;
    private long downedLength;
    private long totalLength;
    private Action<float> progressBack;

    public _DownloadHandler(string filePath) : base(new byte[64 * 1024])
    {
        this.filePath = filePath;
        string dir = Path.GetDirectoryName(filePath);
        if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
        {
            Directory.CreateDirectory(dir);
        }
        downedLength = File.Exists(filePath) ? new FileInfo(filePath).Length : 0;
    }

    /// <summary>
    /// Bytes of the file already on disk, the start of the range still to fetch.
    /// </summary>
    public long DownedLength
    {
        get { return downedLength; }
    }

    public void RegisteProgressBack(Action<float> progressBack)
    {
        this.progressBack = progressBack;
    }

    /// <summary>
    /// The length of this response: the bytes still missing after DownedLength.
    /// </summary>
    protected override void ReceiveContentLength(int contentLength)
    {
        totalLength = downedLength + contentLength;
    }

    protected override bool ReceiveData(byte[] data, int dataLength)
    {
        if (data == null || dataLength <= 0)
        {
            return false;
        }
        if (fileStream == null)
        {
            fileStream = new FileStream(filePath, FileMode.Append, FileAccess.Write);
        }
        fileStream.Write(data, 0, dataLength);
        downedLength += dataLength;
        if (progressBack != null)
        {
            progressBack(GetProgress());
        }
        return true;
    }

    protected override float GetProgress()
    {
        if (totalLength <= 0)
        {
            return 0f;
        }
        return Mathf.Clamp01((float)downedLength / totalLength);
    }

    protected override void CompleteContent()
    {
        CloseFile();
        if (progressBack != null)
        {
            progressBack(1f);
        }
    }

    public void OnDispose()
    {
        CloseFile();
        progressBack = null;
    }

    private void CloseFile()
    {
        if (fileStream != null)
        {
            fileStream.Flush();
            fileStream.Close();
            fileStream = null;
        }
    }
}
