/*
 * Shows the game-over screen with the score, best score, level and percent progress, and may show
 * an interstitial ad. While the game is over, a press in the play area restarts the game and opens
 * the gameplay window. Buttons lead home, to rating, sharing and the skin scene, and a newly
 * unlocked skin opens its own window on top.
 */
using System.IO;
using DG.Tweening;
using MTUnityUtils;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.SocialPlatforms.Impl;

public class UIGameOver : MonoBehaviour
{
    public GameObject SkinMark;

    public Text Text_ScoreNow;
    public Text Text_ScoreBest;
    public Text Text_LevelNow;
    public Text Text_LevelNext;
    public Text Text_LevelPercent;
    public Slider m_Slider;

    void Start()
    {
        // The rate flag skips the ad only once, because it is cleared when consumed.
        if (GameData.GetRateNoAds())
        {
            GameData.SetRateNoAds(false);
        }
        else
        {
            AdsManager.ShowInserAds();
        }

        UIManager.Instance.m_TouchPlayEvent.onPointerDown += OnPointerDownEvent;

        Text_ScoreNow.text = GameSceneManager.Instance.GameScore.ToString();

        // The best-score text uses a different template when this run set a new best.
        if (GameSceneManager.Instance.IsRefeshBest)
        {
            Text_ScoreBest.text = string.Format(StringsTemplate.Tem("@1026").text, GameData.GetScoreBest());
        }
        else
        {
            Text_ScoreBest.text = string.Format(StringsTemplate.Tem("@1011").text, GameData.GetScoreBest());
        }

        // The percent is truncated. For example, 0.456 shows as 45%.
        Text_LevelPercent.text = (int)(GameSceneManager.Instance.CurrentPercent * 100) + "%";
        Text_LevelNow.text = GameData.GetLevelCurrent().ToString();
        Text_LevelNext.text = (GameData.GetLevelCurrent() + 1).ToString();

        m_Slider.value = GameSceneManager.Instance.CurrentPercent;

        if (GameData.GameType == GameData.GameModeType.Endless)
        {
            m_Slider.gameObject.SetActive(false);
        }
        else
        {
            m_Slider.gameObject.SetActive(true);
        }

        // Any skin unlocked during this run opens its unlock window over this screen.
        SkinConfigTemplate skin = SkinSceneManager.CheckNewSkinUnlock();
        if (skin != null)
        {
            UIManager.Instance.OpenWindow<UISkinUnlock>(EUIName.SkinUnlock, (win) =>
            {
                win.Open(skin);
            });
        }

        SkinMark.SetActive(GameData.GetNewSkinHint());
    }

    public void Close()
    {
        Destroy(gameObject);
    }

    private void OnDestroy()
    {
        UIManager.Instance.m_TouchPlayEvent.onPointerDown -= OnPointerDownEvent;
    }

    void OnPointerDownEvent(PointerEventData eventData)
    {
        // Presses before the game is marked over are ignored.
        if (GameSceneManager.Instance != null && GameSceneManager.Instance.IsGameOver)
        {
            GameSceneManager.Instance.RestartGame(false);
            UIManager.Instance.OpenWindow<UIGamePlay>(EUIName.GamePlay);
            Close();
        }
    }

    public void ButtonEvent_Home()
    {
        Common.PlaySoundEffect("Common:close");
        Close();
        // Opens the window named MainMenu, requested with the UIGamePlay type.
        UIManager.Instance.OpenWindow<UIGamePlay>(EUIName.MainMenu);

        GameSceneManager.Instance.ShowCircleAnime(true);
    }

    public void ButtonEvent_Rate()
    {
        Common.PlaySoundEffect("Common:button");
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.lanvirex.colortube");
    }

    public void ButtonEvent_Share()
    {
        Common.PlaySoundEffect("Common:button");

        // The icon is written to persistent storage once and reused on later shares.
        string AndroidShareIconPath = Application.persistentDataPath + "/_ShareIcon.png";
        if (!File.Exists(AndroidShareIconPath))
        {
            Texture2D tex = Resources.Load<Texture2D>("ShareIcon");
            File.WriteAllBytes(AndroidShareIconPath, tex.EncodeToPNG());
            Resources.UnloadAsset(tex);
        }

        NCUtils.ShareMore(Common.GetString("@1005", GameSceneManager.Instance.GameScore), "http://share.example/app", AndroidShareIconPath);
    }

    public void ButtonEvent_Rank()
    {
        Common.PlaySoundEffect("Common:button");
    }

    public void ButtonEvent_Skin()
    {
        Common.PlaySoundEffect("Common:button");
        SceneManager.LoadScene("SkinScene");
    }
}
