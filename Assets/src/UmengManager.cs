/*
 * Persists across scenes and maps Unity's pause callback to Umeng onPause or onResume, and
 * application quit to onKillProcess.
 */
using UnityEngine;

/// <summary>
/// 管理友盟api调用
/// </summary>
public class UmengManager : MonoBehaviour
{
    //不销毁场景
    void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
    }

    void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            Umeng.Analytics.onPause();
        }
        else
        {
            Umeng.Analytics.onResume();
        }
    }

    void OnApplicationQuit()
    {
        Umeng.Analytics.onKillProcess();
    }
}
