/*
 * Shows a guide message, freezes the game while it is up, and closes on the next press in the play
 * area. OnDestroy unsubscribes and restores time.
 */
using MTUnityUtils;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;

public class UIGameGuide : MonoBehaviour
{
    public Text m_Text;

    void Start()
    {
        Time.timeScale = 0;
        UIManager.Instance.m_TouchPlayEvent.onPointerDown += OnPointerDown;
    }

    public void Open(int step)
    {
        // Steps other than 0 to 2 leave the text unchanged.
        switch (step)
        {
            case 0:
                m_Text.text = StringsTemplate.Tem("@1007").text;
                break;
            case 1:
                m_Text.text = StringsTemplate.Tem("@1008").text;
                break;
            case 2:
                m_Text.text = StringsTemplate.Tem("@1022").text;
                break;
        }
    }

    void OnPointerDown(PointerEventData eventData)
    {
        Close();
    }

    public void Close()
    {
        Destroy(gameObject);
    }

    private void OnDestroy()
    {
        UIManager.Instance.m_TouchPlayEvent.onPointerDown -= OnPointerDown;
        // Sets the time scale to 1 regardless of what it was before the guide opened.
        Time.timeScale = 1;
    }
}
