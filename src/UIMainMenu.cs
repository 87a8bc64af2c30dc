/*
 * Main-menu panel that, only once the game is over, turns a press on UIManager's shared touch area
 * into a restart, opens the game-play window and destroys itself. The skin button loads SkinScene
 * instead.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class UIMainMenu : MonoBehaviour
{
    void Start()
    {
        UIManager.Instance.m_TouchPlayEvent.onPointerDown += OnPointerDownEvent;
    }

    public void Close()
    {
        Destroy(gameObject);
    }

    private void OnDestroy()
    {
        // The event lives on UIManager, so removing the handler here stops a destroyed menu from
        // still being called.
        UIManager.Instance.m_TouchPlayEvent.onPointerDown -= OnPointerDownEvent;
    }

    void OnPointerDownEvent(PointerEventData eventData)
    {
        if (GameSceneManager.Instance != null && GameSceneManager.Instance.IsGameOver)
        {
            GameSceneManager.Instance.RestartGame(false);
            UIManager.Instance.OpenWindow<UIGamePlay>(EUIName.GamePlay);
            Close();
        }
    }

    public void ButtonEvent_Skin()
    {
        Common.PlaySoundEffect("Common:button");
        SceneManager.LoadScene("SkinScene");
    }
}
