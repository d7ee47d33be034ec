/*
 * Calls the Android system vibrator through JNI and also queues vibrations that fire a given
 * number of frames later. The activity handles are fetched when the class is first used. Init then
 * looks up the vibrator service and creates a VibrationBehaviour object only once, guarded by
 * `inited`. That object counts down the frame delays that VibrateDelay adds to its list.
 */
using UnityEngine;

public static class Vibration
{
    /// <summary>
    /// Must be assigned before calling Vibrate or Cancel, because invoking a null delegate throws
    /// NullReferenceException; when it returns false, those calls do nothing.
    /// </summary>
    public static System.Func<bool> enabled;
    private static VibrationBehaviour vb ;
    /// <summary>
    /// Android 振动服务
    /// </summary>
    public static AndroidJavaObject vibrator;

    public const string vibrate = "vibrate";

    /// <summary>
    /// 是否完成初始化
    /// </summary>
    public static bool inited = false;
    /// <summary>
    /// unity类
    /// </summary>
    public static AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
    /// <summary>
    /// 当前的Activity
    /// </summary>
    public static AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

    public static void Init()
    {
        if (!inited)
        {
            // Init needs currentActivity, which the static initializers have already resolved, and
            // it runs only until `inited` is set.
            vibrator = currentActivity.Call<AndroidJavaObject>("getSystemService", "vibrator");

            inited = true;
            // One behaviour object is created for the life of the class, and every delayed
            // vibration goes through its countList.
            Vibration.vb = new GameObject("VibrationBehaviour").AddComponent<VibrationBehaviour>();

        }
       
    }

    /// <summary>
    /// 开始默认振动
    /// </summary>
    public static void Vibrate()
    {
        if (!enabled())
        {
            return ;
        }
        if (!inited)
        {
            Init();
        }
        vibrator.Call(vibrate);
    }

    /// <summary>
    /// Skips the enabled check; the delayed call to Vibrate(15) checks `enabled` when the countdown
    /// ends. delayFrame must be at least 1, because the countdown fires only when a count reaches
    /// exactly zero after being decremented.
    /// </summary>
    public static void VibrateDelay(long milliseconds,int delayFrame)
    {
        if (!inited)
        {
            Init();
        }
        vb.countList.Add(delayFrame);
    }

    /// <summary>
    /// 震动 milliseconds 毫秒
    /// </summary>
    /// <param name="milliseconds">震动毫秒数</param>
    public static void Vibrate(long milliseconds)
    {

        if (!enabled())
        {
            return;
        }
        if (!inited)
        {
            Init();
        }
        vibrator.Call(vibrate, milliseconds);
    }

    /// <summary>
    /// 指定方式震动
    /// </summary>
    /// <param name="pattern">震动方式数组 long[] {等待毫秒，震动毫秒，等待毫秒，震动毫秒，......}</param>
    /// <param name="repeat">从数组以下标repeat处开始循环, -1 不循环</param>
    public static void Vibrate(long[] pattern, int repeat)
    {
        if (!enabled())
        {
            return;
        }
        if (!inited)
        {
            Init();
        }
        vibrator.Call(vibrate, pattern, repeat);
    }

    /// <summary>
    /// 停止震动
    /// </summary>
    public static void Cancel()
    {
        if (!enabled())
        {
            return;
        }
        if (!inited)
        {
            Init();
        }
        vibrator.Call("cancel");
    }
}
