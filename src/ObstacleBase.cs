/*
 * Shared base for obstacles. Each instance adds itself to the scene manager's current-obstacle
 * list on Start and removes itself on destroy, so the list holds live obstacles in spawn order.
 * Every frame it destroys itself once it reaches or passes the camera plane. Subclasses override
 * GetID and SetTriggered, and can call Motion for a looping spin tween that OnDestroy kills.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class ObstacleBase : MonoBehaviour
{
    [SerializeField] protected ObstacleUnit[] m_AllUnit;
    public ObstacleConfig.ColorType PlayerNextColor { get; protected set; }
    protected bool b_Triggered = false;
    public bool IsTriggered { get { return b_Triggered; } }

    protected virtual void Start()
    {
        GameSceneManager.Instance.List_CurrentObstacle.Add(this);
    }

    protected virtual void Update()
    {
        // Offset from the camera projected on its forward axis; zero or below means the obstacle
        // is level with or behind the camera.
        float dot = Vector3.Dot(transform.position - Camera.main.transform.position, Camera.main.transform.forward);
        if (dot <= 0f)
        {
            Destroy(gameObject);
        }
    }

    public virtual string GetID()
    {
        return string.Empty;
    }

    public virtual bool SetTriggered(ObstacleUnit unit, Vector3 triggerPoint, ObstacleConfig.ColorType triggerColor)
    {
        return true;
    }

    public List<Vector3> GetUnitsPathBeforePoint(Vector3 position, Vector3 forward)
    {
        List<Vector3> list_Path = new List<Vector3>();
        for (int i = 0; i < m_AllUnit.Length; i++)
        {
            // Keeps coloured units that lie on or ahead of position along forward, in m_AllUnit
            // order rather than by distance.
            float dot = Vector3.Dot(forward, m_AllUnit[i].transform.position - position);
            if (dot >= 0f && m_AllUnit[i].m_Type != ObstacleConfig.ColorType.None)
            {
                list_Path.Add(m_AllUnit[i].transform.position);
            }
        }
        return list_Path;
    }

    protected void Motion(float time)
    {
        // Range(0, 4) gives 0 to 3 and case 0 has no branch, so about one in four obstacles stays
        // still; case 3 swings 90 degrees one way and back, each leg taking half of time.
        switch (Random.Range(0, 4))
        {
            case 1:
                transform.DORotate(new Vector3(0f, 0f, 360f), time, RotateMode.WorldAxisAdd).SetEase(Ease.Linear).SetLoops(-1);
                break;
            case 2:
                transform.DORotate(new Vector3(0f, 0f, -360f), time, RotateMode.WorldAxisAdd).SetEase(Ease.Linear).SetLoops(-1);
                break;
            case 3:
                transform.DORotate(new Vector3(0f, 0f, 90 * (Random.Range(0, 100) < 50 ? 1 : -1)), time / 2f, RotateMode.WorldAxisAdd).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
                break;
        }
    }

    protected virtual void OnDestroy()
    {
        GameSceneManager.Instance.List_CurrentObstacle.Remove(this);
        transform.DOKill();
    }
}
