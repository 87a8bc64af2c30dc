/*
 * Unlock popup: Open shows the "Skin/" prefab for the skin and sets the new-skin hint, and Use
 * makes that skin current through GameData.SetSkin.
 */
using UnityEngine;

public class UISkinUnlock : MonoBehaviour
{
    public Transform m_SkinRoot;

    SkinConfigTemplate m_Skin;

    public void Open(SkinConfigTemplate skin)
    {
        m_Skin = skin;
        WJUtils.InstantiatePrefab("Skin/" + skin.key, m_SkinRoot.gameObject);
        GameData.SetNewSkinHint(true);
    }

    public void Close()
    {
        Destroy(gameObject);
    }

    public void ButtonEvent_Use()
    {
        GameData.SetSkin(m_Skin.key);
        Close();
    }

    public void ButtonEvent_Close()
    {
        Close();
    }
}
