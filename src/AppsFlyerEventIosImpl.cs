/*
 * Calls two native functions resolved inside the app binary itself through the "__Internal"
 * import: one sends an event string, the other stops tracking.
 */
using System;
using System.Runtime.InteropServices;

public class AppsFlyerEventIosImpl : IAppsFlyerEvent {

    [DllImport("__Internal")]
    private static extern void _trackAppsFlyerEvent(String parameters);

    public void trackEvent(String parameters)
    {
        _trackAppsFlyerEvent(parameters);
    }

    [DllImport("__Internal")]
    private static extern void _stopTracking();

    //停止在游戏中使用AppsFlyer监听服务
    public void stopTracking()
    {
        _stopTracking();
    }
}
