/*
 * Contract each platform back end fulfils: send one event string, or stop tracking.
 */
using UnityEngine;

public interface IAppsFlyerEvent
{
    void trackEvent(string parameters);

    //停止在游戏中使用AppsFlyer监听服务
    void stopTracking();
}
