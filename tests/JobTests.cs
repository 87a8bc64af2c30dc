/*
 * Runs one xUnit test per job, each on the fresh engine and data folder that the GameTest
 * constructor sets up. A test launches first, then drives play through the GameTest helpers and
 * EngineHost time steps. It then checks open windows, HUD text, saved GameData values and logged
 * lines. Frame counts assume 60 frames a second, as Play turns seconds into frames. Play returns
 * early once a continue or game over window opens, so a following assertion sees that window.
 * Tests run one at a time because they share statics such as Time.timeScale, the singletons and
 * the strings cache.
 */
using System.IO;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test a job (../shared/JOBS.md), each from the game's start.</summary>
public class JobTests : GameTest
{
    /// <summary>
    /// Checks the first launch on new data: the menu opens, the display ball wears the saved skin,
    /// and banner ads come back within 2.1 s after HideAds. It also expects one login day and mode
    /// 0.
    /// </summary>
    [Fact]
    public void J01_LaunchOpensTheMenuWithTheDisplayBall()
    {
        Launch();
        ObstacleConfig config = ObstacleConfig.Instance;
        // The material for a colour must carry the same _Color that GetColor returns, so rings and
        // config agree.
        Assert.Equal(config.GetColor(ObstacleConfig.ColorType.Blue), config.GetMaterial(ObstacleConfig.ColorType.Blue)[0].GetColor("_Color"));
        Assert.NotNull(Win<UIMainMenu>(EUIName.MainMenu));
        MeshRenderer shown = Game.m_RootShow.GetComponentInChildren<MeshRenderer>();
        Assert.Equal(GameData.GetSkin(), shown.sharedMaterials[0].name);
        // The display ball's colour must be one of the obstacle material colours.
        Assert.Contains(shown.sharedMaterials[0].GetColor("_Color"), config.m_ObstacleMaterial.Select(o => o.m_Color));
        Assert.True(WJUtils.IsAdsVisible());
        WJUtils.HideAds();
        Run(2.1f);
        Assert.True(WJUtils.IsAdsVisible());
        Assert.Equal(1, GameData.GetLoginDays());
        // 0xABC000 % 4 is 0 (see GameTest), so the saved mode is 0; J11 uses ABC001 to get 1.
        Assert.Equal(0, PlayerPrefs.GetInt("RC_GameMode", -1));
        Assert.True(GameData.GetUserABTest());
    }

    /// <summary>
    /// A tap on the menu starts level 1. After 0.3 s four rings exist, each built from one level-1
    /// mission row.
    /// </summary>
    [Fact]
    public void J02_ATapStartsARunFromTheLevelTable()
    {
        Launch();
        StartRun(1);
        UIGamePlay hud = Win<UIGamePlay>(EUIName.GamePlay);
        Assert.Null(Win<UIMainMenu>(EUIName.MainMenu));
        // The order is level now, level next, score; level next is level now plus one.
        Assert.Equal(new[] { "1", "2", "0" }, new[] { hud.Text_LevelNow.text, hud.Text_LevelNext.text, hud.Text_Score.text });
        Assert.Equal(0f, hud.Slider_Level.value);
        Run(0.3f);
        Assert.Equal(4, Game.List_CurrentObstacle.Count);
        foreach (ObstacleBase ring in Game.List_CurrentObstacle)
        {
            float[] spans = Blocks(ring).Select(b => b.AngleCurrent).OrderBy(s => s).ToArray();
            // Each colour span is end minus start. Zero widths are dropped and the rest sorted,
            // then compared with the ring's sorted block angles. For example, red 0..90 and blue
            // 180..300 with green and yellow both 0..0 give [90, 120].
            Assert.Contains(MissionConfigTemplate.Dic().Values.Where(m => m.level == 1), m => new[] { m.redend - m.redstart, m.greenend - m.greenstart, m.yellowend - m.yellowstart, m.blueend - m.bluestart }
                .Where(s => s > 0).Select(s => (float)s).OrderBy(s => s).SequenceEqual(spans));
        }
        // The ball takes the colour the nearest ring asks for, so the first hit can score.
        Assert.Equal(Game.List_CurrentObstacle[0].PlayerNextColor, Ball.m_ColorType);
        // Music plays on the object named _LBLibraryUnity_; J15 and J18 read the same source.
        AudioSource music = GameObject.Find("_LBLibraryUnity_").GetComponent<AudioSource>();
        Assert.True(music.isPlaying);
        Assert.Equal("bg", music.clip.name);
    }

