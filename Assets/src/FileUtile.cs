/*
 * Files of the online music (MusicHelper): songs are cached by item id under
 * persistentDataPath/_music, and listening reports are packed for a URL query.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using UnityEngine;

public static class FileUtile
{
    public static string LocalPath(string id)
    {
        return Application.persistentDataPath + "/_music/" + id;
    }

    /// <summary>
    /// Writes the bytes to LocalPath(name), replacing an older copy.
    /// </summary>
    public static void SaveFileBinary(byte[] data, string name)
    {
        if (data == null)
        {
            return;
        }
        string path = LocalPath(name);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, data);
    }

    /// <summary>
    /// GZip of the text's UTF-8 bytes, as Base64 escaped for a URL query value.
    /// </summary>
    public static string Zip(string text)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(text);
        using (MemoryStream output = new MemoryStream())
        {
            using (GZipStream gzip = new GZipStream(output, CompressionMode.Compress))
            {
                gzip.Write(bytes, 0, bytes.Length);
            }
            return Uri.EscapeDataString(Convert.ToBase64String(output.ToArray()));
        }
    }
}
