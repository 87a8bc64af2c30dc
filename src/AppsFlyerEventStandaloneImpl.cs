/*
 * Used outside Android and iOS device builds: it writes each call to the Unity console and sends
 * nothing.
 */
using UnityEngine;

public class AppsFlyerEventStandaloneImpl : IAppsFlyerEvent {

    public void trackEvent(string parameters)
    {
        Debug.Log(string.Format("AppsFlyerEvent=>  parameters:{0}【编辑模式】", parameters));
    }

    //停止在游戏中使用AppsFlyer监听服务
    public void stopTracking()
    {
        Debug.Log("AppsFlyer Stop Tracking.");
    }
}
