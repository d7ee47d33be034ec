/*
 * Pairs a download URL with a target path; HttpDownload declares no members.
 */
using UnityEngine;

public class DownLoaderEnum
{
    public string url;
    public string path;
    public DownLoaderEnum(string URL, string PATH)
    {
       
        url = URL;
        path = PATH;
    }

}

public class HttpDownload
{
   
}
