/*
 * Skin-scene panel that shows the text for each skin SkinSceneManager selects and offers Use only
 * for unlocked skins. Back loads GameScene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UISkin : MonoBehaviour
{
    public Text Text_Unlock;
    public GameObject Btn_Use;

    void Start()
    {
        SkinSceneManager.Instance.OnSelectSkinEvent += OnSelectSkin;
        // Subscribing first means any event this call raises already reaches OnSelectSkin.
        SkinSceneManager.Instance.MoveToSelectSkin();
    }

    void OnSelectSkin(bool unlock, string txt)
    {
        Text_Unlock.text = txt;
        Btn_Use.SetActive(unlock);
    }

    public void ButtonEvent_Use()
    {
        Common.PlaySoundEffect("Common:button");
        SkinSceneManager.Instance.SetSkin();
    }

    public void ButtonEvent_Back()
    {
        Common.PlaySoundEffect("Common:close");
        SceneManager.LoadScene("GameScene");
    }
}
