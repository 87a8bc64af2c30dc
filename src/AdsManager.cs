/*
 * Gates interstitial and rewarded ads and reacts to the ad SDK's callbacks. Other code calls the
 * static ShowInserAds and ShowRewardAds to request an ad. Once an instance's Awake has run,
 * WJUtils events route start, close and click notifications back into this component. It tracks
 * them, pauses or resumes an open gameplay window, and continues the game or restarts the continue
 * screen's countdown. Time_Last_InsertAds links the two sides: the close handlers stamp it, and
 * ShowInserAds reads it to keep a 30-second gap between interstitials.
 */
using MTUnityUtils;
using UnityEngine;

public class AdsManager : MonoBehaviour
{
    /// <summary>
    /// Holds the realtime-since-startup seconds of the last interstitial or rewarded close. While
    /// it is still 0, the first interstitial passes the cooldown once the app has run more than 30
    /// seconds.
    /// </summary>
    public static float Time_Last_InsertAds = 0;

    void Awake()
    {
        // Handlers are added here and never removed, so this component must exist before an ad
        // runs for the pause, resume and continue logic to take effect.
        WJUtils.onInterstitialStart += OnInserAdsStart;
        WJUtils.onInterstitialStop += OnInserAdsClose;
        WJUtils.OnGetFreeRewardVideoStart += OnRewardAdsStart;
        WJUtils.OnGetFreeRewardVideoClose += OnRewardAdsClose;
        WJUtils.onAdsClick += OnAdsClick;
    }

    public static void ShowInserAds()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return;
        }

        // On a fresh install the first call shows nothing and only clears the new-app flag, so a
        // new user's first interstitial chance is skipped.
        if (GameData.GetNewApp())
        {
            GameData.SetNewApp(false);
            return;
        }

        //最低得分10分以上才出广告
        if (GameData.GetScoreBest() < 10)
        {
            return;
        }

        // The 30-second cooldown applies only while both GDPR flags are true; if either is off,
        // the ad is requested anyway. Example: closed at 80 s, now 100 s, flags on: 20 is not over
        // 30, so only a cooldown failure is tracked.
        if (Time.realtimeSinceStartup - Time_Last_InsertAds > 30 || !GameData.GetGDPR_Analytics() || !GameData.GetGDPR_ADS())
        {
            Common.ShowChartBoost(true, true, WJUtils.ChartboostLocation.LevelComplete);
        }
        else
        {
            MTHelper.TrackADS(7, 2, MTHelper.ADS_FAILED.Cooldown);
        }
    }

    /// <summary>
    /// Returns true only when a rewarded video was ready and playback was requested; the outcome
    /// arrives later through OnRewardAdsClose. Without network or a ready video it shows a message
    /// box, tracks the reason and returns false.
    /// </summary>
    public static bool ShowRewardAds()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            UIManager.Instance.OpenWindow<UIMessageBox>(EUIName.MessageBox, (win)=> {
                win.Open(StringsTemplate.Tem("@1030").text, string.Empty, null);
            });
            MTHelper.TrackADS(7, 1, MTHelper.ADS_FAILED.NetworkNotReachable);
        }
        else if (WJUtils.IsGetFreeRewardVideoReady(false, string.Empty))
        {
            MTHelper.TrackADS(5, 1, MTHelper.ADS_FAILED.None);

            WJUtils.PlayGetFreeRewardVideo("ContinueLevel", true);
            return true;
        }
        else
        {
            UIManager.Instance.OpenWindow<UIMessageBox>(EUIName.MessageBox, (win) => {
                win.Open(StringsTemplate.Tem("@1032").text, string.Empty, null);
            });
            MTHelper.TrackADS(7, 1, MTHelper.ADS_FAILED.NotReady);
        }
        return false;
    }

    void OnInserAdsStart()
    {
        if (Common.slastShowChartBoostLocation == WJUtils.ChartboostLocation.HomeScreen)
        {
            MTHelper.TrackADS(5, 4, MTHelper.ADS_FAILED.None);
        }
        else
        {
            MTHelper.TrackADS(5, 2, MTHelper.ADS_FAILED.None);
        }

        UIGamePlay winGamePlay = UIManager.Instance.GetOpenWindow<UIGamePlay>(EUIName.GamePlay);
        if (winGamePlay != null)
        {
            winGamePlay.ButtonEvent_Pause();
        }
    }

    void OnInserAdsClose()
    {
        Time_Last_InsertAds = Time.realtimeSinceStartup;
        if (Common.slastShowChartBoostLocation == WJUtils.ChartboostLocation.HomeScreen)
        {
            MTHelper.TrackADS(6, 4, MTHelper.ADS_FAILED.None);
        }
        else
        {
            MTHelper.TrackADS(6, 2, MTHelper.ADS_FAILED.None);
        }

        UIGamePlay winGamePlay = UIManager.Instance.GetOpenWindow<UIGamePlay>(EUIName.GamePlay);
        if (winGamePlay != null)
        {
            winGamePlay.ButtonEvent_PauseContinue();
        }
    }

    void OnRewardAdsStart(string getFreeLockKey, int rewarded)
    {
        MTHelper.TrackADS(5, 1, MTHelper.ADS_FAILED.None);
    }

    void OnRewardAdsClose(string getFreeLockKey, int rewarded)
    {
        MTHelper.TrackADS(6, 1, MTHelper.ADS_FAILED.None);

        Debug.Log("===========RewardAdsCallback: " + getFreeLockKey + "===" + WJUtils.IsGetFreeUnlocked(getFreeLockKey));
        // When the key reports unlocked, the game continues; otherwise the open continue window's
        // countdown restarts.
        if (WJUtils.IsGetFreeUnlocked(getFreeLockKey))
        {
            GameSceneManager.Instance.ContinueGame();
        }
        else
        {
            UIGameContinue win = UIManager.Instance.GetOpenWindow<UIGameContinue>(EUIName.GameContinue);
            win.ResetCountDown();
        }
        // Rewarded closes also restart the interstitial cooldown.
        Time_Last_InsertAds = Time.realtimeSinceStartup;
    }

    void OnAdsClick(int action)
    {
        if (action == 1)
        {
            MTHelper.TrackADS(8, 3, MTHelper.ADS_FAILED.None);
            MTHelper.TrackAppsflyerAndFacebook("click banner");
        }
        else if (action == 2)
        {
            if (Common.slastShowChartBoostLocation == WJUtils.ChartboostLocation.HomeScreen)
            {
                MTHelper.TrackADS(8, 4, MTHelper.ADS_FAILED.None);
            }
            else
            {
                MTHelper.TrackADS(8, 2, MTHelper.ADS_FAILED.None);
            }
            MTHelper.TrackAppsflyerAndFacebook("click inter");
        }
        else if (action == 3)
        {
            MTHelper.TrackADS(8, 1, MTHelper.ADS_FAILED.None);
            MTHelper.TrackAppsflyerAndFacebook("click rewarded");
        }
    }
}
