using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test: its own data folder and a fresh engine; the game is driven as the example drives it.</summary>
public abstract class GameTest : IDisposable
{
    readonly string m_Data = Path.Combine(Path.GetTempPath(), "tube-tests-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        foreach (string v in new[] { "UNITY_OFFLINE", "WJ_GDPR_REGION", "WJ_REWARD_NOT_READY", "LANG" }) Environment.SetEnvironmentVariable(v, null);
        Environment.SetEnvironmentVariable("WJ_DEVICE_ID", "ABC000"); // 0xABC000 % 4 == 0: the Old mode
        EngineHost.Reset(m_Data);
        AdsManager.Time_Last_InsertAds = 0;
    }

    public void Dispose()
    {
        Assert.Empty(EngineHost.Exceptions);
        Directory.Delete(m_Data, true);
    }

    protected static string DataPath => Application.persistentDataPath;
    protected static GameSceneManager Game => GameSceneManager.Instance;
    protected static PlayerBall Ball => PlayerBall.Instance;

    /// <summary>Starts the game, or starts it again on the same data (a second launch).</summary>
    protected static void Launch()
    {
        if (Game != null) EngineHost.Reset(DataPath);
        GameStart.Launch();
        Run(0.05f);
    }

    protected static void Run(float seconds) { EngineHost.Run(seconds); }
    protected static T Win<T>(EUIName name) where T : Component => UIManager.Instance.GetOpenWindow<T>(name);
    protected static bool Logged(string text) => EngineHost.Logged.Exists(l => l.Contains(text));
    protected static int LoggedCount(string text) => EngineHost.Logged.Count(l => l.Contains(text));

    protected static void Tap()
    {
        var e = new PointerEventData(null);
        EngineHost.Deliver(() =>
        {
            UIManager.Instance.m_TouchPlayEvent.OnPointerDown(e);
            UIManager.Instance.m_TouchPlayEvent.OnPointerUp(e);
        });
    }

    protected static void Drag(float dx)
    {
        UGUIEvent touch = UIManager.Instance.m_TouchPlayEvent;
        var e = new PointerEventData(null) { delta = new Vector2(dx, 0f) };
        EngineHost.Deliver(() =>
        {
            touch.OnPointerDown(e);
            touch.OnBeginDrag(e);
            touch.OnDrag(e);
            touch.OnEndDrag(e);
            touch.OnPointerUp(e);
        });
    }

    /// <summary>Angle round the tube: 0 straight down, growing the way a positive drag turns the ball.</summary>
    protected static float Angle(Vector3 p) => Mathf.Repeat(Mathf.Atan2(p.y, p.x) * Mathf.Rad2Deg + 90f, 360f);
    protected static float Delta(float a, float b) => Math.Abs(Mathf.Repeat(a - b + 180f, 360f) - 180f);
    protected static Vector3 Point(float angle) => new Vector3(Mathf.Sin(angle * Mathf.Deg2Rad), -Mathf.Cos(angle * Mathf.Deg2Rad), 0f);

    protected static ObstacleBase NextRing => Game.List_CurrentObstacle
        .Where(r => r != null && r.transform.position.z > Ball.transform.position.z).OrderBy(r => r.transform.position.z).FirstOrDefault();
    protected static CircleUnit[] Blocks(ObstacleBase ring) => ring.GetComponentsInChildren<CircleUnit>().Where(u => u.m_Type != ObstacleConfig.ColorType.None).ToArray();

    /// <summary>Puts the ball at a point's angle round the tube, as PlayerBall.Move does.</summary>
    protected static void Aim(Vector3 target) { Ball.Move(new Vector2(-target.x, -target.y).normalized); }

    /// <summary>The middle of the widest gap of a ring.</summary>
    protected static float GapAngle(ObstacleBase ring) => Enumerable.Range(0, 360)
        .OrderByDescending(a => Blocks(ring).Min(b => Delta(a, Angle(b.GetCenter())) - b.AngleCurrent / 2f)).First();

    /// <summary>
    /// Plays as a player would: taps away the guides and puts the ball on its own colour in the next ring, at the block's
    /// centre turned by offset degrees (0: a perfect hit), or on another colour when die; stops when the run stops.
    /// </summary>
    protected static void Play(float seconds, float offset = 0f, bool die = false)
    {
        for (int i = Mathf.RoundToInt(seconds * 60f); i > 0; i--)
        {
            if (Win<UIGameContinue>(EUIName.GameContinue) != null || Win<UIGameOver>(EUIName.GameOver) != null) return;
            if (Time.timeScale == 0f && Win<UIGameGuide>(EUIName.GameGuide) != null) Tap();
            if (Ball != null && Ball.gameObject.activeInHierarchy && !Ball.IsInPerfect && NextRing != null)
            {
                CircleUnit block = Blocks(NextRing).FirstOrDefault(b => (b.m_Type == Ball.m_ColorType) != die);
                if (block != null) Aim(Quaternion.AngleAxis(offset, Vector3.forward) * block.GetCenter());
            }
            EngineHost.Frame();
        }
    }

    /// <summary>Starts a run from the menu or the game over window at the given level.</summary>
    protected static void StartRun(int level)
    {
        GameData.SetLevelCurrent(level);
        Tap();
        Run(0.2f);
    }
}