    [Fact]
    public void J03_ADragTurnsTheBallWithinTheMaximumSpeed()
    {
        Launch();
        StartRun(1);
        float start = Angle(Ball.transform.position);
        // 30 units of drag turn the ball 10 degrees, a third of a degree per unit, and no one-shot
        // move is logged.
        Drag(30f);
        Assert.Equal(10f, Delta(Angle(Ball.transform.position), start), 1);
        Assert.False(Logged("one-shot move"));
        // At that rate 1000 units would be about 333 degrees. The ball instead ends 60 degrees
        // from the start and the move is logged as one-shot.
        Drag(1000f);
        Assert.Equal(60f, Delta(Angle(Ball.transform.position), start), 1);
        Assert.True(Logged("one-shot move"));
    }

    [Fact]
    public void J04_OwnColourScoresAndAGapMisses()
    {
        Launch();
        StartRun(1);
        UIGamePlay hud = Win<UIGamePlay>(EUIName.GamePlay);
        ObstacleBase ring = NextRing;
        ObstacleConfig.ColorType own = Ball.m_ColorType;
        float best = 0f;
        // Plays frame by frame at the ball's own colour for at most 120 frames (2 s), until the
        // ring reports a hit. best keeps the highest alpha the perfect badge reached.
        for (int i = 0; i < 120 && !ring.IsTriggered; i++)
        {
            Play(1f / 60f);
            best = Mathf.Max(best, hud.Im_Perfect.color.a);
        }
        Assert.True(ring.IsTriggered);
        // The hit ring keeps no block of the colour the ball had.
        Assert.DoesNotContain(ring.GetComponentsInChildren<CircleUnit>(), u => u.m_Type == own);
        Assert.Equal("2", hud.Text_Score.text); // ScorePer 1 + combo 1
        Assert.Equal(1, Game.GamePower);
        Assert.True(best > 0f);
        Assert.True(Logged("sound effect impact"));
        Assert.Equal(NextRing.PlayerNextColor, Ball.m_ColorType);

        ring = NextRing;
        float miss = 0f;
        // Aims at the widest gap each frame until the ball is 0.3 past the ring or 60 frames pass.
        // Run is used here because Play would aim at a block again.
        for (int i = 0; i < 60 && Ball.transform.position.z < ring.transform.position.z + 0.3f; i++)
        {
            Aim(Point(GapAngle(ring)));
            Run(1f / 60f);
            miss = Mathf.Max(miss, hud.Im_Miss.color.a);
        }
        Assert.False(ring.IsTriggered);
        Assert.True(miss > 0f);
        // Both rings passed, one hit and one missed, count as progress. With 8 entries in level
        // 1's Circle list the slider reads 2 / 8 = 0.25.
        Assert.Equal(2f / MapRuleTemplateNormal.Tem(1).Circle.Split(',').Length, hud.Slider_Level.value, 3);
    }

    [Fact]
    public void J05_FivePerfectsBringTheHelix()
    {
        Launch();
        StartRun(1);
        int score = 0;
        // Makes perfect hits (offset 0) until the helix starts, for at most 600 frames. score is
        // read before each frame, so it holds the score from just before the helix began.
        for (int i = 0; i < 600 && !Ball.IsInPerfect; i++)
        {
            score = Game.GameScore;
            Play(1f / 60f);
        }
        Assert.True(Ball.IsInPerfect);
        Assert.Equal(Ball.m_ColorType, FindHelix().PlayerNextColor);
        // While the helix runs, the speed lines are size 8 and the camera widens past 60.
        // Afterwards power is 0, the size is back to 0.8 and the field of view back to 60.
        Assert.Equal(8f, Object.FindObjectsOfType<SpeedLine>().Single().m_Particle[0].main.startSizeX.constant);
        Play(0.2f);
        Assert.True(Camera.main.fieldOfView > 60f);
        // Waits at most 120 frames (2 s) for the helix to end.
        for (int i = 0; i < 120 && Ball.IsInPerfect; i++) Play(1f / 60f);
        Assert.Equal(0, Game.GamePower);
        Assert.Equal(0.8f, Object.FindObjectsOfType<SpeedLine>().Single().m_Particle[0].main.startSizeX.constant);
        Play(2f);
        // The helix adds at least 5 times the level, which is 5 at level 1.
        Assert.True(Game.GameScore >= score + 5 * Game.CurrentLevel);
        Assert.Equal(60f, Camera.main.fieldOfView, 0);
    }

