using System;
using System.Collections;
using UnityEngine;

public class IPTool : MonoBehaviour
{
    private static IPTool _ins;
    /// <summary>
    /// Creation is guarded by this flag rather than by checking _ins, so the GameObject is made at
    /// most once per run.
    /// </summary>
    private static bool inited;
    public static IPTool Instance
    {
        get
        {
            if (inited == false)
            {
                _ins = new GameObject("IPTool").AddComponent<IPTool>();
                inited = true;
                DontDestroyOnLoad(_ins.gameObject);
            }
            return _ins;
        }
    }

    public static void GetCountryCode(Action<bool, string> action)
    {
        Instance.StartCoroutine(Instance.TaskGetCountryCode(action));
    }

    IEnumerator TaskGetCountryCode(Action<bool, string> action)
    {
        WWW www = new WWW("http://ip-api.com/json/");
        // Yields until the request finishes, with either text or an error.
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            // Set just before the callback, so an exception thrown inside the callback itself is
            // logged but does not trigger a second call reporting failure.
            bool invoked = false;
            try
            {
                if (Facade.LogEnabled == true)
                {
                    Debug.LogWarning("GetCountryCodeText:" + www.text);
                }
                var jsonData = JsonUtility.FromJson<IPJsonData>(www.text);
                string s = jsonData.countryCode;
                if (Facade.LogEnabled == true)
                {
                    Debug.LogWarning("CountryCode :" + s);
                }
                invoked = true;
                action(true, s);
            }
            catch
            {
                Debug.LogWarning("IPJsonData FromJson Failed");
                if (!invoked)
                {
                    action(false, "null");
                }
            }
        }
        else
        {
            action(false, "null");
        }
        // Runs after the callback in both the success and the error branch.
        www.Dispose();
    }
}
