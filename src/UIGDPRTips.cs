/*
 * Shows a notice that slides into view, closes itself after five seconds or when clicked, and
 * slides out before it is destroyed. Clicking it also opens page 2 of the consent window.
 */
using DG.Tweening;
using UnityEngine;

public class UIGDPRTips : MonoBehaviour
{
    public RectTransform Root;

    Tweener m_Tweener;

    float m_CloseTime = 5;

    bool _isClose;

    private void Start()
    {
        UIManager.Instance.Btn_GDPRWarning.gameObject.SetActive(false);
        ShowAnimation(200, 0);
    }

    private void Update()
    {
        m_CloseTime -= Time.deltaTime;
        // Time.deltaTime is scaled, so the countdown stops while the time scale is 0.
        if (m_CloseTime <= 0)
        {
            Close();
        }
    }

    void ShowAnimation(float from, float to)
    {
        if (m_Tweener != null)
        {
            m_Tweener.Kill();
        }

        Vector3 pos = new Vector3(0, from, 0);
        // SetUpdate(true) lets the slide run even when the time scale is 0. The 0.5 s duration
        // matches the delayed Destroy in Close.
        m_Tweener = DOTween.To(() => pos, x => pos = x, new Vector3(0, to, 0), 0.5f).OnUpdate(() =>
        {
            Root.anchoredPosition3D = pos;
        }).SetUpdate(true).SetAutoKill(true);
    }

    public void ButtonEvent_Click()
    {
        Close();

        UIManager.Instance.OpenGDPRWin(2);
    }

    public void Close()
    {
        // Update keeps calling Close once the timer has expired, so this flag makes it run only
        // once.
        if (_isClose)
        {
            return;
        }

        _isClose = true;

        UIManager.Instance.CheckShowGDPRWarning();

        Destroy(gameObject, 0.5f);
        ShowAnimation(0, 200);
    }

    private void OnDestroy()
    {
        // Stops the tween so its OnUpdate no longer writes to Root after destruction.
        if (m_Tweener != null)
        {
            m_Tweener.Kill();
        }
    }
}