    static ObstacleHelix FindHelix() => Object.FindObjectsOfType<ObstacleHelix>().Single();

    [Fact]
    public void J06_TheEndRingCompletesTheLevel()
    {
        Launch();
        StartRun(1);
        Color background = Camera.main.backgroundColor;
        UIGamePlay hud = Win<UIGamePlay>(EUIName.GamePlay);
        // An offset of 13 degrees keeps hits off block centres (offset 0 is a perfect hit in
        // Play), so no helix starts. The test allows at most 1200 frames (20 s) to finish level 1.
        for (int i = 0; i < 1200 && GameData.GetLevelCurrent() == 1; i++) Play(1f / 60f, 13f);
        Assert.Equal(2, GameData.GetLevelCurrent());
        // The saved level is already 2 while the banner still names level 1.
        Assert.Equal("Level 1 Completed", hud.Text_LevelPassed.text);
        Play(0.1f, 13f);
        Assert.NotEqual(background, Camera.main.backgroundColor);
        // After 3.2 s more, the HUD shows level 2 and the ball uses level 2's Normal speed.
        Play(3.2f, 13f);
        Assert.Equal("2", hud.Text_LevelNow.text);
        Assert.Equal(MapRuleTemplateNormal.Tem(2).BallSpeed, Game.PlayerSpeed);
        Assert.False(Game.IsGameOver);
    }

    [Fact]
    public void J07_DeathOffersAContinueOnce()
    {
        Launch();
        StartRun(1);
        // Gets at least a quarter through level 1 with off-centre hits, then dies by aiming at
        // other colours. Play returns as soon as the continue window opens.
        Play(2.5f, 13f);
        Assert.True(Game.CurrentPercent >= 2f / 8f);
        Play(2f, 0f, true);
        UIGameContinue win = Win<UIGameContinue>(EUIName.GameContinue);
        Assert.NotNull(win);
        Assert.True(Ball.IsDead);
        Assert.True(Logged("[Handheld] Vibrate"));
        // Dying registers notifications once, and the second death must not add another.
        Assert.Equal(1, LoggedCount("notifications registered"));
        Run(1f);
        // One second after opening, the continue timer ring is about 0.8 full, checked to one
        // decimal.
        Assert.Equal(0.8f, win.Im_Circle.fillAmount, 1);
        win.ButtonEvent_RewardAds();
        Run(0.7f);
        Assert.Null(Win<UIGameContinue>(EUIName.GameContinue));
        Assert.True(Ball.gameObject.activeSelf);
        // Right after the revival the ball moves slower than the run speed.
        Assert.True(Ball.GetComponent<Rigidbody>().velocity.z < Game.PlayerSpeed);
        // The second death goes straight to game over, so the continue is offered once per run.
        Play(3f, 0f, true);
        Assert.NotNull(Win<UIGameOver>(EUIName.GameOver));
        Assert.Equal(1, LoggedCount("notifications registered"));
    }

