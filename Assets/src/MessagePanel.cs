/*
 * Shows one of three modes on a shared panel: a dialog, a toast, or a toast with an icon. Each
 * Show method hides the other modes' backgrounds. Update closes the panel once a toast outlives
 * toastTime, but a dialog stays open.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 主菜单 中的日志
/// </summary>
public class MessagePanel : MonoBehaviour {
    
    public GameObject bg;
    public Text text;
    public GameObject closeButton;

    public GameObject toastbg;
    public Text toastText;

    public GameObject iconToastBG;
    public Image iconToastImage;
    public Text iconToastText;

    public float toastTime = 3;
    float timeCount = 0;

    public void Show(string str, bool showCloseButton)
    {
        gameObject.SetActive(true);
        bg.SetActive(true);
        text.text = str;
        closeButton.SetActive(showCloseButton);

        toastbg.SetActive(false);
        iconToastBG.SetActive(false);
    }
    
    /// <summary>
    /// 显示短时间飘窗，到时后自动关闭
    /// </summary>
    public void ShowToast(string str,float keepTime = 3)
    {
        gameObject.SetActive(true);
        toastbg.SetActive(true);
        toastText.text = str;
        bg.SetActive(false);
        timeCount = 0;
        // keepTime stays in toastTime afterwards. timeCount is reset so each toast gets its full
        // time.
        toastTime = keepTime;

        iconToastBG.SetActive(false);
    }

    public void ShowIconToast(string str,Sprite icon,float keepTime=3)
    {
        toastbg.SetActive(false);
        iconToastText.text = str;
        iconToastImage.sprite = icon;
        bg.SetActive(false);
        timeCount = 0;
        toastTime = keepTime;
        iconToastBG.SetActive(true);
        gameObject.SetActive(true);
    }
    
    /// <summary>
    /// Runs only while the panel is active, so the timer stops once the panel hides.
    /// </summary>
    void Update()
    {
        if(toastbg.activeSelf || iconToastBG.activeSelf)
        {
            timeCount += Time.deltaTime;
            if(timeCount > toastTime)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
