/*
 * Share button handler that adds a link to a fixed message and passes the title and text to the
 * facade's native share call, while isFocus follows application focus.
 */
using UnityEngine;
using UnityEngine.UI;

public class NativeShareScript : MonoBehaviour 
{
    

    bool isFocus;
    public string shareText;
    public string p;

    void Start() 
    {
    }

    public void ShareBtnPress() {
        string url = "https://share.example";
        Facade.Instance.DoNativeShare("点点节奏", "挑战一下？点点节奏 - 魔性音乐！根本停不下来！" + url, false);
        Debug.Log("Share Finish");
    }
    void OnApplicationFocus(bool focus) 
    {
        isFocus = focus;
    }

}
