/*
 * Lets the player adjust the music delay within ±0.2 seconds. Each button adds a step to the
 * current delay, UpdateDelay rounds and displays the result, and the value is written to
 * Facade.MusicDelay. The panel closes on onCloseSettingAction.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;
/// <summary>
/// 这是音乐调节面板类
/// </summary>
public class MusicAdjustmentPanel : MonoBehaviour
{

    private float delay;
    [SerializeField]
    private Text delayText;

    private void Start()
    {
        UpdateDelay(Facade.Instance.MusicDelay);
        Facade.Instance.onCloseSettingAction += ClosePanel;
    }

    private void UpdateDelay(float value)
    {
        // Adds 0.001 away from zero before truncating to hundredths, so a float error such as
        // 0.1499999 still gives 0.15.
        value = (int)((value + 0.001 * (value > 0 ? 1 : -1)) * 100) / 100.0f;
        string str = "";
        if (value > 0)
        {
            str = value.ToString(); ;
        }
        else
        {
            str = (-value).ToString();
        }
        // The absolute value's digits overwrite the "0.00" template, which pads short strings: 0.1
        // becomes "0.10", then "+0.10s".
        StringBuilder sb = new StringBuilder("0.00");
        for (int i = 0; i != str.Length; i++)
        {
            sb[i] = str[i];
        }
        sb.Append("s");
        sb.Insert(0, value >= 0 ? '+' : '-');

        delay = value;
        delayText.text = sb.ToString();
    }

    /// <summary>
    /// 关闭音乐调节面板
    /// </summary>
    public void ClosePanel()
    {
        gameObject.SetActive(false);
    }

    public void ShowPanel()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// 调节按钮功能。会直接显示在面板上。同时把延时传过去 修改延时
    /// </summary>
    /// <param name="addValue"></param>
    public void OnClickAdjustmentBtn(float addValue)
    {
        float temp = addValue + delay;
        // A step that would leave the range is ignored, and delay stays unchanged.
        if (temp < -0.2f || temp > 0.2f)
            return;
        UpdateDelay(temp);
        Facade.Instance.MusicDelay = delay;
    }

    public void OnClickResetBtn()
    {
        UpdateDelay(0);
        Facade.Instance.MusicDelay = delay;
    }
}
