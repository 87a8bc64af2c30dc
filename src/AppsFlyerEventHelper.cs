using System;
using System.Collections.Generic;
using UnityEngine;


public class AppsFlyerEventHelper 
{

    private static IAppsFlyerEvent sAppsFlyerEvent=null;
    static private IAppsFlyerEvent appsFlyerEvent
    {
        get
        {
            if (sAppsFlyerEvent == null)
            {
#if UNITY_ANDROID && !UNITY_EDITOR
                sAppsFlyerEvent = new AppsFlyerEventAndroidImpl();
#elif UNITY_IOS && !UNITY_EDITOR
                sAppsFlyerEvent = new AppsFlyerEventIosImpl();
#else
                sAppsFlyerEvent = new AppsFlyerEventStandaloneImpl();
#endif
            }
            return sAppsFlyerEvent;
        }
    }

    /// <summary>
    /// 记录自定义事件
    /// </summary>
    public static void LogCustomEvent(string eventName, Dictionary<string, string> parameters)
    {
        //自定义事件
        var values = eventName;
        if (parameters != null)
        {
            foreach (KeyValuePair<string, string> kvp in parameters)
            {
                values += String.Format(",{0},{1}", kvp.Key, kvp.Value);
            }
        }
        appsFlyerEvent.trackEvent(values);
    }

    /// <summary>
    /// 记录自定义事件
    /// </summary>
    public static void LogCustomEvent(string eventName, string key, string value)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>(1);

        parameters[key] = value;

        LogCustomEvent(eventName, parameters);
    }

    public static void LogCustomEvent(string eventName)
    {
        LogCustomEvent(eventName, null);
    }
    /// <summary>
    /// 记录内购事件
    /// </summary>
    public static void LogPurchaseEvent(int revenue, string content_type, string content_id, string currency)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters["af_revenue"] = revenue.ToString();
        parameters["af_content_type"] = content_type;
        parameters["af_content_id"] = content_id;
        parameters["af_currency"] = currency;
        LogCustomEvent("af_purchase",parameters);
    }

    /// <summary>
    /// 停止在游戏中使用AppsFlyer监听服务
    /// </summary>
    public static void stopTracking()
    {
        appsFlyerEvent.stopTracking();
    }
}
