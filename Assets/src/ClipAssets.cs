/*
 * Asset that looks up audio clips by name from three sources: the serialized list, clips added at
 * runtime as downloads, and clips added as DIY. Non-DIY lookups try the download dictionary first
 * and fall back to the first list entry with a matching name; DIY lookups use only the DIY
 * dictionary. Both dictionaries are NonSerialized, so they are not saved with the asset.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "ClipAssets")]
public class ClipAssets : ScriptableObject
{
    public List<AudioClip> list = new List<AudioClip>();

    ///网络下载的Clip
    [System.NonSerializedAttribute]
    private Dictionary<string, AudioClip> netClipDict =
      new Dictionary<string, AudioClip>();


    ///用户上传的unity3d文件中带有的Clip
    [System.NonSerializedAttribute]
    public Dictionary<string, AudioClip> DIYClipDict =
      new Dictionary<string, AudioClip>();


    /// <summary>
    /// Adding under a name that already exists replaces the clip, so each dictionary holds one clip
    /// per name.
    /// </summary>
    public void AddClip(string clipName, AudioClip clip, bool diy)
    {
        if (diy)
        {
            if (DIYClipDict.ContainsKey(clipName) == false)
            {
                DIYClipDict.Add(clipName, clip);
            }
            else
            {
                DIYClipDict[clipName] = clip;
            }
        }
        else
        {
            if (netClipDict.ContainsKey(clipName) == false)
            {
                netClipDict.Add(clipName, clip);
            }
            else
            {
                netClipDict[clipName] = clip;
            }
        }
    }

    public bool HasClip(string clipName, bool diy)
    {
        if (diy)
        {
            return DIYClipDict.ContainsKey(clipName);
        }
        else
        {
            if (netClipDict.ContainsKey(clipName) == false)
            {
                foreach (var clip in list)
                {
                    if (clip.name == clipName)
                    {
                        return true;
                    }
                }
                return false;
            }
            else
            {
                return true;
            }
        }
    }

    /// <summary>
    /// 不用检测key是否存在，不存在时会返回null
    /// </summary>
    public AudioClip GetClip(string clipName, bool diy)
    {
        AudioClip ret = null;
        if (diy)
        {
            DIYClipDict.TryGetValue(clipName, out ret);
        }
        else
        {
            // A downloaded clip shadows a list clip with the same name; the list is scanned only
            // on a dictionary miss.
            if (netClipDict.TryGetValue(clipName, out ret) == false)
            {
                foreach (var clip in list)
                {
                    if (clip.name == clipName)
                    {
                        ret = clip;
                        break;
                    }
                }
            }
        }
        return ret;
    }
}
