// Stand-in for the publisher SDK (WJUtils): prefabs through Resources, banner, interstitial and rewarded-video ads that log and raise their events, GDPR consent (logged), device id and the native dialogs. Nothing is paid for.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// A static fake of the ad and platform SDK: prefabs load through Resources, and ads, dialogs and
/// consent only log. Playing a rewarded video unlocks its key and raises start then close with 1,
/// and an interstitial raises start then stop at once. Environment variables set video readiness,
/// the GDPR type and the device id. EngineHost.Resetting clears every event, the unlocked keys and
/// banner visibility.
/// </summary>
public static class WJUtils
{
    public enum ChartboostLocation { HomeScreen, LevelComplete }
    public enum EWJSDKAction { eWJShowExit }

    public static event Action onInterstitialStart;
    public static event Action onInterstitialStop;
    public static event Action<string, int> OnGetFreeRewardVideoStart;
    public static event Action<string, int> OnGetFreeRewardVideoClose;
    public static event Action<int> onAdsClick;

    static readonly HashSet<string> s_Unlocked = new HashSet<string>();
    static bool s_AdsVisible;

    static WJUtils()
    {
        EngineHost.Resetting += () =>
        {
            onInterstitialStart = null;
            onInterstitialStop = null;
            OnGetFreeRewardVideoStart = null;
            OnGetFreeRewardVideoClose = null;
            onAdsClick = null;
            s_Unlocked.Clear();
            s_AdsVisible = false;
        };
    }

    public static GameObject InstantiatePrefab(string path)
    {
        return UnityEngine.Object.Instantiate(Resources.Load<GameObject>(path));
    }

    /// <summary>Under the parent, keeping the prefab's local position.</summary>
    public static GameObject InstantiatePrefab(string path, GameObject parent)
    {
        return UnityEngine.Object.Instantiate(Resources.Load<GameObject>(path), parent.transform);
    }

    public static GameObject InstantiatePrefab(string path, Vector3 position, Quaternion rotation, GameObject parent)
    {
        return UnityEngine.Object.Instantiate(Resources.Load<GameObject>(path), position, rotation, parent.transform);
    }

    public static void ShowAds(int position)
    {
        Debug.Log("[SDK] banner shown at position " + position);
        s_AdsVisible = true;
    }

    public static void HideAds()
    {
        s_AdsVisible = false;
    }

    public static bool IsAdsVisible()
    {
        return s_AdsVisible;
    }

    public static void ShowInterstitial()
    {
        Debug.Log("[SDK] interstitial shown");
        onInterstitialStart?.Invoke();
        onInterstitialStop?.Invoke();
    }

    /// <summary>Ready unless the environment variable WJ_REWARD_NOT_READY is "1".</summary>
    public static bool IsGetFreeRewardVideoReady(bool showLoading, string key)
    {
        return Environment.GetEnvironmentVariable("WJ_REWARD_NOT_READY") != "1";
    }

    public static void PlayGetFreeRewardVideo(string key, bool showLoading)
    {
        Debug.Log("[SDK] rewarded video shown for " + key);
        s_Unlocked.Add(key);
        OnGetFreeRewardVideoStart?.Invoke(key, 1);
        OnGetFreeRewardVideoClose?.Invoke(key, 1);
    }

    public static bool IsGetFreeUnlocked(string key)
    {
        return s_Unlocked.Contains(key);
    }

    /// <summary>Stands for the user clicking an ad: 1 banner, 2 interstitial, 3 rewarded.</summary>
    public static void ClickAds(int action)
    {
        Debug.Log("[SDK] ad clicked: " + action);
        onAdsClick?.Invoke(action);
    }

    public static void setGDPRAdsConsent(bool consent)
    {
        Debug.Log("[SDK] GDPR ads consent " + consent);
    }

    /// <summary>The int in the environment variable WJ_GDPR_REGION (1 = EU), 0 when unset.</summary>
    public static int GetUserGDPRType()
    {
        int type;
        return int.TryParse(Environment.GetEnvironmentVariable("WJ_GDPR_REGION"), out type) ? type : 0;
    }

    /// <summary>WJ_DEVICE_ID when set, else the machine id (hex digits).</summary>
    public static string GetDeviceUID()
    {
        string id = Environment.GetEnvironmentVariable("WJ_DEVICE_ID");
        if (!string.IsNullOrEmpty(id))
            return id;
        return new string(File.ReadAllText("/etc/machine-id").Where(Uri.IsHexDigit).ToArray());
    }

    public static void CallAction_Void(int action, string arg)
    {
        if (action == (int)EWJSDKAction.eWJShowExit)
            Debug.Log("[SDK] exit dialog shown");
    }

    public static void RegisterNotification()
    {
        Debug.Log("[SDK] notifications registered");
    }

    public static void ShowRateUs()
    {
        Debug.Log("[SDK] rate prompt shown");
    }
}
