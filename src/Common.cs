using UnityEngine;

public class Common
{
    public enum AdsPosition
    {
        Bottom,
        Top,
    }

    public static WJUtils.ChartboostLocation slastShowChartBoostLocation;

    public static void ShowAds(AdsPosition pos)
    {
        WJUtils.ShowAds((int)pos);
    }

    public static void ShowChartBoost(bool checkTime, bool showLoading, WJUtils.ChartboostLocation location)
    {
        slastShowChartBoostLocation = location;
        WJUtils.ShowInterstitial();
    }

    public static void PlaySoundEffect(string key)
    {
        SoundTemplate sound = SoundTemplate.Tem(key);
        if (sound == null)
        {
            return;
        }

        // 互斥音效正在播放时不重复播放
        if (!string.IsNullOrEmpty(sound.MutexSoundID))
        {
            SoundTemplate mutex = SoundTemplate.Tem(sound.MutexSoundID);
            if (mutex != null && WJSound2D.IsPlaying(Resources.Load<AudioClip>("Audio/" + mutex.Name)))
            {
                return;
            }
        }

        WJSound2D.PlayEffect(Resources.Load<AudioClip>("Audio/" + sound.Name), sound.Volume);
    }

    public static string GetString(string key, params object[] args)
    {
        return string.Format(StringsTemplate.Tem(key).text, args);
    }

    public static void ShowFirstTimeRate()
    {
        if (PlayerPrefs.GetInt("first_rate_show", 0) == 0)
        {
            WJUtils.ShowRateUs();
            PlayerPrefs.SetInt("first_rate_show", 1);
            PlayerPrefs.Save();
        }
    }
}
