using UnityEngine;

public class BackgroundColor : MonoBehaviour
{
    public static BackgroundColor Instance;

    public Color[] m_Colors;

    int m_Index;

    void Awake()
    {
        Instance = this;
    }

    public void ChangeBackground()
    {
        m_Index = (m_Index + 1) % m_Colors.Length;
        GetComponent<Camera>().backgroundColor = m_Colors[m_Index];
    }
}
