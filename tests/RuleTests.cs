/*
 * Checks the game's rules with xUnit tests that start from a fresh launch. Each test first sets
 * player prefs, environment variables or game data. It then calls Launch and steps frames with
 * Play or Run, and asserts on logged lines, saved prefs, open windows and game state. Small
 * helpers build tracking log lines, format past dates for the login prefs, find the open consent
 * page, set both consent toggles, and step frames until a ring triggers. ReloadStrings resets the
 * string table's private cache by reflection, so a changed LANG is read on the next load.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths the jobs rest on, each group from the game's start.</summary>
public class RuleTests : GameTest
{
    /// <summary>
    /// Builds the full log line the Android bridge prints for one tracked event name. Counting that
    /// whole line, not just the name, keeps one event from matching another that shares words.
    /// </summary>
    static string AF(string name) => "[Android] wj.utils.UBridge.trackAppsFlyerEvent(" + name + ")";

    /// <summary>
    /// Formats the local date the given number of days back as year-month-day with no zero padding,
    /// so a single-digit month or day stays one digit. The login prefs are seeded in this form.
    /// </summary>
    static string DaysAgo(int days)
    {
        System.DateTime d = System.DateTime.Now.AddDays(-days);
        return d.Year + "-" + d.Month + "-" + d.Day;
    }

    /// <summary>
    /// Returns the index of the first active page in Root_Page, or -1 when none is active.
    /// </summary>
    static int Page(UIGDPR gdpr) => System.Array.FindIndex(gdpr.Root_Page, p => p.activeSelf);

    /// <summary>
    /// Sets each toggle's isOn and also calls its handler with the same value, so the visible
    /// toggles and whatever the handlers record agree before Accept is pressed.
    /// </summary>
    static void Choose(UIGDPR gdpr, bool analytics, bool ads)
    {
        gdpr.Toggle_Analytics.isOn = analytics;
        gdpr.OnToggle_Analytics(analytics);
        gdpr.Toggle_Ads.isOn = ads;
        gdpr.OnToggle_Ads(ads);
    }

    /// <summary>
    /// Captures the ring ahead before stepping, so the loop waits on that one ring. It steps up to
    /// 180 frames of 1/60 s (three seconds) at the given offset and fails the test if the ring
    /// never triggers.
    /// </summary>
    static void PlayUntilHit(float offset)
    {
        ObstacleBase ring = NextRing;
        for (int i = 0; i < 180 && !ring.IsTriggered; i++) Play(1f / 60f, offset);
        Assert.True(ring.IsTriggered);
    }

    [Fact]
    public void MilestonesAreSentOnceEachEvenOnAJump()
    {
        Launch();
        // Jumping straight to best score 250 and level 35 must log each passed milestone once: 100
        // and 200 score, and levels 10 and 30. Score 300 and level 60 lie beyond and must not
        // appear.
        GameData.SetScoreBest(250);
        GameData.SetLevelCurrent(35);
        Assert.Equal(1, LoggedCount(AF("100 score reached")));
        Assert.Equal(1, LoggedCount(AF("200 score reached")));
        Assert.False(Logged(AF("300 score reached")));
        Assert.Equal(1, LoggedCount(AF("level 10 reached")));
        Assert.Equal(1, LoggedCount(AF("level 30 reached")));
        Assert.False(Logged(AF("level 60 reached")));
        // After ClearGameLevelData the values are raised again, yet the counts stay at one. So the
        // record of sent milestones outlives the level-data reset.
        GameData.ClearGameLevelData();
        GameData.SetScoreBest(260);
        GameData.SetLevelCurrent(40);
        Assert.Equal(1, LoggedCount(AF("100 score reached")));
        Assert.Equal(1, LoggedCount(AF("200 score reached")));
        Assert.Equal(1, LoggedCount(AF("level 30 reached")));
    }

    [Fact]
    public void LoginDaysCountOncePerDayAndRetentionOnlyOnItsDay()
    {
        // First and last login are both yesterday with four days counted, so this launch starts a
        // new day. The count goes to 5 and day 1 retention fires once.
        PlayerPrefs.SetString("RC_FirstLoginDate", DaysAgo(1));
        PlayerPrefs.SetString("RC_LoginDate", DaysAgo(1));
        PlayerPrefs.SetInt("RC_LoginDays", 4);
        Launch();
        Assert.Equal(5, GameData.GetLoginDays());
        Assert.Equal(1, LoggedCount(AF("Day 1 Retained")));
        // A second login on the same day must change neither the day count nor the retention
        // event.
        GameData.SetLogin();
        Assert.Equal(5, GameData.GetLoginDays());
        Assert.Equal(1, LoggedCount(AF("Day 1 Retained")));

        // First login moves two days back and the pref named after the day 1 event is deleted.
        // Exactly one retention line still exists in total, so day 1 fires only on its own day
        // even without that pref. The day count stays at 5 because the last login is already
        // today.
        PlayerPrefs.SetString("RC_FirstLoginDate", DaysAgo(2));
        PlayerPrefs.DeleteKey("Day 1 Retained");
        GameData.SetLogin();
        Assert.Equal(1, LoggedCount("Retained"));
        Assert.Equal(5, GameData.GetLoginDays());
    }

    [Theory]
    [InlineData("00000100000A", -1, true, GameData.GameModeType.Level_2Table)]
    [InlineData("000002000003", -1, true, GameData.GameModeType.Level_1Table)]
    [InlineData("000001", 3, true, GameData.GameModeType.Level_1Table)]
    [InlineData("000001", -1, false, GameData.GameModeType.Old)]
    public void TheModeComesFromTheDeviceIdUnlessStored(string id, int stored, bool newApp, GameData.GameModeType mode)
    {
        // Each row gives a device id, a stored mode (-1 stores nothing) and the new-app flag. Row
        // three stores 3, which must come back as Level_1Table. Row four is an install not marked
        // new, which must resolve to Old.
        System.Environment.SetEnvironmentVariable("WJ_DEVICE_ID", id);
        if (stored >= 0) PlayerPrefs.SetInt("RC_GameMode", stored);
        GameData.SetNewApp(newApp);
        Launch();
        Assert.Equal(mode, GameData.GameType);
        // The resolved mode must also be saved to RC_GameMode.
        Assert.Equal((int)mode, PlayerPrefs.GetInt("RC_GameMode", -1));
        // The A/B version text is 1000 plus the mode's value, e.g. a mode value of 3 gives "1003".
        Assert.Equal((1000 + (int)mode).ToString(), GameData.Version_ABTest);
    }

    [Fact]
    public void GdprStateIsAppliedToEuUsersOnlyAndConsentDefaultsToAllowed()
    {
        // In region 1 with no consent ever set, the SDK receives ads consent True, so an unset
        // choice counts as allowed. Tracking is not stopped.
        System.Environment.SetEnvironmentVariable("WJ_GDPR_REGION", "1");
        Launch();
        Assert.True(Logged("[SDK] GDPR ads consent True"));
        Assert.False(Logged("stopAppsFlyerTracking"));

        // In region 0, stored refusals of both consents must send no consent state and must not
        // stop tracking.
        System.Environment.SetEnvironmentVariable("WJ_GDPR_REGION", "0");
        GameData.SetGDPR_Analytics(false);
        GameData.SetGDPR_ADS(false);
        Launch();
        Assert.False(Logged("GDPR ads consent"));
        Assert.False(Logged("stopAppsFlyerTracking"));
    }

    [Fact]
    public void InterstitialChecksRunInOrderAndConsentSkipsTheCooldown()
    {
        Launch();
        // Best score 9 is below the bar. Offline, the call returns before the new-app flag is
        // cleared. The next online call clears it, and a third call still shows nothing.
        GameData.SetScoreBest(9);
        // Putting the last show far in the past keeps the cooldown from blocking these early
        // calls.
        AdsManager.Time_Last_InsertAds = -100f;
        System.Environment.SetEnvironmentVariable("UNITY_OFFLINE", "1");
        AdsManager.ShowInserAds();
        Assert.True(GameData.GetNewApp());
        System.Environment.SetEnvironmentVariable("UNITY_OFFLINE", null);
        AdsManager.ShowInserAds();
        Assert.False(GameData.GetNewApp());
        AdsManager.ShowInserAds();
        Assert.False(Logged("[SDK] interstitial shown"));

        // At best score 10 an ad shows and stamps the time. A call right after it and one made
        // 29.9 s after the last show both log Cooldown. At 30.1 s the next ad shows, so the
        // cooldown is 30 seconds.
        GameData.SetScoreBest(10);
        AdsManager.ShowInserAds();
        Assert.Equal(1, LoggedCount("[SDK] interstitial shown"));
        AdsManager.ShowInserAds();
        AdsManager.Time_Last_InsertAds = Time.realtimeSinceStartup - 29.9f;
        AdsManager.ShowInserAds();
        Assert.Equal(2, LoggedCount("[TrackADS] 7,2,Cooldown"));
        Assert.Equal(1, LoggedCount("[SDK] interstitial shown"));
        AdsManager.Time_Last_InsertAds = Time.realtimeSinceStartup - 30.1f;
        AdsManager.ShowInserAds();
        Assert.Equal(2, LoggedCount("[SDK] interstitial shown"));

        // With ads consent off, and then with analytics consent off, each call shows an ad right
        // after the previous one and logs no new Cooldown. Refusing either consent therefore skips
        // the cooldown check.
        GameData.SetGDPR_ADS(false);
        AdsManager.ShowInserAds();
        GameData.SetGDPR_ADS(true);
        GameData.SetGDPR_Analytics(false);
        AdsManager.ShowInserAds();
        Assert.Equal(4, LoggedCount("[SDK] interstitial shown"));
        Assert.Equal(2, LoggedCount("[TrackADS] 7,2,Cooldown"));
    }

    [Fact]
    public void RewardedAdsThatCannotPlaySayWhy()
    {
        Launch();
        // Offline, the call returns false, opens a message box with the @1030 string and tracks
        // the reason. Pressing OK and running briefly closes the box.
        System.Environment.SetEnvironmentVariable("UNITY_OFFLINE", "1");
        Assert.False(AdsManager.ShowRewardAds());
        UIMessageBox box = Win<UIMessageBox>(EUIName.MessageBox);
        Assert.Equal(StringsTemplate.Tem("@1030").text, box.m_Text.text);
        Assert.True(Logged("[TrackADS] 7,1,NetworkNotReachable"));
        box.ButtonEvent_OK();
        Run(0.05f);
        Assert.Null(Win<UIMessageBox>(EUIName.MessageBox));

        System.Environment.SetEnvironmentVariable("UNITY_OFFLINE", null);
        // Online with no rewarded ad ready, the call returns false, shows the @1032 string, tracks
        // NotReady and plays nothing.
        System.Environment.SetEnvironmentVariable("WJ_REWARD_NOT_READY", "1");
        Assert.False(AdsManager.ShowRewardAds());
        Assert.Equal(StringsTemplate.Tem("@1032").text, Win<UIMessageBox>(EUIName.MessageBox).m_Text.text);
        Assert.True(Logged("[TrackADS] 7,1,NotReady"));
        Assert.False(Logged("rewarded video shown"));
    }

    [Fact]
    public void TheComboAndThePowerStopAtTheirCaps()
    {
        Launch();
        StartRun(3);
        // Passing 15 adds only the level 3 row's ScorePer plus 10, so the extra above ScorePer
        // stops at 10.
        Game.AddScore(15);
        Assert.Equal(MapRuleTemplateNormal.Tem(3).ScorePer + 10, Game.GameScore);
        // Two calls past MAX_POWER leave power at the cap. A short run then shows exactly one
        // helix.
        for (int i = 0; i < GameSceneManager.MAX_POWER + 2; i++) Game.AddPower();
        Assert.Equal(GameSceneManager.MAX_POWER, Game.GamePower);
        Run(0.1f);
        Assert.Single(Object.FindObjectsOfType<ObstacleHelix>());
    }

    [Fact]
    public void LevelsPastTheTablePlayALateRowAndScoreTheirNumber()
    {
        // max is the highest row index, with the table counted from 0.
        int max = MapRuleTemplateNormal.Dic().Count - 1;
        Launch();
        // At level max+4, sixteen failed runs between them must use every row from 80% of max up
        // to max, e.g. max 50 gives rows 40 to 50. Throughout, the HUD shows the real level
        // number.
        GameData.SetLevelCurrent(max + 4);
        var rows = new HashSet<int>();
        for (int i = 0; i < 16; i++)
        {
            Tap();
            Run(0.2f);
            rows.Add(Game.CurrentLevel);
            Assert.Equal((max + 4).ToString(), Win<UIGamePlay>(EUIName.GamePlay).Text_LevelNow.text);
            Play(3f, 0f, true);
            Assert.NotNull(Win<UIGameOver>(EUIName.GameOver));
        }
        Assert.Equal(Enumerable.Range((int)(max * 0.8f), max - (int)(max * 0.8f) + 1), rows.OrderBy(r => r));
        // A ring hit on that level scores the level number itself, not a row's ScorePer.
        Tap();
        Run(0.2f);
        PlayUntilHit(13f);
        Assert.Equal(max + 4, Game.GameScore);
    }

    [Fact]
    public void AContinueIsOfferedOnlyPastTwoRingsOutsideTheTutorial()
    {
        Launch();
        // The first run after launch, even two thirds through, goes straight to game over when it
        // fails.
        Tap();
        for (int i = 0; i < 600 && Game.CurrentPercent < 2f / 3f; i++) Play(1f / 60f);
        Play(3f, 0f, true);
        Assert.Null(Win<UIGameContinue>(EUIName.GameContinue));
        Assert.NotNull(Win<UIGameOver>(EUIName.GameOver));

        Launch();
        // A run that fails before any ring is hit offers no continue.
        StartRun(1);
        Play(3f, 0f, true);
        Assert.Null(Win<UIGameContinue>(EUIName.GameContinue));
        Assert.NotNull(Win<UIGameOver>(EUIName.GameOver));

        // After one ring is hit, failing offers a continue. Restart swaps it for game over and
        // tracks 4,1,None.
        StartRun(1);
        PlayUntilHit(0f);
        Play(3f, 0f, true);
        Win<UIGameContinue>(EUIName.GameContinue).ButtonEvent_Restart();
        Run(0.05f);
        Assert.Null(Win<UIGameContinue>(EUIName.GameContinue));
        Assert.NotNull(Win<UIGameOver>(EUIName.GameOver));
        Assert.True(Logged("[TrackADS] 4,1,None"));

        Launch();
        StartRun(1);
        PlayUntilHit(0f);
        Play(3f, 0f, true);
        // With no rewarded ad ready, the continue's ad button opens a message box. About five
        // seconds later the continue gives way to game over and tracks 3,1,None.
        System.Environment.SetEnvironmentVariable("WJ_REWARD_NOT_READY", "1");
        Win<UIGameContinue>(EUIName.GameContinue).ButtonEvent_RewardAds();
        Assert.NotNull(Win<UIMessageBox>(EUIName.MessageBox));
        Run(5.1f);
        Assert.Null(Win<UIGameContinue>(EUIName.GameContinue));
        Assert.NotNull(Win<UIGameOver>(EUIName.GameOver));
        Assert.True(Logged("[TrackADS] 3,1,None"));
    }

    [Fact]
    public void ARunAfterAGameOverFarDownTheTubeStartsWithTheFirstRingsColour()
    {
        Launch();
        StartRun(1);
        // Three hits carry the camera far down the tube before the run fails and restarts.
        for (int i = 0; i < 3; i++) PlayUntilHit(13f);
        Play(3f, 0f, true);
        Win<UIGameContinue>(EUIName.GameContinue).ButtonEvent_Restart();
        Run(0.05f);
        Tap();
        Run(0.3f);
        // the new run's first rings must lie ahead of the camera that the last run left further down the tube
        Assert.Equal(Game.List_CurrentObstacle[0].PlayerNextColor, Ball.m_ColorType);
        PlayUntilHit(13f);
        // The new run's first hit must score exactly the level 1 row's ScorePer.
        Assert.Equal(MapRuleTemplateNormal.Tem(1).ScorePer, Game.GameScore);
    }

    [Fact]
    public void EachUnlockTypeFreesItsSkinOnceWhenItsConditionHolds()
    {
        Launch();
        // Each condition is first given a value that must not unlock anything and then one that
        // must. Each skin key is returned once and null afterwards.
        Assert.Null(SkinSceneManager.CheckNewSkinUnlock());
        PlayerPrefs.SetInt("RC_LoginDays", 2);
        Assert.Equal("Ball_2", SkinSceneManager.CheckNewSkinUnlock()?.key);
        Assert.Null(SkinSceneManager.CheckNewSkinUnlock());
        GameData.SetLevelCurrent(1);
        Assert.Null(SkinSceneManager.CheckNewSkinUnlock());
        GameData.SetLevelCurrent(2);
        Assert.Equal("Ball_4", SkinSceneManager.CheckNewSkinUnlock()?.key);
        GameData.SetObstacleClear(79);
        Assert.Null(SkinSceneManager.CheckNewSkinUnlock());
        GameData.SetObstacleClear(1);
        Assert.Equal("Ball_7", SkinSceneManager.CheckNewSkinUnlock()?.key);
        GameData.SetPerfectNum(29);
        Assert.Null(SkinSceneManager.CheckNewSkinUnlock());
        GameData.SetPerfectNum(1);
        Assert.Equal("Ball_5", SkinSceneManager.CheckNewSkinUnlock()?.key);
        GameData.SetScoreBest(199);
        Assert.Null(SkinSceneManager.CheckNewSkinUnlock());
        GameData.SetScoreBest(200);
        Assert.Equal("Ball_6", SkinSceneManager.CheckNewSkinUnlock()?.key);
        Assert.Null(SkinSceneManager.CheckNewSkinUnlock());

        // In Endless mode, after clearing level data and re-running InitUnlockSkin, level 2 no
        // longer frees Ball_4 but a best score of 200 does. So that skin's condition depends on
        // the mode.
        GameData.SetTestModeABType(GameData.GameModeType.Endless);
        GameData.ClearGameLevelData();
        SkinSceneManager.InitUnlockSkin();
        GameData.SetLevelCurrent(2);
        Assert.Null(SkinSceneManager.CheckNewSkinUnlock());
        GameData.SetScoreBest(200);
        Assert.Equal("Ball_4", SkinSceneManager.CheckNewSkinUnlock()?.key);
        Assert.Null(SkinSceneManager.CheckNewSkinUnlock());
    }

    [Fact]
    public void GdprPagesFollowTheirButtonsAndPausePlayWhileOpen()
    {
        Launch();
        bool closed = false;
        // Next on page 0 goes to 1, on 1 to 2, and on 2 back to 1. Accept on page 2 with ads off
        // opens page 3, and Accept there returns to page 2 without closing. Accepting both
        // consents closes the window and runs the callback.
        UIManager.Instance.OpenGDPRWin(0, () => closed = true);
        UIGDPR gdpr = Win<UIGDPR>(EUIName.GDPR);
        Assert.Equal(0, Page(gdpr));
        gdpr.ButtonEvent_Next(0);
        Assert.Equal(1, Page(gdpr));
        gdpr.ButtonEvent_Next(1);
        Assert.Equal(2, Page(gdpr));
        gdpr.ButtonEvent_Next(2);
        Assert.Equal(1, Page(gdpr));
        gdpr.ButtonEvent_Next(1);
        // Both toggles must start on.
        Assert.True(gdpr.Toggle_Analytics.isOn && gdpr.Toggle_Ads.isOn);
        Choose(gdpr, true, false);
        gdpr.ButtonEvent_Accept(2);
        Assert.Equal(3, Page(gdpr));
        gdpr.ButtonEvent_Accept(3);
        Assert.Equal(2, Page(gdpr));
        Assert.False(closed);
        Choose(gdpr, true, true);
        gdpr.ButtonEvent_Accept(2);
        Run(0.05f);
        Assert.True(closed);
        Assert.Null(Win<UIGDPR>(EUIName.GDPR));

        Tap();
        // Waits up to 600 frames for the guide window, then opens and accepts page 2. Time stays
        // stopped after accepting until the next tap resumes it.
        for (int i = 0; i < 600 && Win<UIGameGuide>(EUIName.GameGuide) == null; i++) Run(1f / 60f);
        Run(0.05f);
        UIManager.Instance.OpenGDPRWin(2);
        Win<UIGDPR>(EUIName.GDPR).ButtonEvent_Accept(2);
        Assert.Equal(0f, Time.timeScale);
        Tap();
        Run(0.05f);
        Assert.Equal(1f, Time.timeScale);
        // Opening the window mid-run stops time, and the ball's z must not change while it is
        // open. Accepting restores normal time.
        UIManager.Instance.OpenGDPRWin(2);
        Assert.Equal(0f, Time.timeScale);
        float z = Ball.transform.position.z;
        Run(0.5f);
        Assert.Equal(z, Ball.transform.position.z);
        Win<UIGDPR>(EUIName.GDPR).ButtonEvent_Accept(2);
        Assert.Equal(1f, Time.timeScale);
    }

    [Theory]
    [InlineData(true, false, false, "gdpr,0", "GDPR Not Accept ")]
    [InlineData(true, true, false, "gdpr,1", "GDPR Accept Analytics")]
    [InlineData(true, false, true, "gdpr,2", "GDPR Accept Advertising")]
    [InlineData(true, true, true, "gdpr,3", "GDPR Accept ALL")]
    [InlineData(false, true, false, "gdpr,1", "GDPR Accept Analytics")]
    [InlineData(false, false, true, null, null)]
    public void TheConsentChoiceIsTrackedUnlessAnalyticsStaysDeclined(bool before, bool analytics, bool ads, string track, string af)
    {
        // before is the stored analytics consent. When both toggles are on, Accept closes the
        // window. Otherwise Accept leads to page 3, where Next is pressed.
        GameData.SetGDPR_Analytics(before);
        Launch();
        UIManager.Instance.OpenGDPRWin(2);
        UIGDPR gdpr = Win<UIGDPR>(EUIName.GDPR);
        Choose(gdpr, analytics, ads);
        gdpr.ButtonEvent_Accept(2);
        if (!(analytics && ads)) gdpr.ButtonEvent_Next(3);
        // A choice is tracked once as gdpr,N, where N is 1 for analytics plus 2 for ads, e.g. ads
        // only gives gdpr,2. Nothing is tracked when analytics was off before and stays off.
        Assert.Equal(track == null ? 0 : 1, LoggedCount("[Track] gdpr,"));
        if (track != null)
        {
            Assert.True(Logged("[Track] " + track));
            Assert.Equal(1, LoggedCount(AF(af)));
        }
        // Both choices are saved whether or not they were tracked.
        Assert.Equal(analytics, GameData.GetGDPR_Analytics());
        Assert.Equal(ads, GameData.GetGDPR_ADS());
    }

    [Fact]
    public void RingsSplitTheirGapsEvenlyAndAFarHitEndsTheCombo()
    {
        var seen = new HashSet<ObstacleBase>();
        var voids = new HashSet<int>();
        // Each new unhit circle ring has its blocks sorted by start angle. The gap from each
        // block's end to the next block's start is wrapped into -180..180, e.g. an end at 100 and
        // the next start at 130 gives 30.
        void Check()
        {
            foreach (ObstacleBase ring in Game.List_CurrentObstacle.Where(r => r is ObstacleCircle && !r.IsTriggered && !seen.Contains(r)).ToArray())
            {
                seen.Add(ring);
                MissionConfigTemplate mission = MissionConfigTemplate.Tem(ring.GetID());
                CircleUnit[] blocks = Blocks(ring).OrderBy(b => b.transform.localEulerAngles.z).ToArray();
                float[] gaps = blocks.Select((b, i) => Mathf.Repeat(blocks[(i + 1) % blocks.Length].transform.localEulerAngles.z - b.AngleEnd + 180f, 360f) - 180f).ToArray();
                // No gap may be below -0.5 degrees. Gaps above 0.5 are voids: their count must
                // equal voidnumber, and each must equal the free angle split evenly to one
                // decimal. For example, blocks summing 270 with 3 voids give 30 each.
                Assert.All(gaps, g => Assert.True(g > -0.5f, "blocks overlap in " + mission.key));
                Assert.Equal(mission.voidnumber, gaps.Count(g => g > 0.5f));
                Assert.All(gaps.Where(g => g > 0.5f), g => Assert.Equal((360f - blocks.Sum(b => b.AngleCurrent)) / mission.voidnumber, g, 1));
                // The ring must hold a block of the colour in its PlayerNextColor.
                Assert.Contains(blocks, b => b.m_Type == ring.PlayerNextColor);
                voids.Add(mission.voidnumber);
            }
            // Skips the ball check when the ball is gone or inactive, or a helix exists. Otherwise
            // the nearest unhit ring ahead of the ball must hold a block of the ball's colour.
            if (Ball == null || !Ball.gameObject.activeInHierarchy || Object.FindObjectsOfType<ObstacleHelix>().Length > 0) return;
            ObstacleBase next = Game.List_CurrentObstacle.Where(r => !r.IsTriggered && r.transform.position.z > Ball.transform.position.z).OrderBy(r => r.transform.position.z).FirstOrDefault();
            if (next != null) Assert.Contains(Blocks(next), b => b.m_Type == Ball.m_ColorType);
        }

        Launch();
        StartRun(1);
        Run(0.3f);
        Check();
        // At level 1 a hit at offset 0 adds 2. A hit at offset 20 adds only 1 and leaves power at
        // 1. The next offset-0 hit adds 2 again and lifts power to 2.
        PlayUntilHit(0f);
        Check();
        Assert.Equal(2, Game.GameScore);
        PlayUntilHit(20f);
        Check();
        Assert.Equal(3, Game.GameScore);
        Assert.Equal(1, Game.GamePower);
        PlayUntilHit(0f);
        Assert.Equal(5, Game.GameScore);
        Assert.Equal(2, Game.GamePower);

        Launch();
        // Level 5 must show rings with one, two and three voids within 360 frames.
        StartRun(5);
        for (int i = 0; i < 360 && voids.Count < 3; i++)
        {
            Play(1f / 60f);
            Check();
        }
        Assert.Equal(new[] { 1, 2, 3 }, voids.OrderBy(v => v));
    }

    [Fact]
    public void TheSkinScrollClampsToItsEndsAndShowsTheSelectedCondition()
    {
        GameData.SetSkin("Ball_4");
        Launch();
        Win<UIMainMenu>(EUIName.MainMenu).ButtonEvent_Skin();
        Run(0.8f);
        ScrollRoot scroll = SkinSceneManager.Instance.m_ScrollRoot;
        UISkin ui = Object.FindObjectsOfType<UISkin>().Single();
        // Each skin sits at -2 times its Index, e.g. Index 3 at -6. The selected Ball_4 shows the
        // @1002 condition with progress 0/1.
        Assert.Equal(-2f * SkinConfigTemplate.Tem("Ball_4").Index, scroll.transform.localPosition.x, 2);
        Assert.Equal(string.Format(StringsTemplate.Tem("@1002").text, 1) + "\n0/1", ui.Text_Unlock.text);
        // A far right drag clamps at the first skin, which has empty condition text and a Use
        // button.
        Drag(400f);
        Run(1f);
        Assert.Equal(0f, scroll.transform.localPosition.x, 2);
        Assert.Equal(string.Empty, ui.Text_Unlock.text);
        Assert.True(ui.Btn_Use.activeSelf);
        // A far left drag clamps at the last skin, which shows the @1023 condition with progress
        // 0/30 and no Use button.
        Drag(-5000f);
        Run(1f);
        Assert.Equal(-2f * (SkinConfigTemplate.Dic().Count - 1), scroll.transform.localPosition.x, 2);
        Assert.Equal(string.Format(StringsTemplate.Tem("@1023").text, 30) + "\n0/30", ui.Text_Unlock.text);
        Assert.False(ui.Btn_Use.activeSelf);
    }

    [Fact]
    public void OnlyChineseSystemsGetTheChineseRows()
    {
        try
        {
            // A French locale must read the default row for @1006 and zh_TW the Chinese one, with
            // the same key set both times. The finally block clears LANG and reloads, so later
            // tests read the default rows.
            System.Environment.SetEnvironmentVariable("LANG", "fr_FR.UTF-8");
            ReloadStrings();
            string[] keys = StringsTemplate.Dic().Keys.OrderBy(k => k).ToArray();
            Assert.Equal("Level 3 Completed", Common.GetString("@1006", 3));
            System.Environment.SetEnvironmentVariable("LANG", "zh_TW.UTF-8");
            ReloadStrings();
            Assert.Equal("第3关已完成", Common.GetString("@1006", 3));
            Assert.Equal(keys, StringsTemplate.Dic().Keys.OrderBy(k => k));
        }
        finally
        {
            System.Environment.SetEnvironmentVariable("LANG", null);
            ReloadStrings();
        }
    }

    /// <summary>
    /// Exposes the base class's AutoInitEventMask so the test can call it directly.
    /// </summary>
    class MaskedScene : PBase { public void Mask() { AutoInitEventMask(); } }

    [Fact]
    public void ANewEventMaskTakesTheOldOnesPlace()
    {
        Launch();
        MaskedScene scene = new GameObject("scene").AddComponent<MaskedScene>();
        // Two calls must leave one UIWidget after a frame, so a second mask replaces the first.
        scene.Mask();
        scene.Mask();
        Run(0.05f);
        Assert.Single(Object.FindObjectsOfType<UIWidget>());
    }

    /// <summary>
    /// Empties the private static msData dictionary and sets msIsInit to false, so the table is
    /// built again under the current LANG.
    /// </summary>
    static void ReloadStrings()
    {
        const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static;
        ((System.Collections.IDictionary)typeof(StringsTemplate).GetField("msData", flags).GetValue(null)).Clear();
        typeof(StringsTemplate).GetField("msIsInit", flags).SetValue(null, false);
    }
}
