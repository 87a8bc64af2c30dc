/*
 * One-button dialog: Open sets the text, title and callback, and OK destroys the box and then runs
 * the callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIMessageBox : MonoBehaviour
{
    public Text m_Text;
    public Text m_Title;

    Action m_OnOk;

    public void Open(string text, string title, Action onOk)
    {
        m_Text.text = text;
        m_Title.text = title;
        m_OnOk = onOk;
    }

    public void Close()
    {
        Destroy(gameObject);
    }

    public void ButtonEvent_OK()
    {
        // Destroy waits for the end of the frame, so m_OnOk still runs after Close.
        Close();
        if (m_OnOk != null)
        {
            m_OnOk();
        }
    }
}
