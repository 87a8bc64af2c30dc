/*
 * Tints an explosion effect: it looks up one obstacle colour type in ObstacleConfig and sets it as
 * the start colour of both main particle systems.
 */
using UnityEngine;

public class ObstacleExplode : MonoBehaviour
{
    public ParticleSystem p_Root;
    public ParticleSystem p_AMain;
    public ParticleSystem p_BMain;

    public void SetColor(ObstacleConfig.ColorType type)
    {
        Color color = ObstacleConfig.Instance.GetColor(type);
        // The main module is a struct handle, so setting startColor on the local copy still writes
        // to the particle system.
        var a = p_AMain.main;
        a.startColor = color;

        var b = p_BMain.main;
        b.startColor = color;
    }
    [ContextMenu("Test Color")]
    void TestColor()
    {
        // Integer Random.Range excludes the maximum, so this picks colour types 1 through 4.
        SetColor((ObstacleConfig.ColorType)Random.Range(1, 5));
    }

}
