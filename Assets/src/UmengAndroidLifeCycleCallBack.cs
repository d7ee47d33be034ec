/*
 * Keeps its object alive across scene loads and forwards application pause, resume and quit to the
 * matching Umeng analytics session calls.
 */
using UnityEngine;

/**
 *友盟统计专用请勿删除
 */
public class UmengAndroidLifeCycleCallBack : MonoBehaviour
{
    //不销毁场景
    void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
    }

    void OnApplicationPause(bool isPause)
    {
        //友盟统计暂停接口
        if (isPause)
        {
            Umeng.Analytics.onPause();
        }
            //友盟统计接口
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
