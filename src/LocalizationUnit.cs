/*
 * On Start, or from the "Update Text" context menu, writes the StringsTemplate entry for m_key
 * into the bound UI Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizationUnit : MonoBehaviour {
    [SerializeField]
    private Text m_Text;
	public string m_key;
    void Start()
    {
        SetText();
    }

    [ContextMenu("Update Text")]
	void SetText()
	{
		m_Text.text =StringsTemplate.Tem(m_key).text;
	}
}
