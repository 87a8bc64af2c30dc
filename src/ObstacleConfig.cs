/*
 * Maps each obstacle colour type to a tint and its materials, tinting the materials when the asset
 * is enabled and answering lookups afterwards. Instance is assigned only by Init.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObject/Obstacle Material")]
public class ObstacleConfig : ScriptableObject
{
    public static ObstacleConfig Instance { get; private set; }

    public enum ColorType
    {
        None,
        Red,
        Blue,
        Purple,
        Yellow,
    }

    [Serializable]
    public class Obstacle
    {
        public ColorType m_Type;
        public Color m_Color;
        public Material[] m_Material;
    }

    public Obstacle[] m_ObstacleMaterial;

    protected Dictionary<ColorType, Obstacle> Dic_Obstacle = new Dictionary<ColorType, Obstacle>();

    public void Init()
    {
        Instance = this;
    }

    /// <summary>
    /// Writes each entry's colour into its materials' _Color. This changes the shared material
    /// assets themselves, so every renderer using them shows the tint. A repeated type overwrites
    /// the earlier dictionary entry.
    /// </summary>
    void OnEnable()
    {
        if (m_ObstacleMaterial == null)
        {
            return;
        }

        foreach (Obstacle obstacle in m_ObstacleMaterial)
        {
            foreach (Material mat in obstacle.m_Material)
            {
                mat.SetColor("_Color", obstacle.m_Color);
            }
            Dic_Obstacle[obstacle.m_Type] = obstacle;
        }
    }

    /// <summary>
    /// An unknown or unconfigured type gives null here and white from GetColor.
    /// </summary>
    public Material[] GetMaterial(ColorType type)
    {
        if (Dic_Obstacle.ContainsKey(type))
        {
            return Dic_Obstacle[type].m_Material;
        }
        return null;
    }

    public Color GetColor(ColorType type)
    {
        if (Dic_Obstacle.ContainsKey(type))
        {
            return Dic_Obstacle[type].m_Color;
        }
        return Color.white;
    }

}
