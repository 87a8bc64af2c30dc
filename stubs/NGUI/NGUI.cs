// Stand-in for NGUI: the panel, widget and camera components the game touches, and NGUITools.AddChild.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public int depth;
}

public class UIWidget : MonoBehaviour
{
}

public class UICamera : MonoBehaviour
{
    public bool allowMultiTouch = true;
}

public static class NGUITools
{
    /// <summary>Makes a child GameObject under parent (at its origin) with a T and returns the T.</summary>
    public static T AddChild<T>(GameObject parent) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        if (parent != null)
            go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }
}
