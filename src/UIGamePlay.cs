/*
 * Drives the in-game HUD: score, level numbers, level progress, power icons, perfect/miss flashes,
 * the level-complete banner and pause. Start subscribes to GameSceneManager events at once. It
 * subscribes to PlayerBall events only after a ball instance exists. OnDestroy removes these
 * handlers. The game-over event closes the HUD.
 */
using MTUnityUtils;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class UIGamePlay : MonoBehaviour
{
    public Text Text_Score;
    public Text Text_LevelNow;
    public Text Text_LevelNext;
    public Text Text_LevelPassed;

    public Image Im_Perfect;
    public Image Im_LevelMask;
    public Image Im_LevelNext;
    public Image Im_Miss;

    public Image[] Im_Power;

    public Sprite[] Sp_Power;
    public Sprite[] Sp_LevelPoint;

    public Slider Slider_Level;
    public GameObject Go_PauseMask;

    Tweener m_TweenerPower;

    IEnumerator Start()
    {
        // Entering play dismisses the consent notice and hides its warning button; Close asks for
        // the warning check again.
        UIManager.Instance.CloseWindow<UIGDPRTips>(EUIName.GDPRTips);
        UIManager.Instance.Btn_GDPRWarning.gameObject.SetActive(false);

        PowerUpdate(0);
        ScoreUpdate(0);

        Slider_Level.value = 0;

        int nowLevel = GameData.GetLevelCurrent();

        Text_LevelNow.text = nowLevel.ToString();
        Text_LevelNext.text = (nowLevel + 1).ToString();

        if (GameData.GameType == GameData.GameModeType.Endless)
        {
            Slider_Level.gameObject.SetActive(false);
        }
        else
        {
            Slider_Level.gameObject.SetActive(true);
        }

        GameSceneManager.Instance.OnGameOver += GameOver;

        GameSceneManager.Instance.OnPowerUpdate += PowerUpdate;
        GameSceneManager.Instance.OnScoreUpdate += ScoreUpdate;
        GameSceneManager.Instance.OnLevelPercentUpdate += PercentUpdate;
        GameSceneManager.Instance.OnLevelUpdate += LevelUpdate;

        GameSceneManager.Instance.OnLevelComplete += LevelComplete;

        // The coroutine waits frames until the ball exists, because its events can only be
        // subscribed after that.
        yield return new WaitWhile(() => { return PlayerBall.Instance == null; });

        PlayerBall.Instance.OnEnterPerfect += EnterPerfect;
        PlayerBall.Instance.OnMissObstacle += MissObstacle;

        for (int i = 0; i < Im_Power.Length; i++)
        {
            Im_Power[i].sprite = Sp_Power[0];
            Im_Power[i].enabled = false;
        }
    }

    public void Close()
    {
        Destroy(gameObject);
        UIManager.Instance.CheckShowGDPRWarning();
    }

    private void OnDestroy()
    {
        GameSceneManager.Instance.OnGameOver -= GameOver;

        GameSceneManager.Instance.OnPowerUpdate -= PowerUpdate;
        GameSceneManager.Instance.OnScoreUpdate -= ScoreUpdate;
        GameSceneManager.Instance.OnLevelPercentUpdate -= PercentUpdate;
        GameSceneManager.Instance.OnLevelUpdate -= LevelUpdate;
        GameSceneManager.Instance.OnLevelComplete -= LevelComplete;

        // Removing ball handlers that were never added is harmless, so the null check is all that
        // is needed.
        if (PlayerBall.Instance != null)
        {
            PlayerBall.Instance.OnEnterPerfect -= EnterPerfect;
            PlayerBall.Instance.OnMissObstacle -= MissObstacle;
        }
    }

    void PowerUpdate(int power)
    {
        for (int i = 0; i < Im_Power.Length; i++)
        {
            Im_Power[i].sprite = Sp_Power[0];
            // The first `power` icons are shown with the normal sprite. For example, power 2
            // enables icons 0 and 1.
            Im_Power[i].enabled = i < power;
        }

        // At maximum power, all icons switch to the second sprite and a tip sound plays.
        if (power >= GameSceneManager.MAX_POWER)
        {
            for (int i = 0; i < Im_Power.Length; i++)
            {
                Im_Power[i].sprite = Sp_Power[1];
            }

            Common.PlaySoundEffect("Common:tip");
        }

        if (power > 0)
        {
            // Kills earlier flash tweens targeted at the image so repeated updates restart the
            // flash. The flash fades in over 0.2 s, holds, and starts fading out at 0.7 s.
            DOTween.Kill(Im_Perfect);

            Color color = Im_Perfect.color;
            color.a = 1;
            DOTween.To(() => Im_Perfect.color, x => Im_Perfect.color = x, color, 0.2f).SetAutoKill(true).SetTarget(Im_Perfect);
            color.a = 0;
            DOTween.To(() => Im_Perfect.color, x => Im_Perfect.color = x, color, 0.2f).SetDelay(0.7f).SetAutoKill(true).SetTarget(Im_Perfect);
        }
    }

    void PercentUpdate(float p)
    {
        Slider_Level.value = p;
        // The next-level marker switches sprite once progress reaches 0.97.
        Im_LevelNext.sprite = Sp_LevelPoint[p >= 0.97f ? 1 : 0];
    }

    void ScoreUpdate(int score)
    {
        Text_Score.text = score.ToString();
    }

    void LevelUpdate(int level)
    {
        Text_LevelNow.text = level.ToString();
        Text_LevelNext.text = (level + 1).ToString();

        Slider_Level.value = 0;
    }

    void LevelComplete()
    {
        StartCoroutine(_LevelComplete());
    }

    IEnumerator _LevelComplete()
    {
        int level = GameData.GetLevelCurrent();

        // Level 0 uses a template with no number argument.
        if (level == 0)
        {
            Text_LevelPassed.text = string.Format(StringsTemplate.Tem("@1021").text);
        }
        else
        {
            Text_LevelPassed.text = string.Format(StringsTemplate.Tem("@1006").text, level);
        }

        float value = 0;

        // Over one second, the banner slides down from 100 units above its origin while the banner
        // and mask fade to alpha 0.7. For example, at value 0.5 the offset is 50 and the alpha
        // 0.35.
        DOTween.To(() => value, x => value = x, 1, 1).SetEase(Ease.Linear).SetAutoKill(true).OnUpdate(() =>
        {
            Text_LevelPassed.transform.localPosition = Vector3.Lerp(Vector3.zero + Vector3.up * 100, Vector3.zero, value);

            Color color = Text_LevelPassed.color;
            color.a = Mathf.Lerp(0, 0.7f, value);
            Text_LevelPassed.color = color;

            color = Im_LevelMask.color;
            color.a = Mathf.Lerp(0, 0.7f, value);
            Im_LevelMask.color = color;
        });

        // WaitForSeconds uses scaled time. After the wait, both alphas snap back to 0 without a
        // fade.
        yield return new WaitForSeconds(3);

        Color color2 = Text_LevelPassed.color;
        color2.a = 0;
        Text_LevelPassed.color = color2;

        color2 = Im_LevelMask.color;
        color2.a = 0;
        Im_LevelMask.color = color2;
    }

    void EnterPerfect(float time)
    {
        if (m_TweenerPower != null)
        {
            m_TweenerPower.Kill();
        }

        int power = GameSceneManager.MAX_POWER;

        // The power count drains linearly from the maximum to 0 over 2 s, using the second sprite.
        // A new perfect kills the previous drain.
        m_TweenerPower = DOTween.To(() => power, x => power = x, 0, 2).SetEase(Ease.Linear).SetAutoKill(true).OnUpdate(() =>
        {
            for (int i = 0; i < Im_Power.Length; i++)
            {
                Im_Power[i].sprite = Sp_Power[1];
                Im_Power[i].enabled = i < power;
            }
        });
    }

    void MissObstacle()
    {
        DOTween.Kill(Im_Miss);

        Color color = Im_Miss.color;
        color.a = 1;
        DOTween.To(() => Im_Miss.color, x => Im_Miss.color = x, color, 0.2f).SetAutoKill(true).SetTarget(Im_Miss);
        color.a = 0;
        DOTween.To(() => Im_Miss.color, x => Im_Miss.color = x, color, 0.2f).SetDelay(0.7f).SetAutoKill(true).SetTarget(Im_Miss);
    }

    void GameOver()
    {
        Close();
    }

    public void ButtonEvent_Pause()
    {
        PauseGame(true);

        // The next press anywhere resumes play, and ButtonEvent_PauseContinue then unsubscribes
        // itself.
        GameSceneManager.Instance.OnPointDownEvent += ButtonEvent_PauseContinue;
    }

    public void ButtonEvent_PauseContinue()
    {
        PauseGame(false);
        GameSceneManager.Instance.OnPointDownEvent -= ButtonEvent_PauseContinue;
    }

    void PauseGame(bool bPause)
    {
        Go_PauseMask.gameObject.SetActive(bPause);
        // The mask still toggles, but time is left to the guide window while it is open.
        if (UIManager.Instance.GetOpenWindow<UIGameGuide>(EUIName.GameGuide) != null)
        {
            return;
        }
        Time.timeScale = bPause ? 0 : 1;
    }

    void OnApplicationFocus(bool focus)
    {
        if (!focus)
        {
            // A time scale of 0 means play is already paused, or frozen by the guide, so no second
            // pause is started.
            if (Time.timeScale == 0)
            {
                return;
            }

            if (PlayerBall.Instance == null || !PlayerBall.Instance.IsDead)
            {
                ButtonEvent_Pause();
            }
        }
    }
}
