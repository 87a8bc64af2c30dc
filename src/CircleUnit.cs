using System.Collections.Generic;
using UnityEngine;

public class CircleUnit : ObstacleUnit
{
    public MeshFilter m_MeshFilter;
    public float Radius = 0.55f;
    public float Width = 0.15f;

    public float AngleCurrent { get; private set; }

    public float AngleEnd
    {
        get
        {
            return transform.localEulerAngles.z + AngleCurrent;
        }
    }

    public void Init(ObstacleConfig.ColorType type, float start, float end)
    {
        base.Init(m_Root);
        AngleCurrent = end - start;

        // 扇环网格，角度0在正下方，每段约10度
        int segments = Mathf.Max(1, Mathf.CeilToInt(AngleCurrent / 10f));
        List<Vector3> verticesList = new List<Vector3>();
        List<int> index = new List<int>();
        for (int i = 0; i <= segments; i++)
        {
            float a = AngleCurrent * i / segments * Mathf.Deg2Rad;
            verticesList.Add(GetPoint(a, Radius - Width));
            verticesList.Add(GetPoint(a, Radius + Width));
            if (i > 0)
            {
                int n = i * 2;
                index.Add(n - 2);
                index.Add(n - 1);
                index.Add(n + 1);
                index.Add(n - 2);
                index.Add(n + 1);
                index.Add(n);
            }
        }

        Mesh mesh = new Mesh()
        {
            vertices = verticesList.ToArray(),
            triangles = index.ToArray()
        };
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();

        m_MeshFilter.sharedMesh = mesh;
        GetComponent<MeshCollider>().sharedMesh = mesh;

        m_CenterMark.localPosition = GetPoint(AngleCurrent / 2f * Mathf.Deg2Rad, Radius);

        SetColor(AngleCurrent > 0 ? type : ObstacleConfig.ColorType.None);
    }

    Vector3 GetPoint(float rad, float r)
    {
        return new Vector3(r * Mathf.Sin(rad), -r * Mathf.Cos(rad), 0f);
    }

    public bool CheckAngleInArea(float angle)
    {
        return Mathf.Repeat(angle - transform.localEulerAngles.z, 360f) < AngleCurrent;
    }

    public override Vector3 GetCenter()
    {
        return m_CenterMark.position;
    }
}
