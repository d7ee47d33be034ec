/*
 * On Awake, starts Bugly with exception capture and keeps this object across scenes.
 */
using UnityEngine;


public class BuglySetup : MonoBehaviour
{
	void Awake ()
	{
        BuglyAgent.InitWithAppId("YOUR_BUGLY_APP_ID");
        BuglyAgent.EnableExceptionHandler();
        
        DontDestroyOnLoad(this.gameObject);

        Debug.Log("BuglyInited");
	}


}
