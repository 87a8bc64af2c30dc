/*
 * Sends event strings and a stop request to static methods of one Java class, which is looked up
 * once on first use and then reused from a static field.
 */
using UnityEngine;

public class AppsFlyerEventAndroidImpl : IAppsFlyerEvent 
{

    private static AndroidJavaClass sUBridgeJavaClass=null;

    private static AndroidJavaClass UBridgeJavaClass
    {
        get
        {
            if (sUBridgeJavaClass==null)
            {
                sUBridgeJavaClass = new AndroidJavaClass("wj.utils.UBridge");
            }
            return sUBridgeJavaClass;
        }
    }

    public void trackEvent(string parameters)
    {
        // The whole parameter string goes to the Java method as one argument.
        UBridgeJavaClass.CallStatic("trackAppsFlyerEvent", parameters);
    }

    //停止在游戏中使用AppsFlyer监听服务
    public void stopTracking()
    {
        UBridgeJavaClass.CallStatic("stopAppsFlyerTracking");
        Debug.Log("Android Stop AppsFlyer Tracking.");
    }
}
