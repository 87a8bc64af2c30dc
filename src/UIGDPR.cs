/*
 * Runs a multi-page consent dialog for analytics and advertising, and freezes gameplay time while
 * it is open if the gameplay window is showing. Open loads the stored consent flags into working
 * fields and hides the banners. Page buttons move between pages. The toggles on page 2 edit the
 * working fields. Close writes the fields back to GameData, sends consent tracking events,
 * restores the banners and time scale, and then invokes the caller's callback.
 */
using System;
using MTUnityUtils;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIGDPR : MonoBehaviour
{
    public GameObject Background;

    public GameObject[] Root_Page;

    public GameObject[] Btn_Switch_Analytics;
    public GameObject[] Btn_Switch_Ads;

    public Toggle Toggle_Analytics;
    public Toggle Toggle_Ads;

    /// <summary>
    /// Page passed to Open; ShowPage shows it first.
    /// </summary>
    int m_StartPage;
    Action OnCloseEvent;

    /// <summary>
    /// Working copies of the consent choices; GameData is only updated in Close.
    /// </summary>
    bool _bAllowAnalytics;
    bool _bAllowAds;

    public void Open(int page, Action onClose)
    {
        var gamePlay = UIManager.Instance.GetOpenWindow<UIGamePlay>(EUIName.GamePlay);
        if (gamePlay != null)
        {
            Time.timeScale = 0;
        }

        m_StartPage = page;
        OnCloseEvent = onClose;

        _bAllowAnalytics = GameData.GetGDPR_Analytics();
        _bAllowAds = GameData.GetGDPR_ADS();

        if (GameSceneManager.Instance != null)
        {
            GameSceneManager.Instance.HideBanner();
        }

        if (SkinSceneManager.Instance != null)
        {
            SkinSceneManager.Instance.HideBanner();
        }

        Background.SetActive(true);

        ShowPage(m_StartPage);
    }

    /// <summary>
    /// The tracked code is ads*2 + analytics. For example, ads off and analytics on gives 1.
    /// </summary>
    void TrackGDPR()
    {
        if (!_bAllowAds && !_bAllowAnalytics)
        {
            MTHelper.Track("gdpr", 0);
            MTHelper.TrackAppsflyerAndFacebook("GDPR Not Accept ");
        }
        else if (!_bAllowAds && _bAllowAnalytics)
        {
            MTHelper.Track("gdpr", 1);
            MTHelper.TrackAppsflyerAndFacebook("GDPR Accept Analytics");
        }
        else if (_bAllowAds && !_bAllowAnalytics)
        {
            MTHelper.Track("gdpr", 2);
            MTHelper.TrackAppsflyerAndFacebook("GDPR Accept Advertising");
        }
        else if (_bAllowAds && _bAllowAnalytics)
        {
            MTHelper.Track("gdpr", 3);
            MTHelper.TrackAppsflyerAndFacebook("GDPR Accept ALL");
        }
    }

    void Close()
    {
        // Reads the stored analytics flag before SetGDPR_Analytics overwrites it. Events are sent
        // if consent was already on, or if this dialog newly turns it on.
        if (GameData.GetGDPR_Analytics())
        {
            TrackGDPR();
        }

        GameData.SetGDPR_ADS(_bAllowAds);
        
        if (!GameData.GetGDPR_Analytics() && _bAllowAnalytics)
        {
            TrackGDPR();
        }
        GameData.SetGDPR_Analytics(_bAllowAnalytics);

        GameData.InitGDPRState();
        
        if (GameSceneManager.Instance != null)
        {
            GameSceneManager.Instance.ShowBanner();
        }

        if (SkinSceneManager.Instance != null)
        {
            SkinSceneManager.Instance.ShowBanner();
        }

        // Destroy takes effect at the end of the frame, so the callback and the time-scale check
        // below still run.
        Destroy(gameObject);

        if (OnCloseEvent != null)
        {
            OnCloseEvent();
        }

        var gamePlay = UIManager.Instance.GetOpenWindow<UIGamePlay>(EUIName.GamePlay);
        // Time is not resumed while the guide window is open, because that window manages the time
        // scale itself.
        if (gamePlay != null && UIManager.Instance.GetOpenWindow<UIGameGuide>(EUIName.GameGuide) == null)
        {
            Time.timeScale = 1;
        }
    }

    void ShowPage(int index)
    {
        for (int i = 0; i < Root_Page.Length; i++)
        {
            // Only the page at the given index stays active; an index out of range hides every
            // page.
            Root_Page[i].SetActive(i == index);
        }

        if (index == 2)
        {
            Toggle_Analytics.isOn = _bAllowAnalytics;
            Toggle_Ads.isOn = _bAllowAds;

            // These are called directly so the switch visuals and fields match the toggles even if
            // setting isOn raised no change event.
            OnToggle_Analytics(Toggle_Analytics.isOn);
            OnToggle_Ads(Toggle_Ads.isOn);
        }
    }

    public void ButtonEvent_Accept(int page)
    {
        switch (page)
        {
            case 0:
                Close();
                break;
            case 1:
                Close();
                break;
            case 2:
                // Accepting on page 2 closes only when both consents are on. Otherwise page 3 is
                // shown, and its Accept returns to page 2.
                if (Toggle_Analytics.isOn && Toggle_Ads.isOn)
                {
                    Close();
                }
                else
                {
                    ShowPage(3);
                }
                break;
            case 3:
                ShowPage(2);
                break;
            default:
                break;
        }
    }

    public void ButtonEvent_Next(int page)
    {
        switch (page)
        {
            case 0:
                ShowPage(1);
                break;
            case 1:
                ShowPage(2);
                break;
            case 2:
                ShowPage(1);
                break;
            case 3:
                // Next on page 3 closes with whatever partial consent is currently set.
                Close();
                break;
            default:
                break;
        }
    }

    public void OnToggle_Analytics(bool on)
    {
        // Each switch array needs at least two entries: index 0 is shown when off, index 1 when
        // on.
        Btn_Switch_Analytics[0].SetActive(!on);
        Btn_Switch_Analytics[1].SetActive(on);

        _bAllowAnalytics = on;
    }
    
    public void OnToggle_Ads(bool on)
    {
        Btn_Switch_Ads[0].SetActive(!on);
        Btn_Switch_Ads[1].SetActive(on);

        _bAllowAds = on;
    }

    public void ButtonEvent_URL(Text text)
    {
        Application.OpenURL(text.text);
    }

    private void OnApplicationFocus(bool focus)
    {
        if (!focus)
        {
            MTHelper.Track("gdpr", 4);
            MTHelper.TrackAppsflyerAndFacebook("GDPR Close Game");
        }
    }
}