    [Fact]
    public void J08_GameOverShowsTheBestAndItsButtonsWork()
    {
        Launch();
        Tap();
        // A tap from the menu starts a run at the saved level. The test plays until the first
        // point (at most 600 frames), then dies.
        for (int i = 0; i < 600 && Game.GameScore == 0; i++) Play(1f / 60f);
        Play(5f, 0f, true);
        UIGameOver over = Win<UIGameOver>(EUIName.GameOver);
        // The first game over on new data counts as a new best.
        Assert.Equal("New Best " + GameData.GetScoreBest(), over.Text_ScoreBest.text);
        over.ButtonEvent_Rate();
        Assert.True(Logged("OpenURL https://play.google.com/store/apps/details?id="));
        over.ButtonEvent_Share();
        // Sharing writes _ShareIcon.png into the data folder, and only its leading four bytes are
        // checked. The logged share text carries the score.
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(DataPath + "/_ShareIcon.png").Take(4));
        Assert.True(Logged("I just scored " + Game.GameScore));
        over.ButtonEvent_Home();
        Run(0.1f);
        Assert.NotNull(Win<UIMainMenu>(EUIName.MainMenu));
        Assert.True(Game.m_RootShow.gameObject.activeSelf);
        // A second run aimed only at other colours scores nothing, so it cannot beat the best and
        // the label drops New.
        Tap();
        Play(3f, 0f, true);
        Assert.Equal("Best " + GameData.GetScoreBest(), Win<UIGameOver>(EUIName.GameOver).Text_ScoreBest.text);
        // A tap on the game over window restarts. After one frame, a 30-unit drag still turns the
        // ball 10 degrees, as in J03.
        Tap();
        EngineHost.Frame();
        float start = Angle(Ball.transform.position);
        Drag(30f);
        Assert.Equal(10f, Delta(Angle(Ball.transform.position), start), 1);
        Assert.NotNull(Win<UIGamePlay>(EUIName.GamePlay));
    }

    [Fact]
    public void J09_TheTutorialStopsForThreeGuides()
    {
        Launch();
        // On new data a tap starts a run that ends in Tutorial Completed rather than a level
        // change.
        Tap();
        string[] keys = { "@1007", "@1008", "@1022" };
        foreach (string key in keys)
        {
            // The loop stops the moment a guide opens, so Play never taps that guide away itself.
            for (int i = 0; i < 600 && Win<UIGameGuide>(EUIName.GameGuide) == null; i++) Play(1f / 60f);
            Run(0.1f);
            Assert.Equal(StringsTemplate.Tem(key).text, Win<UIGameGuide>(EUIName.GameGuide).m_Text.text);
            Assert.Equal(0f, Time.timeScale);
            // With timeScale at 0, the ball keeps the same z through a second of frames.
            float z = Ball.transform.position.z;
            Run(1f);
            Assert.Equal(z, Ball.transform.position.z);
            Tap();
            Play(0.1f);
            Assert.Equal(1f, Time.timeScale);
        }
        Play(5f);
        Assert.Equal("Tutorial Completed", Win<UIGamePlay>(EUIName.GamePlay).Text_LevelPassed.text);
        Assert.Equal(1, GameData.GetLevelCurrent());
    }

    [Fact]
    public void J10_PauseByButtonOrFocusAndATapResumes()
    {
        Launch();
        StartRun(1);
        UIGamePlay hud = Win<UIGamePlay>(EUIName.GamePlay);
        // The pause button and loss of focus both set timeScale to 0, and a tap restores 1. The
        // mask is checked only for the button.
        hud.ButtonEvent_Pause();
        Assert.True(hud.Go_PauseMask.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Tap();
        Assert.False(hud.Go_PauseMask.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        EngineHost.Focus(false);
        Assert.Equal(0f, Time.timeScale);
        Tap();
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void J11_EndlessModeChangesLevelsWithoutRestart()
    {
        // 0xABC001 % 4 is 1, which the test expects to select Endless.
        System.Environment.SetEnvironmentVariable("WJ_DEVICE_ID", "ABC001");
        Launch();
        Assert.Equal(GameData.GameModeType.Endless, GameData.GameType);
        StartRun(1);
        Assert.False(Win<UIGamePlay>(EUIName.GamePlay).Slider_Level.gameObject.activeSelf);
        // Endless changes level inside the running game: the label moves to 2, no completed banner
        // is set and the speed comes from the Endless table.
        for (int i = 0; i < 900 && GameData.GetLevelCurrent() == 1; i++) Play(1f / 60f, 13f);
        Assert.Equal(2, GameData.GetLevelCurrent());
        Assert.Equal("2", Win<UIGamePlay>(EUIName.GamePlay).Text_LevelNow.text);
        Assert.Equal(string.Empty, Win<UIGamePlay>(EUIName.GamePlay).Text_LevelPassed.text);
        Assert.Equal(MapRuleTemplateEndless.Tem(2).BallSpeed, Game.PlayerSpeed);
    }

    [Fact]
    public void J12_EuUsersChooseTheirConsentFirst()
    {
        // With the GDPR region set, the consent pages open on launch and ads stay hidden until
        // consent.
        System.Environment.SetEnvironmentVariable("WJ_GDPR_REGION", "1");
        Launch();
        UIGDPR gdpr = Win<UIGDPR>(EUIName.GDPR);
        Assert.True(gdpr.Root_Page[0].activeSelf);
        Run(2.1f);
        Assert.False(WJUtils.IsAdsVisible());
        EngineHost.Focus(false);
        Assert.True(Logged("[Track] gdpr,4"));
        gdpr.ButtonEvent_URL(gdpr.Root_Page[0].GetComponentInChildren<Text>());
        Assert.True(Logged("[Application] OpenURL http://privacy.example/"));
        gdpr.ButtonEvent_Next(0);
        gdpr.ButtonEvent_Next(1);
        // The stub Toggle raises no callback when isOn changes, so the handler is called by hand.
        gdpr.Toggle_Analytics.isOn = false;
        gdpr.OnToggle_Analytics(false);
        // Accepting on page 2 with analytics off leads to page 3. After that page, consent is
        // saved with analytics off and AppsFlyer tracking is stopped.
        gdpr.ButtonEvent_Accept(2);
        Assert.True(gdpr.Root_Page[3].activeSelf);
        gdpr.ButtonEvent_Next(3);
        Run(2.1f);
        Assert.True(GameData.GetGDPR_Verify());
        Assert.False(GameData.GetGDPR_Analytics());
        Assert.True(Logged("stopAppsFlyerTracking"));
        Assert.True(WJUtils.IsAdsVisible());

        // A second launch on the same data shows a tips window that is gone within 6 s. It leaves
        // a warning button that reopens consent at page 2.
        Launch();
        Assert.NotNull(Win<UIGDPRTips>(EUIName.GDPRTips));
        Run(6f);
        Assert.Null(Win<UIGDPRTips>(EUIName.GDPRTips));
        Assert.True(UIManager.Instance.Btn_GDPRWarning.gameObject.activeSelf);
        UIManager.Instance.ButtonEvent_GDPRWarning();
        Assert.True(Win<UIGDPR>(EUIName.GDPR).Root_Page[2].activeSelf);
    }

    [Fact]
    public void J13_BackAsksForTheExitDialogUnlessLoading()
    {
        Launch();
        // While LoadingScene.IsLoading is set, Escape logs nothing; once it is cleared, Escape
        // logs exit.
        LoadingScene.IsLoading = true;
        EngineHost.PressKey(KeyCode.Escape);
        Run(0.05f);
        Assert.False(Logged("exit"));
        LoadingScene.IsLoading = false;
        EngineHost.PressKey(KeyCode.Escape);
        Run(0.05f);
        Assert.True(Logged("exit"));
    }

    [Fact]
    public void J14_AnInterstitialPausesAndResumesPlay()
    {
        Launch();
        // The test sets up a returning player with a best score, and puts the last interstitial 30
        // s in the past before ShowInserAds.
        GameData.SetNewApp(false);
        GameData.SetScoreBest(20);
        StartRun(1);
        AdsManager.Time_Last_InsertAds = -30f;
        AdsManager.ShowInserAds();
        // The ad is tracked under codes 5 and 6. Play then runs at timeScale 1 with no pause mask,
        // and a click on ad type 2 is logged.
        Assert.True(Logged("[TrackADS] 5,2,None"));
        Assert.True(Logged("[TrackADS] 6,2,None"));
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Win<UIGamePlay>(EUIName.GamePlay).Go_PauseMask.activeSelf);
        WJUtils.ClickAds(2);
        Assert.True(Logged("click inter"));
    }

    [Fact]
    public void J15_TheSkinSceneShowsSelectsAndSavesSkins()
    {
        Launch();
        Win<UIMainMenu>(EUIName.MainMenu).ButtonEvent_Skin();
        Run(0.8f);
        ScrollRoot scroll = SkinSceneManager.Instance.m_ScrollRoot;
        // The scroll shows one ball per skin row in Index order, each material named by its row's
        // key.
        Assert.Equal(SkinConfigTemplate.Dic().Values.OrderBy(s => s.Index).Select(s => s.key), scroll.GetComponentsInChildren<MeshRenderer>().Select(m => m.sharedMaterials[0].name));
        Assert.Equal("bg1", GameObject.Find("_LBLibraryUnity_").GetComponent<AudioSource>().clip.name);
        UISkin ui = Object.FindObjectsOfType<UISkin>().Single();
        Assert.True(ui.Btn_Use.activeSelf);
        // A 50-unit drag left settles the scroll at x -2 on a skin locked behind two login days.
        // One of the two is done, so Use is hidden.
        Drag(-50f);
        Run(1f);
        Assert.Equal(-2f, scroll.transform.localPosition.x, 2);
        Assert.Equal("Login for 2 days.\n1/2", ui.Text_Unlock.text);
        Assert.False(ui.Btn_Use.activeSelf);
        // Dragging back returns to the first skin, which Use saves as Ball_1.
        Drag(50f);
        Run(1f);
        ui.ButtonEvent_Use();
        Assert.Equal("Ball_1", GameData.GetSkin());
        ui.ButtonEvent_Back();
        Run(0.1f);
        Assert.NotNull(Win<UIMainMenu>(EUIName.MainMenu));
    }

    [Fact]
    public void J16_AGameOverThatUnlocksASkinOffersIt()
    {
        Launch();
        // Dying on level 2 unlocks a skin. A continue, if offered, is refused with Restart so that
        // game over opens.
        StartRun(2);
        Play(3f, 0f, true);
        UIGameContinue cont = Win<UIGameContinue>(EUIName.GameContinue);
        if (cont != null) cont.ButtonEvent_Restart();
        Run(0.1f);
        UISkinUnlock unlock = Win<UISkinUnlock>(EUIName.SkinUnlock);
        Assert.NotNull(unlock);
        // The game over marks the unlocked skin, and the unlock window's Use saves Ball_4.
        Assert.True(Win<UIGameOver>(EUIName.GameOver).SkinMark.activeSelf);
        unlock.ButtonEvent_Use();
        Assert.Equal("Ball_4", GameData.GetSkin());
    }

    [Fact]
    public void J17_ChineseSystemsGetChineseText()
    {
        // The string cache is cleared so the table reloads with LANG set. It is cleared again in
        // finally so later tests in the same process reload without it.
        System.Environment.SetEnvironmentVariable("LANG", "zh_CN.UTF-8");
        ReloadStrings();
        try
        {
            Launch();
            Tap();
            // Uses Run, not Play, so the ball is not aimed; the test waits at most 300 frames for
            // the first guide.
            for (int i = 0; i < 300 && Win<UIGameGuide>(EUIName.GameGuide) == null; i++) Run(1f / 60f);
            Run(0.1f);
            UIGameGuide guide = Win<UIGameGuide>(EUIName.GameGuide);
            Assert.Equal("撞击相同颜色的色块", guide.m_Text.text);
            Assert.Equal("点击继续", guide.GetComponentsInChildren<Text>().First(t => t.name == "Text_Tap").text);
        }
        finally
        {
            ReloadStrings();
        }
    }

    /// <summary>
    /// Empties the private static msData dictionary and clears msIsInit by reflection, so
    /// StringsTemplate's next lookup loads again. A renamed field makes GetField return null, and
    /// this method then throws.
    /// </summary>
    static void ReloadStrings()
    {
        const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static;
        ((System.Collections.IDictionary)typeof(StringsTemplate).GetField("msData", flags).GetValue(null)).Clear();
        typeof(StringsTemplate).GetField("msIsInit", flags).SetValue(null, false);
    }

    [Fact]
    public void J18_SoundsComeFromTheTableAndTheMusicFadesAtGameOver()
    {
        Launch();
        Tap();
        AudioSource music = GameObject.Find("_LBLibraryUnity_").GetComponent<AudioSource>();
        // Plays up to 10 s at other colours and expects game over. By then the music is below full
        // volume, and it has stopped 3.1 s later.
        Play(10f, 0f, true);
        Assert.NotNull(Win<UIGameOver>(EUIName.GameOver));
        Assert.True(music.volume < 1f);
        Run(3.1f);
        Assert.False(music.isPlaying);
        Common.PlaySoundEffect("Common:slide");
        // Two calls in a row for the same effect log it only once.
        Common.PlaySoundEffect("Common:slide");
        Assert.Equal(1, LoggedCount("sound effect slide"));
        Common.PlaySoundEffect("Common:nothing");
        Assert.True(Logged("sound effect death"));
    }

    [Fact]
    public void J19_ProgressIsSavedAndMilestonesSentOnce()
    {
        Launch();
        // Setting level 10 then 11 logs the level 10 milestone once, and a best of 150 logs the
        // 100 milestone once.
        GameData.SetLevelCurrent(10);
        GameData.SetLevelCurrent(11);
        GameData.SetScoreBest(150);
        Assert.Equal(1, LoggedCount("level 10 reached"));
        Assert.Equal(1, LoggedCount("100 score reached"));
        Launch();
        Assert.Equal(150, GameData.GetScoreBest());
        Assert.Equal(11, GameData.GetLevelCurrent());
        // After clearing, best is 0. The level 10 milestone was found before the relaunch, so this
        // check expects a fresh log and no second send.
        GameData.ClearGameLevelData();
        GameData.SetLevelCurrent(10);
        Assert.Equal(0, GameData.GetScoreBest());
        Assert.False(Logged("level 10 reached"));
    }

    [Fact]
    public void J20_AppsFlyerEventsGoThroughTheAndroidBridge()
    {
        // Runs without Launch: each helper call is logged as an Android bridge call. A purchase
        // becomes af_purchase followed by revenue, content type, content id and currency pairs.
        AppsFlyerEventHelper.LogCustomEvent("first", "key", "value");
        AppsFlyerEventHelper.LogPurchaseEvent(3, "skin", "Ball_2", "USD");
        AppsFlyerEventHelper.stopTracking();
        Assert.True(Logged("wj.utils.UBridge.trackAppsFlyerEvent(first,key,value)"));
        Assert.True(Logged("trackAppsFlyerEvent(af_purchase,af_revenue,3,af_content_type,skin,af_content_id,Ball_2,af_currency,USD)"));
        Assert.True(Logged("wj.utils.UBridge.stopAppsFlyerTracking()"));
    }

    [Fact]
    public void J21_TablesAnswerByKeyPrefixAndAll()
    {
        // Runs without Launch: Tem finds one row by key or by prefix and key, Lis lists a prefix's
        // rows and Dic gives all rows.
        Assert.Equal("Level {0} Completed", StringsTemplate.Tem("@1006").text);
        Assert.Equal(0.6f, SoundTemplate.Tem("Common", "impact").Volume, 2);
        // Every sound row sits under the Common prefix.
        Assert.Equal(SoundTemplate.Dic().Count, SoundTemplate.Lis("Common").Count);
        // Index comes from the row, not the key's number: Ball_8 has index 2.
        Assert.Equal(2, SkinConfigTemplate.Tem("Ball_8").Index);
        Assert.Equal("lb20160302ppprpremoveads", StoreTemplate.Tem("NoAds").IapId);
        Assert.Single(MissionConfigTemplate.Lis("1001"));
        // The four map rule tables cover the same levels, and level 0 has three rings.
        Assert.Equal(MapRuleTemplateNormal.Dic().Keys, MapRuleTemplateEndless.Dic().Keys);
        Assert.Equal(MapRuleTemplateNormal.Dic().Keys, MapRuleTemplate2Table2.Dic().Keys);
        Assert.Equal(MapRuleTemplateNormal.Dic().Keys, MapRuleTemplate1Table.Dic().Keys);
        Assert.Equal(3, MapRuleTemplateNormal.Tem(0).Circle.Split(',').Length);
    }

    [Fact]
    public void J22_ComponentsSetTheirEffects()
    {
        Launch();
        ParticleSystem line = Object.FindObjectsOfType<SpeedLine>().Single().m_Particle[0];
        // true gives size 8 and a z velocity of -60; false gives an emission rate of 2.
        Game.SetSpeedParticleType(true);
        Assert.Equal(8f, line.main.startSizeX.constant);
        Assert.Equal(-60f, line.velocityOverLifetime.z.constant);
        Game.SetSpeedParticleType(false);
        Assert.Equal(2f, line.emission.rateOverTime.constant);

        RebirthParticle reborn = WJUtils.InstantiatePrefab("Particles/Reborn_gather").GetComponent<RebirthParticle>();
        ParticleSystem.MainModule main = reborn.m_Particle[1].main;
        // MainModule is a struct whose setters write to the particle system, so this sets the
        // start alpha. SetColor then keeps that 0.5 alpha and takes red's RGB.
        main.startColor = new Color(1f, 1f, 1f, 0.5f);
        reborn.SetColor(Color.red);
        Assert.Equal(new Color(1f, 0f, 0f, 0.5f), reborn.m_Particle[1].main.startColor.color);

        ObstacleExplode explode = WJUtils.InstantiatePrefab("Particles/confliction/confliction").GetComponent<ObstacleExplode>();
        explode.SetColor(ObstacleConfig.ColorType.Yellow);
        Assert.Equal(ObstacleConfig.Instance.GetColor(ObstacleConfig.ColorType.Yellow), explode.p_BMain.main.startColor.color);

        PerfectComboTrail trail = WJUtils.InstantiatePrefab("Particles/Trail/Trail_Combo").GetComponent<PerfectComboTrail>();
        trail.SetColor(2);
        // Entry 2 of m_ParticleColor supplies the maximum start colour and the very gradient
        // object used for colour over lifetime.
        Assert.Equal(trail.m_ParticleColor[2].ColorMax, trail.m_Particle.main.startColor.colorMax);
        Assert.Same(trail.m_ParticleColor[2].GradientMin, trail.m_Particle.colorOverLifetime.color.gradientMin);

        SpinObject spin = new GameObject("spin").AddComponent<SpinObject>();
        spin.Rotate = new Vector3(0f, 90f, 0f);
        Run(0.5f);
        // Rotate is in degrees per second: 90 × 0.5 s = 45.
        Assert.Equal(45f, spin.transform.eulerAngles.y, 0);

        GameObject cube = new GameObject("cube");
        cube.AddComponent<MeshFilter>();
        cube.AddComponent<MeshRenderer>();
        // Within one 0.05 s step, MeshTest builds a cube of 8 vertices and 36 indices (12
        // triangles) whose bounds measure 2 on each axis.
        cube.AddComponent<MeshTest>();
        Run(0.05f);
        Mesh mesh = cube.GetComponent<MeshFilter>().sharedMesh;
        Assert.Equal(8, mesh.vertices.Length);
        Assert.Equal(36, mesh.triangles.Length);
        var edges = new System.Collections.Generic.HashSet<(int, int)>(); // a closed cube: each edge once each way
        // Pairs each triangle corner with the next, wrapping: i = 3 gives (t[3], t[4]) and i = 5
        // gives (t[5], t[3]). Add fails on a directed edge seen twice. The reverse check then
        // needs every edge shared by two oppositely wound triangles.
        for (int i = 0; i < 36; i++) Assert.True(edges.Add((mesh.triangles[i], mesh.triangles[i - i % 3 + (i + 1) % 3])));
        Assert.All(edges, e => Assert.Contains((e.Item2, e.Item1), edges));
        Assert.Equal(new Vector3(2f, 2f, 2f), cube.GetComponent<MeshRenderer>().bounds.size);

        UGUIEvent events = new GameObject("events").AddComponent<UGUIEvent>();
        int count = 0;
        // There are 17 subscriptions and 17 calls, and the total of 17 expects each call to raise
        // one event.
        events.onBeginDrag += e => count++; events.onCancel += e => count++; events.onDeselect += e => count++; events.onDrag += e => count++;
        events.onDrop += e => count++; events.onEndDrag += e => count++; events.onInitializePotentialDrag += e => count++; events.onMove += e => count++;
        events.onPointerClick += e => count++; events.onPointerDown += e => count++; events.onPointerEnter += e => count++; events.onPointerExit += e => count++;
        events.onPointerUp += e => count++; events.onScroll += e => count++; events.onSelect += e => count++; events.onSubmit += e => count++;
        events.onUpdateSelected += e => count++;
        var p = new UnityEngine.EventSystems.PointerEventData(null);
        var b = new UnityEngine.EventSystems.BaseEventData(null);
        events.OnBeginDrag(p); events.OnCancel(b); events.OnDeselect(b); events.OnDrag(p); events.OnDrop(p); events.OnEndDrag(p);
        events.OnInitializePotentialDrag(p); events.OnMove(new UnityEngine.EventSystems.AxisEventData(null)); events.OnPointerClick(p);
        events.OnPointerDown(p); events.OnPointerEnter(p); events.OnPointerExit(p); events.OnPointerUp(p); events.OnScroll(p);
        events.OnSelect(b); events.OnSubmit(b); events.OnUpdateSelected(b);
        Assert.Equal(17, count);
    }
}
