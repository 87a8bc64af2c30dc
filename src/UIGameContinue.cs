/*
 * Shows a five-second countdown ring that offers a rewarded ad. If the timer runs out, or the
 * player chooses restart, every window closes and the game ends. While an ad is showing the
 * countdown pauses; ResetCountDown restarts it.
 */
using MTUnityUtils;
using UnityEngine;
using UnityEngine.UI;

public class UIGameContinue : MonoBehaviour
{
    public Image Im_Circle;

    float _CountDown = 5;
    float _CurrentTime;
    bool _bShowAds;

    void Start()
    {
        MTHelper.TrackADS(1, 1, MTHelper.ADS_FAILED.None);
        _CurrentTime = _CountDown;
    }

    void Update()
    {
        if (_bShowAds)
        {
            return;
        }

        _CurrentTime -= Time.deltaTime;

        // The ring empties linearly. For example, at 2.5 s remaining the fill is 0.5.
        Im_Circle.fillAmount = _CurrentTime / _CountDown;

        if (_CurrentTime <= 0)
        {
            MTHelper.TrackADS(3, 1, MTHelper.ADS_FAILED.None);
            UIManager.Instance.CloseAllWindow();
            GameSceneManager.Instance.GameOver(true);
        }
    }

    public void Close()
    {
        Destroy(gameObject);
    }

    public void ButtonEvent_RewardAds()
    {
        MTHelper.TrackADS(2, 1, MTHelper.ADS_FAILED.None);
        // The countdown stays frozen only if the ad call reports that it showed.
        _bShowAds = AdsManager.ShowRewardAds();
    }

    public void ResetCountDown()
    {
        _CurrentTime = _CountDown;
        _bShowAds = false;
    }

    public void ButtonEvent_Restart()
    {
        MTHelper.TrackADS(4, 1, MTHelper.ADS_FAILED.None);
        UIManager.Instance.CloseAllWindow();
        GameSceneManager.Instance.GameOver(true);
    }
}
