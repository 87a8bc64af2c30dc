/*
 * Persists the player's progress, settings, consent choices and A/B assignment in PlayerPrefs
 * through static getter and setter pairs, each with a default used when the key is absent. Several
 * setters trigger follow-up work: SetLevelCurrent, SetScoreBest and SetLogin feed one-shot
 * milestone events to analytics. Each milestone is guarded by its own PlayerPrefs flag, so it
 * fires at most once per install. Track_AF_Login depends on the first-login date that SetLogin
 * stores. At startup InitABType derives the game mode and a version tag; the mode is stored on
 * first run and reused afterwards.
 */
using System;
using MTUnityUtils;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GameData
{
    //数据储存
    const string KEY_FIRST_LOGIN_DATE = "RC_FirstLoginDate"; // 用户第一次进入游戏的日期 保存格式yyyy-M-d
    const string KEY_SKIN = "RC_Skin"; // 当前使用球的皮肤名字
    const string KEY_SCORE = "RC_Score"; // 历史最好成绩
    const string KEY_VIBRATE = "RC_Vibrate";//震动
    const string KEY_NEWAPP = "RC_NewApp";//是否新用户
    const string KEY_SCORE_CONTINUE = "RC_ScoreContinue"; // Continue游戏时的当前分数
    const string KEY_LEVEL_TIME_CONTINUE = "RC_LevelTimeContinue"; // Continue游戏时，关卡时间的进度
    const string KEY_LEVEL_CURRENT = "RC_LevelCurrent"; // 当前关卡
    const string KEY_LOGIN_DAYS = "RC_LoginDays"; // 累计登陆次数
    const string KEY_LOGIN_DATE = "RC_LoginDate"; // 最后一次登陆的日期 保存格式:yyyy-M-d
    const string KEY_OBSTACLE_CLEAR = "RC_ObstacleClear"; // 累计消除的阻挡物
    const string KEY_PERFECT_NUM = "RC_PerfectNum"; // 完美消除的次数
    const string KEY_NEW_SKIN_HINT = "RC_NewSkinHint"; // 新皮肤提示

    const string KEY_RATE_NO_ADS = "RC_FisrtRateNoAds";//第一次评分后关闭广告
    const string KEY_GDPR_EU_USER = "RC_GDPR_EUUser";
    const string KEY_GDPR_VERIFY = "RC_GDPR_Verify";
    const string KEY_GDPR_ANALYTICS = "RC_GDPR_ANALYTICS";
    const string KEY_GDPR_ADS = "RC_GDPR_ADS";


    /// <summary>
    /// Stores any int, but GetGDPR_EUUser reports true only for a stored 1; before any call the
    /// user counts as non-EU.
    /// </summary>
    public static void SetGDPR_EUUser(int type)
    {
        PlayerPrefs.SetInt(KEY_GDPR_EU_USER, type);
        PlayerPrefs.Save();
    }

    public static bool GetGDPR_EUUser()
    {
        return PlayerPrefs.GetInt(KEY_GDPR_EU_USER, 0) == 1;
    }

    public static void SetGDPR_Verify(bool verify)
    {
        PlayerPrefs.SetInt(KEY_GDPR_VERIFY, verify? 1 : 0);
        PlayerPrefs.Save();
    }
    public static bool GetGDPR_Verify()
    {
        return PlayerPrefs.GetInt(KEY_GDPR_VERIFY, 0) == 1;
    }

    public static void SetGDPR_Analytics(bool allow)
    {
        PlayerPrefs.SetInt(KEY_GDPR_ANALYTICS, allow? 1 : 0);
        PlayerPrefs.Save();
    }
    /// <summary>
    /// Defaults to 1, so analytics counts as allowed until a refusal is stored; GetGDPR_ADS below
    /// has the same default.
    /// </summary>
    public static bool GetGDPR_Analytics()
    {
        return PlayerPrefs.GetInt(KEY_GDPR_ANALYTICS, 1) == 1;
    }

    public static void SetGDPR_ADS(bool allow)
    {
        PlayerPrefs.SetInt(KEY_GDPR_ADS, allow ? 1 : 0);
        PlayerPrefs.Save();
    }
    public static bool GetGDPR_ADS()
    {
        return PlayerPrefs.GetInt(KEY_GDPR_ADS, 1) == 1;
    }

    /// <summary>
    /// Only EU users go past the first check. For them, analytics tracking stops when it is
    /// disallowed, and the ads SDK receives the stored ads consent; non-EU users return before
    /// either call.
    /// </summary>
    public static void InitGDPRState()
    {
        if (!GetGDPR_EUUser())
            return;

        if (!GameData.GetGDPR_Analytics())
            AppsFlyerEventHelper.stopTracking();

        WJUtils.setGDPRAdsConsent(GetGDPR_ADS());
    }

    /// <summary>
    /// Each milestone fires once per install, when the stored level first reaches its threshold. A
    /// jump past several thresholds fires them all in one call: reaching level 35 for the first
    /// time sends both the 10 and 30 events.
    /// </summary>
    public static void Track_AF_Level()
    {
        int level = GetLevelCurrent();

        if(level >= 10 && PlayerPrefs.GetInt("level 10 reached", 0) == 0)
        {
            PlayerPrefs.SetInt("level 10 reached", 1);
            PlayerPrefs.Save();
            MTHelper.TrackAppsflyerAndFacebook("level 10 reached");
        }

        if (level >= 30 && PlayerPrefs.GetInt("level 30 reached", 0) == 0)
        {
            PlayerPrefs.SetInt("level 30 reached", 1);
            PlayerPrefs.Save();
            MTHelper.TrackAppsflyerAndFacebook("level 30 reached");
        }

        if (level >= 60 && PlayerPrefs.GetInt("level 60 reached", 0) == 0)
        {
            PlayerPrefs.SetInt("level 60 reached", 1);
            PlayerPrefs.Save();
            MTHelper.TrackAppsflyerAndFacebook("level 60 reached");
        }
    }

    /// <summary>
    /// Uses the same once-only pattern against the stored best score. A first best of 250 sends the
    /// 100 and 200 events, while 300 and above wait for a later call.
    /// </summary>
    public static void Track_AF_Score()
    {
        int score = GetScoreBest();

        if (score >= 100 && PlayerPrefs.GetInt("100 score reached", 0) == 0)
        {
            PlayerPrefs.SetInt("100 score reached", 1);
            PlayerPrefs.Save();
            MTHelper.TrackAppsflyerAndFacebook("100 score reached");
        }

        if (score >= 200 && PlayerPrefs.GetInt("200 score reached", 0) == 0)
        {
            PlayerPrefs.SetInt("200 score reached", 1);
            PlayerPrefs.Save();
            MTHelper.TrackAppsflyerAndFacebook("200 score reached");
        }

        if (score >= 300 && PlayerPrefs.GetInt("300 score reached", 0) == 0)
        {
            PlayerPrefs.SetInt("300 score reached", 1);
            PlayerPrefs.Save();
            MTHelper.TrackAppsflyerAndFacebook("300 score reached");
        }

        if (score >= 500 && PlayerPrefs.GetInt("500 score reached", 0) == 0)
        {
            PlayerPrefs.SetInt("500 score reached", 1);
            PlayerPrefs.Save();
            MTHelper.TrackAppsflyerAndFacebook("500 score reached");
        }

        if (score >= 1000 && PlayerPrefs.GetInt("1000 score reached", 0) == 0)
        {
            PlayerPrefs.SetInt("1000 score reached", 1);
            PlayerPrefs.Save();
            MTHelper.TrackAppsflyerAndFacebook("1000 score reached");
        }

        if (score >= 2000 && PlayerPrefs.GetInt("2000 score reached", 0) == 0)
        {
            PlayerPrefs.SetInt("2000 score reached", 1);
            PlayerPrefs.Save();
            MTHelper.TrackAppsflyerAndFacebook("2000 score reached");
        }
    }

    /// <summary>
    /// Subtracting the stored date, which is midnight, from the current time makes ts.Days the
    /// number of whole days since the first-login day; for example, 1 day and 10 hours gives 1.
    /// Each check needs an exact match, so a launch on day 2 sends nothing, and day 3 is recorded
    /// only if the app is opened on that day.
    /// </summary>
    public static void Track_AF_Login()
    {
        string[] first_date = PlayerPrefs.GetString(KEY_FIRST_LOGIN_DATE, "0-0-0").Split('-');
        DateTime firstLogin = new DateTime(int.Parse(first_date[0]), int.Parse(first_date[1]), int.Parse(first_date[2]));
        TimeSpan ts = DateTime.Now - firstLogin;

        if (ts.Days == 1 && PlayerPrefs.GetInt("Day 1 Retained", 0) == 0)
        {
            PlayerPrefs.SetInt("Day 1 Retained", 1);
            PlayerPrefs.Save();
            MTHelper.TrackAppsflyerAndFacebook("Day 1 Retained");
        }

        if (ts.Days == 3 && PlayerPrefs.GetInt("Day 3 Retained", 0) == 0)
        {
            PlayerPrefs.SetInt("Day 3 Retained", 1);
            PlayerPrefs.Save();
            MTHelper.TrackAppsflyerAndFacebook("Day 3 Retained");
        }

        if (ts.Days == 7 && PlayerPrefs.GetInt("Day 7 Retained", 0) == 0)
        {
            PlayerPrefs.SetInt("Day 7 Retained", 1);
            PlayerPrefs.Save();
            MTHelper.TrackAppsflyerAndFacebook("Day 7 Retained");
        }

        if (ts.Days == 14 && PlayerPrefs.GetInt("Day 14 Retained", 0) == 0)
        {
            PlayerPrefs.SetInt("Day 14 Retained", 1);
            PlayerPrefs.Save();
            MTHelper.TrackAppsflyerAndFacebook("Day 14 Retained");
        }
    }

    /// <summary>
    /// Clears the score, continue state, level and the two counters; skin, vibration, login,
    /// consent, A/B and milestone flags stay.
    /// </summary>
    public static void ClearGameLevelData()
    {
        PlayerPrefs.DeleteKey(KEY_SCORE);
        PlayerPrefs.DeleteKey(KEY_SCORE_CONTINUE);
        PlayerPrefs.DeleteKey(KEY_LEVEL_TIME_CONTINUE);
        PlayerPrefs.DeleteKey(KEY_LEVEL_CURRENT);
        PlayerPrefs.DeleteKey(KEY_OBSTACLE_CLEAR);
        PlayerPrefs.DeleteKey(KEY_PERFECT_NUM);
    }

    public static void SetRateNoAds(bool noAds)
    {
        PlayerPrefs.SetInt(KEY_RATE_NO_ADS, noAds ? 1 : 0);
        PlayerPrefs.Save();
    }

    public static bool GetRateNoAds()
    {
        return PlayerPrefs.GetInt(KEY_RATE_NO_ADS, 0) == 1;
    }

    public static void SetSkin(string name)
    {
        PlayerPrefs.SetString(KEY_SKIN, name);
        PlayerPrefs.Save();
    }

    public static string GetSkin()
    {
        return PlayerPrefs.GetString(KEY_SKIN, "Ball_1");
    }

    /// <summary>
    /// Returns true only for a strictly higher score. That score is saved, reported to the
    /// leaderboard when the user is signed in, and checked against score milestones. The rating
    /// prompt runs only once a previous best exists, either on a new best or on any score of 100 or
    /// more. Example: best 120 and score 110 returns false but still reaches the prompt, while a
    /// first score of 50 is saved and returns true without it.
    /// </summary>
    public static bool SetScoreBest(int score)
    {
        int lastScoreBest = GetScoreBest();
        if (score > lastScoreBest)
        {
            Debug.Log("=========set best score : " + score + "==old score=" + GetScoreBest());
            PlayerPrefs.SetInt(KEY_SCORE, score);
            PlayerPrefs.Save();

            if (Social.localUser.authenticated)
            {
                Social.ReportScore(score, "ColorTube_leaderboard", null);
            }

            if (lastScoreBest > 0)
            {
                // While "first_rate_show" is still 0, the rate-no-ads flag is set before the
                // prompt is called.
                if (PlayerPrefs.GetInt("first_rate_show", 0) == 0)
                {
                    GameData.SetRateNoAds(true);
                }
                Common.ShowFirstTimeRate();
            }

            Track_AF_Score();
            return true;
        }

        if(lastScoreBest > 0 && score >= 100)
        {
            if (PlayerPrefs.GetInt("first_rate_show", 0) == 0)
            {
                GameData.SetRateNoAds(true);
            }
            Common.ShowFirstTimeRate();
        }
        return false;
    }

    public static int GetScoreBest()
    {
        return PlayerPrefs.GetInt(KEY_SCORE, 0);
    }

    public static bool GetVibrate()
    {
        return PlayerPrefs.GetInt(KEY_VIBRATE, 1) == 1;
    }

    public static void SetVibrate(bool open)
    {
        PlayerPrefs.SetInt(KEY_VIBRATE, open ? 1 : 0);
        PlayerPrefs.Save();
    }


    /// <summary>
    /// A missing key reads as 1, so a fresh install counts as new until SetNewApp clears it.
    /// </summary>
    public static bool GetNewApp()
    {
        return PlayerPrefs.GetInt(KEY_NEWAPP, 1) > 0;
    }

    public static void SetNewApp(bool bNew = false)
    {
        PlayerPrefs.SetInt(KEY_NEWAPP, bNew ? 1 : 0);
        PlayerPrefs.Save();
    }

    public static void SetScoreContinue(int score)
    {
        PlayerPrefs.SetInt(KEY_SCORE_CONTINUE, score);
    }

    public static int GetScoreContinue()
    {
        return PlayerPrefs.GetInt(KEY_SCORE_CONTINUE, 0);
    }

    public static void SetLevelTimeContinue(float time)
    {
        PlayerPrefs.SetFloat(KEY_LEVEL_TIME_CONTINUE, time);
        PlayerPrefs.Save();
    }

    public static float GetLevelTimeContinue()
    {
        return PlayerPrefs.GetFloat(KEY_LEVEL_TIME_CONTINUE, 0);
    }

    /// <summary>
    /// Every level save also re-runs the level milestone checks.
    /// </summary>
    public static void SetLevelCurrent(int level)
    {
        PlayerPrefs.SetInt(KEY_LEVEL_CURRENT, level);
        PlayerPrefs.Save();

        Track_AF_Level();
    }

    public static int GetLevelCurrent()
    {
        return PlayerPrefs.GetInt(KEY_LEVEL_CURRENT, 0);
    }

    /// <summary>
    /// 记录登录,登陆天数,第一次登陆的日期
    /// </summary>
    public static void SetLogin()
    {
        // Dates use unpadded y-M-d text, which Track_AF_Login and the comparison below split on
        // '-'. The first-login date is written only once, on the first call.
        string nowTime = string.Format("{0}-{1}-{2}", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
        string[] last_date = PlayerPrefs.GetString(KEY_LOGIN_DATE, "0-0-0").Split('-');

        if (!PlayerPrefs.HasKey(KEY_FIRST_LOGIN_DATE))
        {
            PlayerPrefs.SetString(KEY_FIRST_LOGIN_DATE, nowTime);
            PlayerPrefs.Save();
        }

        // Counts a new login day when any field of today is larger than the stored one. For
        // example, stored day 14 and today day 15 of the same month passes on the day field, while
        // a second launch on the same day changes nothing.
        if (DateTime.Now.Year > int.Parse(last_date[0]) || DateTime.Now.Month > int.Parse(last_date[1]) || DateTime.Now.Day > int.Parse(last_date[2]))
        {
            PlayerPrefs.SetInt(KEY_LOGIN_DAYS, GetLoginDays() + 1);
            PlayerPrefs.SetString(KEY_LOGIN_DATE, nowTime);
            PlayerPrefs.Save();
        }

        Track_AF_Login();
    }

    public static int GetLoginDays()
    {
        return PlayerPrefs.GetInt(KEY_LOGIN_DAYS, 0);
    }

    /// <summary>
    /// Adds addNum to the running total rather than replacing it, and ignores zero or negative
    /// amounts. SetPerfectNum below works the same way.
    /// </summary>
    public static void SetObstacleClear(int addNum)
    {
        if (addNum <= 0)
        {
            return;
        }
        PlayerPrefs.SetInt(KEY_OBSTACLE_CLEAR, GetObstacleClear() + addNum);
        PlayerPrefs.Save();
    }

    public static int GetObstacleClear()
    {
        return PlayerPrefs.GetInt(KEY_OBSTACLE_CLEAR, 0);
    }

    public static void SetPerfectNum(int addNum)
    {
        if (addNum <= 0)
        {
            return;
        }
        PlayerPrefs.SetInt(KEY_PERFECT_NUM, GetPerfectNum() + addNum);
        PlayerPrefs.Save();
    }

    public static int GetPerfectNum()
    {
        return PlayerPrefs.GetInt(KEY_PERFECT_NUM, 0);
    }

    public static void SetNewSkinHint(bool show)
    {
        PlayerPrefs.SetInt(KEY_NEW_SKIN_HINT, show ? 1 : 0);
        PlayerPrefs.Save();
    }

    public static bool GetNewSkinHint()
    {
        return PlayerPrefs.GetInt(KEY_NEW_SKIN_HINT, 0) == 1;
    }


    //ABTest
    public enum GameModeType
    {
        Old = 0,
        Endless = 1,
        Level_2Table = 2,
        Level_1Table = 3,
    }

    const string KEY_AB_TEST = "RC_ABTest";
    const string KEY_GAME_MODE = "RC_GameMode";

    static int DEFAULT_AB_VERSION = 0;

    /// <summary>
    /// Set only by InitABType at startup or by SetTestModeABType.
    /// </summary>
    public static GameModeType GameType { get; private set;}
    public static string Version_ABTest { get; private set; }
    public const bool ABTest_TestMode = false;

    /// <summary>
    /// The app version loses its dots and is right-padded with zeros to four digits: "1.2" becomes
    /// 1200 and "1.2.3" becomes 1230. Strings longer than four digits stay unpadded.
    /// </summary>
    public static void InitABType()
    {
        string v = Application.version.Replace(".", "");
        int addZero = 4 - v.Length;
        for (int i = 0; i < addZero; i++)
        {
            v = v + "0";
        }

        DEFAULT_AB_VERSION = int.Parse(v);

        if (GetUserABTest())
        {
            string uid = WJUtils.GetDeviceUID();
            // The last six hex digits of the device UID, at most 0xFFFFFF, pick one of four modes
            // that match the enum values. For example, a UID ending in 00000A gives 10 % 4 = 2,
            // Level_2Table.
            uid = uid.Substring(uid.Length - 6, 6);
            int hex = Convert.ToInt32(uid, 16);
            hex = hex % 4;

            Debug.Log("##########AB Test uid New User============" + uid + "====" + hex);

            switch (hex) 
            {
                case 0:
                    GameType = GameModeType.Old;
                    break;
                case 1:
                    GameType = GameModeType.Endless;
                    break;
                case 2:
                    GameType = GameModeType.Level_2Table;
                    break;
                case 3:
                    GameType = GameModeType.Level_1Table;
                    break;
                default:
                    GameType = GameModeType.Old;
                    break;
            }
        }
        else
        {
            GameType = GameModeType.Old;
        }

        // A stored mode wins over the computed one, so the first assignment sticks on later
        // launches even if the A/B flag changes.
        int lastGameMode = PlayerPrefs.GetInt(KEY_GAME_MODE, -1);
        if (lastGameMode >= 0)
        {
            GameType = (GameModeType)lastGameMode;
        }
        else
        {
            PlayerPrefs.SetInt(KEY_GAME_MODE, (int)GameType);
            PlayerPrefs.Save();
        }

        // The version tag is the padded version plus the mode number; for example, 1200 with
        // Level_2Table gives "1202".
        Version_ABTest = (DEFAULT_AB_VERSION + (int)GameType) + "";
        Debug.Log("##########AB Test version ============" + Version_ABTest);
    }

    /// <summary>
    /// Changes the mode and tag in memory only, without storing the mode. Before InitABType runs,
    /// the base version is 0, so the tag is just the mode number.
    /// </summary>
    public static void SetTestModeABType(GameModeType type)
    {
        GameType = type;
        Version_ABTest = (DEFAULT_AB_VERSION + (int)GameType) + "";
    }

    public static void SetUserABTest(bool doTest)
    {
        PlayerPrefs.SetInt(KEY_AB_TEST, doTest ? 1 : 0);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Defaults to false, so InitABType assigns Old mode unless SetUserABTest(true) was stored
    /// earlier.
    /// </summary>
    public static bool GetUserABTest()
    {
        return PlayerPrefs.GetInt(KEY_AB_TEST, 0) == 1;
    }
}
