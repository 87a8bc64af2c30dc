/*
 * Opens UI windows by name: each EUIName value gives a "UI/" prefab, built under this object and
 * kept in m_OpenWindows until closed. Other classes reach it through the static Instance set in
 * Awake.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public enum EUIName
{
    GamePlay,
    MainMenu,
    GameOver,
    GameContinue,
    GameGuide,
    GDPR,
    GDPRTips,
    SkinUnlock,
    MessageBox,
}

public class UIManager : MonoBehaviour
{
    public static UIManager Instance;

    public UGUIEvent m_TouchPlayEvent;
    public Button Btn_GDPRWarning;

    private Dictionary<EUIName, GameObject> m_OpenWindows = new Dictionary<EUIName, GameObject>();

    void Awake()
    {
        Instance = this;
    }

    public T OpenWindow<T>(EUIName name, Action<T> onOpen = null) where T : Component
    {
        GameObject go;
        // Here go == null uses Unity's check for destroyed objects, so a window that destroyed
        // itself (UIMessageBox.Close, UIMainMenu.Close) is built again. EUIName.GamePlay loads
        // "UI/GamePlay".
        if (!m_OpenWindows.TryGetValue(name, out go) || go == null)
        {
            go = WJUtils.InstantiatePrefab("UI/" + name, gameObject);
            m_OpenWindows[name] = go;
        }

        T win = go.GetComponent<T>();
        // onOpen runs on every call, even for a window that is already open. When the prefab has
        // no T, onOpen is skipped and null is returned, but the object stays registered.
        if (win != null && onOpen != null)
        {
            onOpen(win);
        }
        return win;
    }

    public T GetOpenWindow<T>(EUIName name) where T : Component
    {
        GameObject go;
        if (m_OpenWindows.TryGetValue(name, out go) && go != null)
        {
            return go.GetComponent<T>();
        }
        return null;
    }

    public void CloseWindow<T>(EUIName name) where T : Component
    {
        GameObject go;
        if (m_OpenWindows.TryGetValue(name, out go))
        {
            if (go != null)
            {
                Destroy(go);
            }
            m_OpenWindows.Remove(name);
        }
    }

    public void CloseAllWindow()
    {
        foreach (var item in m_OpenWindows)
        {
            if (item.Value != null)
            {
                Destroy(item.Value);
            }
        }
        // The dictionary is cleared after the loop because removing entries while enumerating a
        // Dictionary throws.
        m_OpenWindows.Clear();
    }

    public void OpenGDPRWin(int page, Action onClose = null)
    {
        OpenWindow<UIGDPR>(EUIName.GDPR, win => win.Open(page, onClose));
    }

    public void CheckShowGDPRWarning()
    {
        Btn_GDPRWarning.gameObject.SetActive(GameData.GetGDPR_EUUser());
    }

    public void ButtonEvent_GDPRWarning()
    {
        OpenGDPRWin(2);
    }
}
