/*
 * Builds a ring obstacle from the current level's mission data. Start faces it back at the camera
 * with a random roll, gives the four units the four colours in random order with per-colour arc
 * ranges, spaces them with gaps, then picks the player's next colour from the coloured units.
 * Update pushes any unit whose start angle falls in another unit's arc out to that arc's end.
 * SetTriggered disables every collider, clears units of the hit colour, drops the ring from the
 * scene list and reports whether the hit was central.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ObstacleCircle : ObstacleBase
{
    private MissionConfigTemplate m_Data;

    protected override void Start()
    {
        base.Start();

        // The camera forward is flattened onto the ground plane and negated, so the ring faces the
        // camera whatever the camera's pitch.
        transform.forward = -Vector3.ProjectOnPlane(Camera.main.transform.forward, Vector3.up);

        transform.rotation = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y, Random.Range(-180, 180));

        InitColorData();
        SetRandomVoid();
        CaculatePlayerNextColor();
    }

    protected override void Update()
    {
        if (GameSceneManager.Instance == null || GameSceneManager.Instance.IsGameOver)
            return;
        base.Update();

        CheckOverlap();
    }

    /// <summary>
    /// Wraps by one lap of 64, for example 70 gives 6 and -3 gives 61.
    /// </summary>
    private int CaculateUnitIndex(int num)
    {
        if (num >= 64)
        {
            return num - 64;
        }
        if (num < 0)
        {
            return 64 + num;
        }
        return num;
    }
    public override string GetID()
    {
        return m_Data.key;
    }
    public override bool SetTriggered(ObstacleUnit unit, Vector3 triggerPoint, ObstacleConfig.ColorType triggerColor)
    {
        b_Triggered = true;

        // Vector2.Distance ignores z, so only the x/y offset from the unit's centre counts; within
        // 0.1 returns true, which the ball treats as a combo hit.
        float dis = Vector2.Distance(unit.GetCenter(), triggerPoint);
        bool isCenter = dis <= 0.1f;
        for (int i = 0; i < m_AllUnit.Length; i++)
        {
            m_AllUnit[i].m_Collider.enabled = false;
            if (m_AllUnit[i].m_Type == triggerColor)
            {
                m_AllUnit[i].SetColor(ObstacleConfig.ColorType.None);
            }
        }
        GameSceneManager.Instance.List_CurrentObstacle.Remove(this);
        return isCenter;
    }

    private void CaculatePlayerNextColor()
    {
        List<ObstacleUnit> units = new List<ObstacleUnit>();
        foreach (var item in m_AllUnit)
        {
            if (item.m_Type != ObstacleConfig.ColorType.None)
            {
                units.Add(item);
            }
        }
        PlayerNextColor = units[Random.Range(0, units.Count)].m_Type;
    }

    private void InitColorData()
    {
        m_Data = GameSceneManager.Instance.GetLevelMissionData();
        // Each colour takes a random remaining index from 0 to 3, so the first four units get one
        // colour each; purple takes the green range.
        List<int> index = new List<int>(4) { 0, 1, 2, 3 };

        int num = index[Random.Range(0, index.Count)];
        CircleUnit unit = (CircleUnit)m_AllUnit[num];
        unit.Init(ObstacleConfig.ColorType.Red, m_Data.redstart, m_Data.redend);
        index.Remove(num);

        num = index[Random.Range(0, index.Count)];
        unit = (CircleUnit)m_AllUnit[num];
        unit.Init(ObstacleConfig.ColorType.Purple, m_Data.greenstart, m_Data.greenend);
        index.Remove(num);

        num = index[Random.Range(0, index.Count)];
        unit = (CircleUnit)m_AllUnit[num];
        unit.Init(ObstacleConfig.ColorType.Yellow, m_Data.yellowstart, m_Data.yellowend);
        index.Remove(num);

        num = index[Random.Range(0, index.Count)];
        unit = (CircleUnit)m_AllUnit[num];
        unit.Init(ObstacleConfig.ColorType.Blue, m_Data.bluestart, m_Data.blueend);
        index.Remove(num);

        if (m_Data.MotionBool)
        {
            Motion(GameSceneManager.Instance.CurrentLevelRotate);
        }
    }
    [ContextMenu("Set Random Void")]
    private void SetRandomVoid()
    {
        // The gap total is 360 minus every unit's arc, split evenly over voidnumber gaps; four
        // 60-degree units leave 120, and voidnumber 2 gives each chosen unit a 60-degree gap.
        float angleTotal = 360;
        int angleVoid = m_Data.voidnumber;

        List<int> units = new List<int>();

        for (int i = 0; i < m_AllUnit.Length; i++)
        {
            angleTotal -= ((CircleUnit)m_AllUnit[i]).AngleCurrent;
            if (m_AllUnit[i].m_Type != ObstacleConfig.ColorType.None)
            {
                units.Add(i);
            }
        }

        // Random coloured indices are dropped until voidnumber remain; those units get a gap in
        // front of them.
        while (units.Count > angleVoid)
        {
            units.Remove(units[Random.Range(0, units.Count)]);
        }

        float angleCurrent = 0;
        for (int i = 0; i < m_AllUnit.Length; i++)
        {
            if (m_AllUnit[i].m_Type != ObstacleConfig.ColorType.None)
            {
                if (units.Contains(i))
                {
                    // Units are laid end to end from angle 0; a chosen unit starts after its gap
                    // and moves the cursor on by the gap plus its own arc.
                    m_AllUnit[i].transform.localRotation = Quaternion.Euler(0, 0, angleCurrent + (angleTotal / m_Data.voidnumber));
                    angleCurrent += (angleTotal / m_Data.voidnumber + ((CircleUnit)m_AllUnit[i]).AngleCurrent);
                }
                else
                {
                    m_AllUnit[i].transform.localRotation = Quaternion.Euler(0, 0, angleCurrent);
                    angleCurrent += ((CircleUnit)m_AllUnit[i]).AngleCurrent;
                }
            }
        }
    }

    [ContextMenu("Check Overlap")]
    private void CheckOverlap()
    {
        for (int i = 0; i < m_AllUnit.Length; i++)
        {
            int lastIndex = i - 1;
            if (lastIndex < 0)
            {
                lastIndex = 4 + lastIndex;
            }
            for (int j = 0; j < m_AllUnit.Length; j++)
            {
                if (j != i)
                {
                    var otherUnit = (CircleUnit)m_AllUnit[j];
                    // A unit whose start angle sits inside another unit's arc is moved to that
                    // arc's end, checked against every other unit each frame.
                    if (otherUnit.CheckAngleInArea(m_AllUnit[i].transform.localEulerAngles.z))
                    {
                        m_AllUnit[i].transform.localRotation = Quaternion.Euler(0f, 0f, otherUnit.AngleEnd);
                    }
                }
            }
        }
    }
}
