/*
 * Obstacle whose units all share one colour. On Start it faces the camera like the ring and paints
 * every unit with the player's current colour, which also becomes its next colour. SetTriggered
 * always returns false, so a hit on it resets the ball's combo.
 */
using UnityEngine;

public class ObstacleHelix : ObstacleBase
{
    public Bounds m_Bounds;
    [SerializeField] private float m_ShrinkSize = 0.5f;

    protected override void Start()
    {
        base.Start();

        transform.forward = -Vector3.ProjectOnPlane(Camera.main.transform.forward, Vector3.up);

        PlayerNextColor = GameSceneManager.Instance.GetPlayerColor();
        SetAllColor(PlayerNextColor);
    }

    protected override void Update()
    {
        base.Update();
    }
    public void SetAllColor(ObstacleConfig.ColorType type, bool changePlayerNextColor = true)
    {
        for (int i = 0; i < m_AllUnit.Length; i++)
        {
            // Material mode 0 uses the first entry of the colour's material set as each unit's
            // only material.
            m_AllUnit[i].SetColor(type, false, 0);
        }
        if (changePlayerNextColor)
        {
            PlayerNextColor = type;
        }
    }
    public override bool SetTriggered(ObstacleUnit unit, Vector3 triggerPoint, ObstacleConfig.ColorType triggerColor)
    {
        return false;
    }

    [ContextMenu("Update Bounds")]
    void CircleGrid()
    {
    }
}
