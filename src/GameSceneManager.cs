/*
 * Runs one game round in which a player ball, turned by horizontal drags, moves along a line of
 * obstacles spawned ahead of it. RestartGame picks a level row from one of several map tables by
 * game mode. It then starts coroutines that spawn obstacles, create or recolor the player and play
 * background music, while LateUpdate keeps the camera root a fixed distance behind the ball. Other
 * components report back through AddPassObstacle, AddScore, AddPower and GameOver, and the results
 * leave through the Action events. Filling the power meter runs PerfectTime, which swaps the
 * queued obstacles for a helix, and finishing an Endless level's count runs ChangeLevel.
 * SuperAwake must have run before Instance is read, and m_AudioBG exists only after SuperStart.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MTUnityUtils;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 游戏场景管理类
/// </summary>
public class GameSceneManager : PBase {
    /// <summary>
    /// AddPower starts PerfectTime once GamePower reaches this value; later AddPower calls only
    /// raise PerfectCount until ResetPower.
    /// </summary>
    public const int MAX_POWER = 5;
    /// <summary>
    /// SetLevelData overwrites this with the length of the level's obstacle list, so 40 only holds
    /// before the first level is set; it is also the divisor of CurrentPercent.
    /// </summary>
    private int LEVEL_OBSTACLE_NUM = 40;
    /// <summary>
    /// SuperStart replaces this with the normal map table's entry count minus one; stored levels
    /// above it pick a random row from the top fifth of the table.
    /// </summary>
    private int MAX_LEVEL_NUM = 31;
    /// <summary>
    /// The spawn loops wait while List_CurrentObstacle holds this many entries or more. The loops
    /// in this class never add to that list themselves.
    /// </summary>
    private const int MAX_OBSTACLE = 4;

    /// <summary>
    /// The fields below are assigned in the inspector and are used without null checks.
    /// </summary>
    [HeaderAttribute("Binding Property")]
    [SerializeField] private ObstacleConfig m_ObstacleConfig;
    [SerializeField] private SpeedLine m_SpeedParticle;     /// <summary>飞线特效</summary>
    public Transform m_RootShow;                            /// <summary>展示球展示父节点</summary>
    public Transform m_RootPlayer;                          /// <summary>玩家镜头父节点</summary>
    public Transform m_RotatePoint;                         /// <summary>旋转玩家球父节点</summary>

    /// <summary>
    /// SuperStart fills this from the AudioSource on a scene object found by name, so the audio
    /// methods must not run before SuperStart.
    /// </summary>
    [HideInInspector] public AudioSource m_AudioBG;         /// <summary>背景音乐播放</summary> 

    /// <summary>摄像机与玩家距离</summary>
    [SerializeField] private float CameraFollowDistance = 3f;
    /// <summary>障碍物之间间隔</summary>
    [SerializeField] private float ObstacleDistance = 5f;
    /// <summary>玩家旋转速度</summary>
    [SerializeField] private float RotateSpeed = 20f;
    /// <summary>玩家旋转速度(ipad)</summary>
    [SerializeField] private float RotateSpeed_OnIpad = 14f;
    /// <summary>玩家旋转最大速度</summary>
    [SerializeField] private float RaoteSpeedMax = 50f;

    /// <summary>创建新游戏时累计成功次数，若失败则返回</summary>
    private int ContinueTimes;
    /// <summary>当前障碍物集合</summary>
    public List<ObstacleBase> List_CurrentObstacle = new List<ObstacleBase>();
    /// <summary>玩家球移动速度</summary>
    private float m_PlayerSpeed;
    /// <summary>战斗失败次数</summary>
    public int m_LevelDeadCount;
    /// <summary>创建障碍物数量</summary>
    private int m_CreatObstacleNum;
    /// <summary>已经平安通过障碍物数量</summary>
    private int m_PassObstacleNum;
    /// <summary>当前地图关卡是否没“死过”过</summary>
    private bool m_bCurLevelNoDead;
    /// <summary>障碍物分级</summary>
    private Dictionary<int, List<MissionConfigTemplate>> Dic_ObstacleLevel = new Dictionary<int, List<MissionConfigTemplate>>();
    /// <summary>通关对象</summary>
    private GameObject m_CompleteObject;
    /// <summary>展示球实例对象</summary>
    private GameObject m_ShowBall;
    /// <summary>玩家球</summary>
    private PlayerBall m_Player;
    /// <summary>背景音乐缩小协程</summary>
    private Coroutine Co_AudioBGStop;
    /// <summary>是否显示Banner</summary>
    private bool b_ShowBanner = true;

    /// <summary>新地图的教学步骤计数</summary>
    private int m_GuideStep;
    /// <summary>移动音效播放间隔</summary>
    private bool m_bMoveAudioPlay;
    /// <summary>是否切换地图</summary>
    private bool m_bChangeLevel;
    /// <summary>是否通关地图</summary>
    private bool m_bPassLevel;
    /// <summary>创建障碍物协程</summary>
    private Coroutine Co_CreatObstacle;
    /// <summary>记录perfect次数</summary>
    private int PerfectCount;
    /// <summary>记录clear障碍个数</summary>
    private int ObstacleClearCount;
    /// <summary>是否是ipad</summary>
    private bool m_bIsIPad;

    /// <summary>当前关卡实例数据</summary>
    private LevelData m_LevelData;

    /// <summary>实时通关事件（关卡百分比）</summary>
    public Action<float> OnLevelPercentUpdate;
    /// <summary>实时功率刷新事件</summary>
    public Action<int> OnPowerUpdate;
    /// <summary>实时分数刷新事件</summary>
    public Action<int> OnScoreUpdate;
    /// <summary>实时地图信息刷新事件</summary>
    public Action<int> OnLevelUpdate;
    /// <summary>通关事件</summary>
    public Action OnLevelComplete;
    /// <summary>游戏终止事件</summary>
    public Action OnGameOver;
    /// <summary>点击游戏区域事件</summary>
    public Action OnPointDownEvent;

    #region Properties
    /// <summary>GameSceneManager 单例</summary>
    public static GameSceneManager Instance { get; private set; }
    /// <summary>游戏结束状态</summary>
    public bool IsGameOver { get; private set; }
    /// <summary>游戏中是否按下屏幕</summary>
    public bool IsPress { get; private set; }
    /// <summary>创建障碍物世界位置</summary>
    public Vector3 CreatObstaclePosition {
        // The next spawn point lies ObstacleDistance ahead along m_RootPlayer.forward from the
        // last listed obstacle. Example: last obstacle at z=20, forward +z, distance 5 gives z=25.
        get {
            if (List_CurrentObstacle.Count == 0) {
                // With no obstacles, x and y are zeroed so the point stays on the central axis
                // whatever the ball's offset. The rotate point is used when no player exists yet.
                return m_Player != null ? new Vector3(0, 0, m_Player.transform.position.z) + m_RootPlayer.forward * ObstacleDistance :
                    m_RotatePoint.position + m_RootPlayer.forward * ObstacleDistance;
            }
            return List_CurrentObstacle[List_CurrentObstacle.Count - 1].transform.position + m_RootPlayer.forward * ObstacleDistance;
        }
    }
    /// <summary>玩家速度 </summary>
    public float PlayerSpeed {
        get {
            if (GameData.GameType == GameData.GameModeType.Endless) {
                return m_PlayerSpeed;
            }
            // Outside Endless, each death in the current level costs 0.2 speed, with a floor of 7.
            // Example: BallSpeed 9 with 4 deaths gives 8.2. With 15 deaths it gives 6, which is
            // raised to 7. A BallSpeed below 7 is also raised to 7.
            var speed = m_PlayerSpeed - (m_LevelDeadCount * 0.2f);
            return speed < 7f ? 7f : speed;
        }
    }
    /// <summary>分数</summary>
    public int GameScore { get; private set; }
    /// <summary>功率</summary>
    public int GamePower { get; private set; }
    /// <summary>死亡障碍物的关卡ID</summary>
    public string DeadObstacleID { get; private set; }
    /// <summary>单次游戏时长（记录失败时间点减去战斗开始时间）</summary>
    public float LevelUseTime { get; private set; }
    /// <summary>刷新了最高分</summary>
    public bool IsRefeshBest { get; private set; }
    /// <summary>当前地图ID</summary>
    public int CurrentLevel { get { return int.Parse(m_LevelData.key); } }
    // <summary>当前旋转速度</summary>
    public float CurrentLevelRotate { get { return m_LevelData.RotateSpeed; } }
    /// <summary>获取当前通关百分比</summary>
    public float CurrentPercent { get { return m_PassObstacleNum * 1f / LEVEL_OBSTACLE_NUM; } }
    #endregion

    #region Unity lifeCycle
    /// <summary>
    /// QualitySettings.vSyncCount 0 hands frame pacing to Application.targetFrameRate. Single touch
    /// keeps a second finger from feeding extra drag deltas.
    /// </summary>
    public void Init() {
        QualitySettings.vSyncCount = 0;
        Input.multiTouchEnabled = false;

        m_ObstacleConfig.Init();

        // The value is the screen diagonal in inches: pixel diagonal divided by dots per inch.
        // Example: 2048x1536 at 264 dpi gives 2560 px / 264 ≈ 9.7, which is at least 7. When Unity
        // reports dpi as 0, the division yields infinity and the device counts as a tablet.
        float PPI = Mathf.Sqrt((UnityEngine.Screen.width * UnityEngine.Screen.width) + (UnityEngine.Screen.height * UnityEngine.Screen.height)) / UnityEngine.Screen.dpi;
        if (PPI >= 7f)
            m_bIsIPad = true;
        else
            m_bIsIPad = false;

        // Instance is assigned last, after the config and device checks.
        Instance = this;
    }
    protected override void SuperAwake() {
        base.SuperAwake();

        // Init runs from the awake stage so Instance exists before other components' Start.
        Init();
    }
    protected override void SuperStart() {
        base.SuperStart();

        // Gameplay input comes only from the UI touch area's pointer callbacks. IsGameOver starts
        // true so LateUpdate stays idle until RestartGame.
        OnBannerShow();
        UIManager.Instance.m_TouchPlayEvent.onDrag += OnDragEvent;
        UIManager.Instance.m_TouchPlayEvent.onPointerDown += OnPointerDownEvent;
        UIManager.Instance.m_TouchPlayEvent.onPointerUp += OnPointertUpEvent;
        IsGameOver = true;
        m_AudioBG = GameObject.Find("_LBLibraryUnity_").GetComponent<AudioSource>();
        // One count, taken from the normal table, sets the row cap for every game mode.
        MAX_LEVEL_NUM = MapRuleTemplateNormal.Dic().Count - 1;
    }
    protected override void LateUpdate() {
        base.LateUpdate();
        // The camera is frozen while game over or during a level change. Running in LateUpdate
        // means it uses the ball position after this frame's movement.
        if (IsGameOver || m_bChangeLevel) {
            return;
        }
        if (m_Player != null) {
            m_RootPlayer.position = new Vector3(0, 0, m_Player.transform.position.z - CameraFollowDistance);
        }
    }
    #endregion
    #region Banner
    public void ShowBanner() {
        //singleton 不销毁，保存状态使其生效
        b_ShowBanner = true;
    }
    public void HideBanner() {
        b_ShowBanner = false;
        WJUtils.HideAds();
    }
    protected void OnBannerShow() {
        // Calls the base banner display only while b_ShowBanner is true.
        if (!b_ShowBanner) {
            return;
        }
        base.OnBannerShow();
    }
    #endregion

    #region Game 
    /// <summary> 重玩or继续游戏</summary>
    /// <param name="blevelPass">true为继续游戏</param>
    public void RestartGame(bool blevelPass = false) {
        //展示球移除
        ShowCircleAnime(false);
        // blevelPass true starts the next level after a clear and keeps score, continues, timer
        // and MTHelper.Level. False starts a fresh game.
        IsGameOver = false;
        IsPress = false;
        m_bPassLevel = blevelPass;
        //重置功率
        ResetPower();

        // A fresh game resets score and continue count, restarts the time base used by GameOver
        // and increments MTHelper.Level.
        if (!blevelPass) {
            m_bCurLevelNoDead = false;
            ResetScore();
            ContinueTimes = 0;
            LevelUseTime = Time.realtimeSinceStartup;
            MTHelper.Level++;
        }
        // Per-level counters are reset in both cases, so the power meter, spawn index and pass
        // percentage start at zero.
        m_LevelDeadCount = 0;
        m_GuideStep = 0;
        m_CreatObstacleNum = 0;
        m_PassObstacleNum = 0;
        m_bMoveAudioPlay = false;
        IsRefeshBest = false;
        PerfectCount = 0;
        ObstacleClearCount = 0;
        //创建前清除前Level Perfect创建的障碍物
        ClearObstacle();

        //设置地图随机参数
        var MapKey = GameData.GetLevelCurrent();
        // Endless starts from row 0 (guide) when the stored level is 0, otherwise always from row
        // 1, whatever level is stored.
        if (GameData.GameType == GameData.GameModeType.Endless) {
            SetLevelData(MapKey == 0 ? 0 : 1);
        } else {
            SetLevelData(MapKey);
        }

        // Level 0 runs the scripted guide instead of the regular spawner, and Co_CreatObstacle is
        // not set by it.
        if (MapKey == 0) {
            StartCoroutine(CreatGuide());
        } else {
            // The extra ObstacleDistance doubles the first gap. With defaults, the first obstacle
            // is 10 units ahead of the ball instead of 5.
            Co_CreatObstacle = StartCoroutine(CreatObstacle(ObstacleDistance));
        }

        // CreatPlayer waits until the first obstacle is listed.
        StartCoroutine(CreatPlayer());

        /////背景音乐播放////
        PlayBackgroundAudio("bg", blevelPass ? false : true);

        //记录游戏
        if (!blevelPass) {
            MTHelper.Track("gameStart", GameData.GetLevelCurrent());
        }
        else {
            // This is set after SetLevelData has run, so it only steers later SetLevelData calls
            // and the next RestartGame(true) table choice. GameOver and the guide clear it.
            m_bCurLevelNoDead = true;
        }

        // The last argument is 2 for a continue after a clear and 1 for a fresh game.
        MTHelper.Track("levelStart", GameData.GetLevelCurrent(), blevelPass ? 2 : 1);
    }
    /// <summary>
    /// 清除当前所有障碍物
    /// </summary>
    private void ClearObstacle() {
        // The list is cleared at once, while Destroy removes the objects at the end of the frame.
        // Spawn checks that read Count therefore see an empty list immediately.
        if (m_CompleteObject != null) {
            Destroy(m_CompleteObject);
        }
        List_CurrentObstacle.ForEach(x => {
            Destroy(x.gameObject);
        });
        List_CurrentObstacle.Clear();
    }
    /// <summary>
    /// 设置关卡数据参数
    /// </summary>
    /// <param name="mapKey">关卡序号</param>
    private void SetLevelData(int mapKey) {
        int resultLevel = mapKey;

        // Beyond the table, a row is drawn from 80% of the cap to the cap inclusive; the int Range
        // upper bound is exclusive, hence the +1. Example: cap 31 gives (int)24.8 = 24, so rows 24
        // to 31.
        if (mapKey > MAX_LEVEL_NUM) {
            resultLevel = UnityEngine.Random.Range((int)(MAX_LEVEL_NUM * 0.8f), MAX_LEVEL_NUM + 1);
        }

        // Each mode reads its own table. A mode not listed here leaves m_LevelData as it was.
        switch (GameData.GameType) {
            case GameData.GameModeType.Old:
                var _conf1 = MapRuleTemplateNormal.Tem(resultLevel);
                m_LevelData = new LevelData() {
                    key = _conf1.key,
                    ScorePer = _conf1.ScorePer,
                    BallSpeed = _conf1.BallSpeed,
                    RotateSpeed = _conf1.RotateSpeed,
                    Obstacle = _conf1.Circle.Split(','),
                };
                break;
            case GameData.GameModeType.Endless:
                var _conf0 = MapRuleTemplateEndless.Tem(resultLevel);
                m_LevelData = new LevelData() {
                    key = _conf0.key,
                    ScorePer = _conf0.ScorePer,
                    BallSpeed = _conf0.BallSpeed,
                    RotateSpeed = _conf0.RotateSpeed,
                    Obstacle = _conf0.Circle.Split(','),
                };
                break;
            case GameData.GameModeType.Level_2Table:
                // Level_2Table uses its second table only while the no-death flag is set,
                // otherwise the normal table.
                if (m_bCurLevelNoDead) {
                    var _conf = MapRuleTemplate2Table2.Tem(resultLevel);
                    m_LevelData = new LevelData() {
                        key = _conf.key,
                        ScorePer = _conf.ScorePer,
                        BallSpeed = _conf.BallSpeed,
                        RotateSpeed = _conf.RotateSpeed,
                        Obstacle = _conf.Circle.Split(','),
                    };
                } else {
                    var _conf = MapRuleTemplateNormal.Tem(resultLevel);
                    m_LevelData = new LevelData() {
                        key = _conf.key,
                        ScorePer = _conf.ScorePer,
                        BallSpeed = _conf.BallSpeed,
                        RotateSpeed = _conf.RotateSpeed,
                        Obstacle = _conf.Circle.Split(','),
                    };
                }
                break;
            case GameData.GameModeType.Level_1Table:
                var _conf2 = MapRuleTemplate1Table.Tem(resultLevel);
                m_LevelData = new LevelData() {
                    key = _conf2.key,
                    ScorePer = _conf2.ScorePer,
                    BallSpeed = _conf2.BallSpeed,
                    RotateSpeed = _conf2.RotateSpeed,
                    Obstacle = _conf2.Circle.Split(','),
                };
                break;
        }

        // The number of entries in the row's obstacle list is the level length. OnLevelUpdate then
        // gets the requested mapKey, not the random row picked above.
        LEVEL_OBSTACLE_NUM = m_LevelData.Obstacle.Length;
        m_PlayerSpeed = m_LevelData.BallSpeed;

        //更新UI地图信息
        OnLevelUpdate?.Invoke(mapKey);
    }
    /// <summary>
    /// 获取下一障碍物物信息
    /// </summary>
    /// <returns></returns>
    public MissionConfigTemplate GetLevelMissionData() {
        // For the guide level, each call advances the step, so missions 1001, 1002 and so on are
        // returned in order.
        if (m_LevelData.key == "0") {
            m_GuideStep++;
            int guideMissionID = 1000 + m_GuideStep;
            return MissionConfigTemplate.Tem(guideMissionID.ToString());
        } else {
            // The difficulty is read at index m_CreatObstacleNum, the count spawned so far. The
            // spawn loops increment it one frame after instantiating.
            int level = Int32.Parse(m_LevelData.Obstacle[m_CreatObstacleNum]);
            // Each difficulty group is built once by scanning every mission, then cached for later
            // calls.
            if (!Dic_ObstacleLevel.ContainsKey(level)) {
                Dic_ObstacleLevel.Add(level, new List<MissionConfigTemplate>());
                Dictionary<string, MissionConfigTemplate> temp = MissionConfigTemplate.Dic();
                foreach (var mission in temp) {
                    if (mission.Value.level == level) {
                        Dic_ObstacleLevel[level].Add(mission.Value);
                    }
                }
            }
            // Returns a uniformly random mission from the difficulty group.
            return Dic_ObstacleLevel[level][UnityEngine.Random.Range(0, Dic_ObstacleLevel[level].Count)];
        }
    }
    /// <summary>
    /// 关卡难度+1
    /// </summary>
    public void ChangeLevel() {
        //关卡完成记录
        GameData.SetPerfectNum(PerfectCount);
        // Clear stats for the finished level are saved and reset before the next one begins.
        GameData.SetObstacleClear(ObstacleClearCount);
        PerfectCount = 0;
        ObstacleClearCount = 0;
        // While true, this freezes the camera and ignores drag input.
        m_bChangeLevel = true;
        MTHelper.Track("levelEnd", GameData.GetLevelCurrent(), GameScore, 2);

        if (GameData.GameType != GameData.GameModeType.Endless) {
            OnLevelComplete?.Invoke();
        }

        //Level添加
        if (GameData.GetLevelCurrent() <= MAX_LEVEL_NUM) {
            // Within the table, the next level is the row key plus one. Beyond it, the stored
            // level just increments, because the key belongs to a random row. Example: stored 35,
            // random row 27, next stored 36 rather than 28.
            GameData.SetLevelCurrent(int.Parse(m_LevelData.key) + 1);
        } else {
            GameData.SetLevelCurrent(GameData.GetLevelCurrent() + 1);
        }

        StartCoroutine(_ChangeLevel());
    }
    private IEnumerator _ChangeLevel() {
        if (GameData.GameType == GameData.GameModeType.Endless) {
            // Endless loads the next row in place while the running spawner keeps going. No
            // restart happens.
            m_bChangeLevel = false;

            BackgroundColor.Instance.ChangeBackground();

            int nowlevel = GameData.GetLevelCurrent();
            // The stored level is passed directly, so past the cap a random row is drawn.
            SetLevelData(nowlevel);
            yield return null;
        } else {
            BackgroundColor.Instance.ChangeBackground();
            // Both waits use scaled time around the interstitial ad. The flag is cleared only
            // after RestartGame has set up the next level.
            yield return new WaitForSeconds(1.5f);
            AdsManager.ShowInserAds();
            yield return new WaitForSeconds(1.5f);
            RestartGame(true);
            m_bChangeLevel = false;
        }
    }
    /// <summary>
    /// 创建第一关教学指示障碍物
    /// </summary>
    private IEnumerator CreatGuide() {
        // Every guide obstacle is spawned at once, one per frame, without the MAX_OBSTACLE limit.
        for (int i = 0; i < m_LevelData.Obstacle.Length; i++) {
            var ob = WJUtils.InstantiatePrefab("Obstacle/Circle");
            ob.transform.position = CreatObstaclePosition;
            // Each obstacle faces back toward the player.
            ob.transform.forward = -m_RootPlayer.forward;
            m_CreatObstacleNum++;
            yield return new WaitForEndOfFrame();
        }

        // In non-Endless modes, the completion marker sits half a gap past the last guide
        // obstacle.
        if (GameData.GameType != GameData.GameModeType.Endless) {

            m_CompleteObject = WJUtils.InstantiatePrefab("Obstacle/LevelComplete");
            m_CompleteObject.transform.position = CreatObstaclePosition + (m_RootPlayer.forward * ObstacleDistance * 0.5f);
            m_CompleteObject.transform.forward = -m_RootPlayer.forward;
        }

        //游戏暂停，UI介绍
        var stopTime = (ObstacleDistance / PlayerSpeed) * 0.5f;
        // stopTime is half the time to travel one gap. Example: gap 5 at speed 10 gives 0.25 s.
        // The guide opens at that point.
        yield return new WaitForSeconds(stopTime);
        UIManager.Instance.OpenWindow<UIGameGuide>(EUIName.GameGuide, win => win.Open(0));
        // Time.timeScale 0 pauses scaled play. WaitUntil still polls every frame and moves on once
        // another component restores the time scale.
        Time.timeScale = 0;
        yield return new WaitUntil(() => Time.timeScale != 0);
        // Two stopTimes equal one full gap between guide pauses.
        yield return new WaitForSeconds(stopTime * 2);
        UIManager.Instance.OpenWindow<UIGameGuide>(EUIName.GameGuide, win => win.Open(1));
        Time.timeScale = 0;
        yield return new WaitUntil(() => Time.timeScale != 0);
        yield return new WaitForSeconds(stopTime * 2);
        UIManager.Instance.OpenWindow<UIGameGuide>(EUIName.GameGuide, win => win.Open(2));
        Time.timeScale = 0;
        m_bCurLevelNoDead = false;

        //后续自动生成
        if (GameData.GameType == GameData.GameModeType.Endless) {
            // Only Endless carries on into regular spawning after the guide. Here the spawner
            // starts from the guide's counter.
            Co_CreatObstacle = StartCoroutine(CreatObstacle(ObstacleDistance));
        }
    }
    /// <summary>
    /// 创建玩家小球
    /// </summary>
    private IEnumerator CreatPlayer() {
        // Creation waits for a listed obstacle so the camera and spawn points have a reference.
        yield return new WaitUntil(() => List_CurrentObstacle.Count > 0);
        if (m_Player == null) {
            var obj = WJUtils.InstantiatePrefab("Player/Player");
            // The ball sits 0.55 below the rotation pivot, the same vertical offset
            // ShowCircleAnime gives the display ball.
            obj.transform.SetPositionAndRotation(m_RotatePoint.position - Vector3.up * 0.55f, m_RotatePoint.rotation);
            m_Player = obj.GetComponent<PlayerBall>();
        } else {
            //继续游戏
            m_Player.SetColor();
        }
    }
    /// <summary>
    /// 创建障碍物
    /// </summary>
    /// <param name="preDistanceAdd">生成障碍物的额外距离</param>
    private IEnumerator CreatObstacle(float preDistanceAdd = 0f) {
        // One WaitForEndOfFrame instance is reused for every yield.
        var waitFrame = new WaitForEndOfFrame();
        //自动生成障碍物
        if (GameData.GameType == GameData.GameModeType.Endless) {
            // The Endless loop never exits by itself. Reaching the level length resets the counter
            // and calls ChangeLevel, which loads the next row. Only StopCoroutine or
            // StopAllCoroutines ends it.
            for (;;) {
                if (m_CreatObstacleNum >= LEVEL_OBSTACLE_NUM) {
                    m_CreatObstacleNum = 0;//重置为0
                    ChangeLevel();
                }

                if (List_CurrentObstacle.Count < MAX_OBSTACLE) {
                    var ob = WJUtils.InstantiatePrefab("Obstacle/Circle");
                    // preDistanceAdd widens only the first gap and is then zeroed.
                    ob.transform.position = CreatObstaclePosition + m_RootPlayer.forward * preDistanceAdd;
                    preDistanceAdd = 0f;
                    yield return waitFrame;
                    // The counter increments one frame after instantiation, so GetLevelMissionData
                    // still sees the index of the obstacle being created.
                    m_CreatObstacleNum++;
                }
                yield return waitFrame;
            }
        }

        // Outside Endless, spawning stops at the level length, then the completion marker is
        // placed half a gap past the last position.
        while (m_CreatObstacleNum < LEVEL_OBSTACLE_NUM) {
            //小于4生成障碍物
            if (List_CurrentObstacle.Count < MAX_OBSTACLE) {
                var ob = WJUtils.InstantiatePrefab("Obstacle/Circle");
                ob.transform.position = CreatObstaclePosition + m_RootPlayer.forward * preDistanceAdd;
                preDistanceAdd = 0f;
                yield return waitFrame;
                m_CreatObstacleNum++;
            }
            yield return waitFrame;
        }

        m_CompleteObject = WJUtils.InstantiatePrefab("Obstacle/LevelComplete");
        m_CompleteObject.transform.position = CreatObstaclePosition + (m_RootPlayer.forward * ObstacleDistance * 0.5f);
        m_CompleteObject.transform.forward = -m_RootPlayer.forward;
    }
    /// <summary>
    /// 生成Helix障碍物
    /// </summary>
    private IEnumerator PerfectTime() {
        // The spawner is stopped so it cannot place obstacles while the helix is set up.
        if (Co_CreatObstacle != null) {
            StopCoroutine(Co_CreatObstacle);
        }
        // Obstacles still alive are removed from the created count so they will be spawned again
        // after the helix. Example: 12 created with 3 alive leaves 9.
        m_CreatObstacleNum -= List_CurrentObstacle.Count;
        //预生成的部分障碍物属于下一关卡，需要让关卡回档
        if (GameData.GameType == GameData.GameModeType.Endless && m_CreatObstacleNum < 0) {
            SetLevelData(GameData.GetLevelCurrent() - 1);
            m_CreatObstacleNum += m_LevelData.Obstacle.Length;
        }
        ClearObstacle();

        if (m_CompleteObject != null) {
            Destroy(m_CompleteObject);
        }

        var helix = WJUtils.InstantiatePrefab("Obstacle/Helix").GetComponent<ObstacleHelix>();
        // With the list cleared, the spawn point is measured from the player. The helix is pushed
        // a further full depth (twice its z extent) ahead.
        helix.transform.position = CreatObstaclePosition + m_RootPlayer.forward * helix.m_Bounds.extents.z * 2f;
        helix.transform.forward = -m_RootPlayer.forward;

        // After one frame, regular spawning resumes with a half-gap offset.
        yield return new WaitForEndOfFrame();
        //生成后续障碍物
        Co_CreatObstacle = StartCoroutine(CreatObstacle(ObstacleDistance*0.5f));
    }
    /// <summary>
    /// 设置飞线颜色类型
    /// </summary>
    /// <param name="fast">加速？</param>
    public void SetSpeedParticleType(bool fast) {
        m_SpeedParticle.SetType(fast);
    }
    /// <summary>
    /// 获取当前玩家颜色
    /// </summary>
    /// <returns></returns>
    public ObstacleConfig.ColorType GetPlayerColor() {
        // Returns None before the player exists or after GameOver destroyed it.
        if (m_Player == null) {
            return ObstacleConfig.ColorType.None;
        }
        return m_Player.m_ColorType;
    }
    /// <summary>
    /// 延时播放移动音效
    /// </summary>
    private IEnumerator _WaitPlayMoveAudio(float time) {
        // The flag limits the move sound to once per given interval.
        m_bMoveAudioPlay = true;
        yield return new WaitForSeconds(time);
        m_bMoveAudioPlay = false;
    }
    #endregion

    #region GameEvent
    /// <summary>拖动游戏区域事件</summary>
    private void OnDragEvent(PointerEventData eventData) {
        // IsPress is set even when the drag is ignored.
        IsPress = true;
        if (m_Player == null || m_Player.IsInPerfect || m_bChangeLevel) {
            return;
        }

        //计算旋转角度
        float dragAngle = Vector2.Dot(Vector2.right, eventData.delta);
        //Time.deltaTime 会有波动，算玩家速度为准
        float rotateAnger = Mathf.Clamp(Time.deltaTime * (m_bIsIPad ? RotateSpeed_OnIpad : RotateSpeed) * dragAngle, -RaoteSpeedMax, RaoteSpeedMax);

        // Rotation is the horizontal drag pixels times deltaTime times speed, clamped to
        // ±RaoteSpeedMax, and this ratio maps it to -1..1. Example: 0.016 × 20 × 30 px gives 9.6
        // degrees, a ratio of 0.192.
        float rotateAngerMax = rotateAnger / RaoteSpeedMax;
        m_Player.Move(m_RotatePoint, rotateAnger, rotateAngerMax);

        //播放移动音效
        if (Math.Abs(rotateAnger) > 15f && !m_bMoveAudioPlay) {
            // The sound needs more than 15 degrees of rotation and no cooldown. Volume is
            // Lerp(0.3, 1, |r-5|/125); at r=50 that gives 0.3 + 0.7 × 0.36 = 0.552.
            var audioOneShot = Resources.Load<AudioClip>("Audio/move");
            StartCoroutine(_WaitPlayMoveAudio(0.5f));

            m_AudioBG.PlayOneShot(audioOneShot, Mathf.Lerp(0.3f, 1f, Math.Abs(rotateAnger - 5f) / (125f)));
        }
    }
    /// <summary>
    /// 按住游戏区域事件
    /// </summary>
    private void OnPointerDownEvent(PointerEventData eventData) {
        IsPress = true;
        // OnPointDownEvent fires on every press, whatever the game state.
        OnPointDownEvent?.Invoke();
    }
    /// <summary>
    /// 按住游戏区域抬手事件
    /// </summary>
    /// <param name="eventData"></param>
    private void OnPointertUpEvent(PointerEventData eventData) {
        IsPress = false;
    }
    /// <summary>
    /// 增加分数
    /// </summary>
    /// <param name="combo">额外分数值</param>
    /// <param name="perfectScore">perfect额外分数值</param>
    public void AddScore(int combo = 0, int perfectScore = 0) {
        // Combo bonus is capped at 10 per obstacle.
        if (combo > 10) {
            combo = 10;
        }

        // A positive perfectScore adds only that amount and does not count as an obstacle clear.
        if (perfectScore > 0) {
            //销毁螺旋障碍物
            GameScore += perfectScore;
        } else {
            ObstacleClearCount++;

            // Beyond the table, each obstacle is worth the stored level number. Example: level 35
            // with combo 3 adds 38.
            if (GameData.GetLevelCurrent() > MAX_LEVEL_NUM) {
                GameScore += GameData.GetLevelCurrent() + combo;        //数据库配置
            } else {
                GameScore += m_LevelData.ScorePer + combo;          //数据库配置
            }
        }

        OnScoreUpdate?.Invoke(GameScore);
    }
    /// <summary>
    /// 重置分数
    /// </summary>
    public void ResetScore() {
        GameScore = 0;
        OnScoreUpdate?.Invoke(0);
    }
    /// <summary>
    /// 增加功率
    /// </summary>
    /// <param name="power"></param>
    public void AddPower(int power = 1) {
        // PerfectCount rises even when the meter is already full.
        PerfectCount++;
        if (GamePower >= MAX_POWER) {
            return;
        }

        GamePower += power;
        	
        // PerfectTime starts once, on the call that first reaches the maximum. An increment of 2
        // from 4 can leave GamePower at 6.
        if (GamePower >= MAX_POWER) { //生成Helix障碍物
            StartCoroutine(PerfectTime());
        }

        // The early return above skips this event.
        OnPowerUpdate?.Invoke(GamePower);
    }
    /// <summary>
    /// 重置功率
    /// </summary>
    public void ResetPower() {
        GamePower = 0;
        OnPowerUpdate?.Invoke(0);
    }
    /// <summary>
    /// 游戏结束
    /// </summary>
    /// <param name="overConfirm">直接结束, 不显示继续界面</param>
    public void GameOver(bool overConfirm) {
        // The check reads as (!m_bPassLevel && passed < 2) || guide level. A fresh game that dies
        // before passing two obstacles, or any guide death, ends without offering a continue.
        if (!m_bPassLevel && m_PassObstacleNum < 2 || m_LevelData.key == "0") {
            overConfirm = true;
        }

        GameData.SetScoreContinue(GameScore);
        GameData.SetLevelTimeContinue(Time.realtimeSinceStartup - LevelUseTime);

        m_bCurLevelNoDead = false;
        // ContinueTimes resets only on a fresh RestartGame, so each game allows at most one
        // continue.
        if (ContinueTimes > 0 || overConfirm) {
            ClearObstacle();
            // The ball is destroyed, so the next RestartGame creates a new one.
            Destroy(m_Player.gameObject);

            IsGameOver = true;
            // StopAllCoroutines ends the spawner and other routines first. StopBackgroundAudio
            // runs afterwards so its fade survives.
            StopAllCoroutines();
            IsRefeshBest = GameData.SetScoreBest(GameScore);
            OnGameOver?.Invoke();
            StopBackgroundAudio();

            UIManager.Instance.OpenWindow<UIGameOver>(EUIName.GameOver);

            //数据记录
            MTHelper.Track("levelEnd", GameData.GetLevelCurrent(), GameScore, 1, DeadObstacleID, CurrentPercent);
            MTHelper.Track("gameEnd", GameData.GetScoreBest(),GameData.GetScoreContinue(),GameData.GetLevelTimeContinue(),GameScore, Time.realtimeSinceStartup - LevelUseTime, DeadObstacleID, CurrentPercent,GameData.GetLevelCurrent());
        } else {
            // On the continue path, the obstacles stay and only the ball is hidden.
            m_Player.gameObject.SetActive(false);
            UIManager.Instance.OpenWindow<UIGameContinue>(EUIName.GameContinue);

            // Notification registration happens once per install, through a PlayerPrefs flag, and
            // never on the guide level.
            if(m_LevelData.key!="0"&&PlayerPrefs.GetInt("hasRegisterNotification", 0) == 0) {
                PlayerPrefs.SetInt("hasRegisterNotification", 1);
                WJUtils.RegisterNotification();
            }
        }
        // Every death counts, which lowers PlayerSpeed for the rest of this level.
        m_LevelDeadCount++;
        //记录数据
        GameData.SetPerfectNum(PerfectCount);
        GameData.SetObstacleClear(ObstacleClearCount);
        PerfectCount = 0;
        ObstacleClearCount = 0;
    }
    /// <summary>
    /// 关卡继续
    /// </summary>
    public void ContinueGame() {
        // _Continue closes the continue window, recolors the ball and revives it after the
        // particle plays.
        ContinueTimes++;
        //继续游戏加载
        StartCoroutine(_Continue());
    }
    private IEnumerator _Continue() {
        UIManager.Instance.GetOpenWindow<UIGameContinue>(EUIName.GameContinue).Close();
        m_Player.SetColor();

        RebirthParticle p = WJUtils.InstantiatePrefab("Particles/Reborn_gather").GetComponent<RebirthParticle>();
        p.transform.position = m_Player.transform.position;
        p.SetColor(m_ObstacleConfig.GetColor(m_Player.m_ColorType));
        // Rebirth waits 0.6 s of scaled time while the rebirth particle plays.
        yield return new WaitForSeconds(0.6f);

        m_Player.Rebirth();
    }
    /// <summary>
    /// 玩家通过障碍物
    /// </summary>
    public void AddPassObstacle() {
        m_PassObstacleNum++;
        // Endless sends no percent, since its level count loops.
        if (GameData.GameType != GameData.GameModeType.Endless) {
            OnLevelPercentUpdate?.Invoke((m_PassObstacleNum * 1f) / LEVEL_OBSTACLE_NUM);
        }
    }
    /// <summary>
    /// 控制展示球动画
    /// </summary>
    /// <param name="show"></param>
    public void ShowCircleAnime(bool show) {
        m_RootShow.gameObject.SetActive(show);
        var currentskin = GameData.GetSkin();
        // The display ball is rebuilt only when the skin changes, using its object name as the
        // cache key.
        if (m_ShowBall == null || m_ShowBall.name != currentskin) {
            if (m_ShowBall != null) {
                Destroy(m_ShowBall);
            }
            m_ShowBall = WJUtils.InstantiatePrefab("Skin/" + GameData.GetSkin(), m_RootShow.gameObject);
            m_ShowBall.name = currentskin;
            m_ShowBall.transform.localPosition = new Vector3(0f, -0.55f, -2f);
            // A random color is picked across the enum values from Blue to Yellow inclusive.
            var color = ObstacleConfig.Instance.GetColor((ObstacleConfig.ColorType)UnityEngine.Random.Range((int)ObstacleConfig.ColorType.Blue, (int)ObstacleConfig.ColorType.Yellow + 1));
            var mr = m_ShowBall.GetComponentInChildren<MeshRenderer>();
            // sharedMaterials edits the material assets themselves, so every renderer using them
            // changes too. Materials named Black are left alone.
            foreach (var material in mr.sharedMaterials) {
                if (material.name != "Black") {
                    material.SetColor("_Color", color);
                }
            }
        }
    }
    #endregion

    #region 音效
    /// <summary>
    /// 播放背景音效(改变背景音乐)
    /// </summary>
    /// <param name="name"></param>
    public void PlayBackgroundAudio(string name, bool reset = false) {
        // A running fade is cancelled and full volume restored before anything plays.
        if (Co_AudioBGStop != null) {
            StopCoroutine(Co_AudioBGStop);
        }
        m_AudioBG.volume = 1f;
        // The same clip keeps playing untouched unless reset asks for a restart from the
        // beginning.
        if (m_AudioBG.clip != null && m_AudioBG.clip.name == name) {
            //当前播放是目标音效且非游戏开始时，直接播放末尾播幅，接近循环播幅衔接
            if (reset) {
                m_AudioBG.Play();
            }
            return;
        }
        m_AudioBG.clip = Resources.Load<AudioClip>("Audio/" + name);
        m_AudioBG.Play();
    }
    /// <summary>
    /// 渐缩停止背景音效
    /// </summary>
    public void StopBackgroundAudio() {
        // The coroutine is stored so PlayBackgroundAudio can cancel the fade.
        Co_AudioBGStop = StartCoroutine(_AudioBGLerpStop());
    }
    private IEnumerator _AudioBGLerpStop() {
        float time = 3f;
        yield return new WaitWhile(() => {
            // Volume falls linearly from 1 to 0 over 3 seconds of scaled time. The predicate runs
            // once per frame, so the fade stalls while Time.timeScale is 0.
            m_AudioBG.volume = time / 3f;
            time -= Time.deltaTime;
            return time > 0f;
        });
        m_AudioBG.Stop();
    }
    /// <summary>
    /// 设备震动
    /// </summary>
    public void DeviceVibrate(float time = 0f) {
        // With a positive duration, Handheld.Vibrate is called every frame until that time has
        // passed.
        if (time > 0f) {
            StartCoroutine(_DeviceVibrate(time));
        } else {
            Handheld.Vibrate();
        }
    }
    private IEnumerator _DeviceVibrate(float time) {
        yield return new WaitWhile(() => {
            Handheld.Vibrate();
            time -= Time.deltaTime;
            return time > 0f;
        });
    }
    #endregion

    public void SetDeadObstacleID(string key) {
        // The stored ID is reported in GameOver tracking.
        DeadObstacleID = key;
    }

    [ContextMenu("Clear PlayerPrefs")]
    void ClearPlayerPrefs() {
        // This editor context-menu entry deletes every PlayerPrefs key, including saved progress
        // and the notification flag.
        PlayerPrefs.DeleteAll();
    }

    //strcut
    public struct LevelData {
        /// <summary>
        ///  mapKey序列
        /// </summary>
        public string key;
        /// <summary>
        ///  普通关卡，每个障碍1分，用于计算分数
        /// </summary>
        public int ScorePer;
        /// <summary>
        ///  玩家速度
        /// </summary>
        public float BallSpeed;
        /// <summary>
        ///  玩家旋转角
        /// </summary>
        public float RotateSpeed;
        /// <summary>
        ///  障碍物生成的怪物等级序列
        /// </summary>
        public string[] Obstacle;
    }
}
