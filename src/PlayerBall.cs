/*
 * Runs the player ball. FixedUpdate drives it along world z at the manager's speed and keeps its
 * up axis aimed at the rotate point, and the Move overloads place it around that axis. Its colour
 * comes from the first obstacle in the scene list and is refreshed after passes. A hit on a unit
 * of the same colour triggers the obstacle and updates combo, power and score, while a different
 * colour ends the game. Perfect triggers start a timed bonus that tweens the ball along the
 * obstacle's coloured units; leaving the trigger restores the camera, effects and colour. The
 * combo count chooses which trail is shown.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class PlayerBall : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the most recently awakened ball is the one other scripts reach.
    /// </summary>
    public static PlayerBall Instance;
    public ObstacleConfig.ColorType m_ColorType;
    public bool IsInPerfect { get; private set; }
    public bool IsDead { get; private set; }
    private Rigidbody m_Rigidbody;

    private MeshRenderer m_MeshRenderer;
    private TrailRenderer m_TrailRenderer;
    private GameObject m_Ball;
    private ParticleSystem m_Effect_Perfect;
    private ObstacleExplode m_Effect_Explode;

    private ParticleSystem m_Effect_ComboTrail1;
    private PerfectComboTrail m_Effect_ComboTrail2;
    private ObstacleBase _CurPerfectObstacle;

    public System.Action<float> OnEnterPerfect;
    public System.Action OnMissObstacle;
    public float m_BallRotateSpeed = 20f;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();

        string skin = GameData.GetSkin();
        // The skin is chosen from saved data and spawned as a child at the ball's origin; SetColor
        // and the trail code rely on the renderers created here in Start.
        m_Ball = WJUtils.InstantiatePrefab("Skin/" + skin, gameObject);
        m_Ball.transform.localPosition = Vector3.zero;
        m_Ball.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);

        m_MeshRenderer = m_Ball.GetComponentInChildren<MeshRenderer>();

        m_TrailRenderer = WJUtils.InstantiatePrefab("Particles/Trail/Trail_1", gameObject).GetComponent<TrailRenderer>();
        m_TrailRenderer.transform.localPosition = new Vector3(0f, -0.05f, 0f);

        // Both combo trails start hidden and sit 0.3 behind the ball; ShowTail decides which one
        // is active.
        m_Effect_ComboTrail1 = WJUtils.InstantiatePrefab("Particles/Trail_flare/Trail_flare_01").GetComponent<ParticleSystem>();
        m_Effect_ComboTrail1.transform.SetParent(transform);
        m_Effect_ComboTrail1.transform.localPosition = new Vector3(0f, 0f, -0.3f);
        m_Effect_ComboTrail1.gameObject.SetActive(false);

        m_Effect_ComboTrail2 = WJUtils.InstantiatePrefab("Particles/Trail/Trail_Combo").GetComponent<PerfectComboTrail>();
        m_Effect_ComboTrail2.transform.SetParent(transform);
        m_Effect_ComboTrail2.transform.localPosition = new Vector3(0f, 0f, -0.3f);
        m_Effect_ComboTrail2.gameObject.SetActive(false);

        IsInPerfect = false;

        SetColor();
    }

    private void FixedUpdate()
    {
        if (GameSceneManager.Instance.IsGameOver)
            return;

        // Only the skin child spins, which leaves the body's own rotation free to aim up at the
        // axis.
        m_Ball.transform.Rotate(m_BallRotateSpeed, 0f, 0f, Space.Self);

        // After Rebirth the speed ramps from a third of PlayerSpeed to full over REBIRTH_TIME;
        // with 1.5 of 3 seconds left it is two thirds.
        if (m_RebirthTime <= 0f)
        {
            m_Rigidbody.velocity = Vector3.forward * GameSceneManager.Instance.PlayerSpeed;
        }
        else
        {
            m_RebirthTime -= Time.fixedDeltaTime;
            m_Rigidbody.velocity = Vector3.forward * Mathf.Lerp(GameSceneManager.Instance.PlayerSpeed / 3f, GameSceneManager.Instance.PlayerSpeed, 1f - (m_RebirthTime / REBIRTH_TIME));
        }

        Vector3 rotatePoint = GameSceneManager.Instance.m_RotatePoint.position;
        // Moving the rotate point to the ball's z makes the up vector purely radial in x/y.
        rotatePoint.z = transform.position.z;
        transform.up = (rotatePoint - transform.position).normalized;
    }

    public void Move(Transform target, float speed, float ratio)
    {
        if (!b_Control)
        {
            return;
        }
        // Ratio 0 gives a 1.5 s trail with coarse spacing and 15 corner vertices; ratio 1 gives
        // 0.75 s with 5 corner vertices.
        m_TrailRenderer.time = Mathf.Lerp(1.5f, 0.75f, ratio);
        m_TrailRenderer.minVertexDistance = Mathf.Lerp(0.5f, 0.05f, ratio);
        m_TrailRenderer.numCornerVertices = Mathf.CeilToInt(Mathf.Lerp(15f, 5f, ratio));

        transform.RotateAround(target.position, target.forward, speed);
    }

    public void Move(Vector2 dir)
    {
        if (!b_Control)
        {
            return;
        }
        // The x/y position is set directly to dir scaled by -0.55, which mirrors the input; z is
        // kept.
        Vector2 moveDir = dir * -0.55f;
        transform.position = new Vector3(moveDir.x, moveDir.y, transform.position.z);
    }

    public void SetColor()
    {
        if (GameSceneManager.Instance.List_CurrentObstacle.Count == 0)
            return;

        // Index 0 is the oldest live obstacle, because obstacles append on Start and leave on
        // trigger, perfect exit or destroy.
        m_ColorType = GameSceneManager.Instance.List_CurrentObstacle[0].PlayerNextColor;
        Color color = ObstacleConfig.Instance.GetColor(m_ColorType);

        // Every material except the one named Black is tinted; these are shared materials, so
        // other renderers that use them change too.
        foreach (var item in m_MeshRenderer.sharedMaterials)
        {
            if (item.name != "Black")
            {
                item.SetColor("_Color", color);
            }
        }
        m_TrailRenderer.startColor = color;
        // The colour enum value minus one is used as the combo trail's colour index.
        m_Effect_ComboTrail2.SetColor(((int)m_ColorType) - 1);
    }

    public void MovePerfectPath()
    {
        if (_CurPerfectObstacle == null)
            return;
        List<Vector3> path = _CurPerfectObstacle.GetUnitsPathBeforePoint(transform.position, GameSceneManager.Instance.m_RotatePoint.forward);
        if (path == null || path.Count <= 0)
            return;

        // An extra point half a unit past the last unit, along the rotate point's forward, carries
        // the tween beyond the obstacle.
        path.Add(path[path.Count - 1] + (GameSceneManager.Instance.m_RotatePoint.forward * 0.5f));

        transform.DOKill();
        transform.position = path[0];

        // Duration is 0.01 s per point, so three units plus the extra point take 0.04 s; the tween
        // runs in the fixed update step.
        Tweener tweener = transform.DOPath(path.ToArray(), path.Count * .01f, PathType.Linear, PathMode.TopDown2D).SetUpdate(UpdateType.Fixed);
        tweener.SetEase(Ease.Linear);
    }

    public void StopPath()
    {
        transform.DOKill();
        if (!IsInPerfect)
        {
            if (m_Effect_Perfect != null)
                m_Effect_Perfect.gameObject.SetActive(false);
            ShowTail();
        }
    }

    /// <summary>
    /// The bonus is split into five AddScore calls spaced time/5 apart, every 0.4 s for 2 s, all
    /// credited to the level current at start.
    /// </summary>
    IEnumerator _AddPerfectScore(float time)
    {
        int level = GameSceneManager.Instance.CurrentLevel;
        for (int i = 0; i < 5; i++)
        {
            yield return new WaitForSeconds(time / 5);
            GameSceneManager.Instance.AddScore(0, level);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Obstacle")
        {
            GameSceneManager.Instance.AddPassObstacle();
        }
        else if (other.gameObject.tag == "Perfect")
        {
            // Only the first Perfect trigger of a streak widens the FOV, starts the speed
            // particles and score coroutine and raises OnEnterPerfect; later triggers only
            // retarget the path.
            if (!IsInPerfect)
            {
                IsInPerfect = true;
                CameraMotion.Instance.FOVLerp(100f, 1.5f);
                GameSceneManager.Instance.SetSpeedParticleType(true);
                StartCoroutine(_AddPerfectScore(2f));

                if (OnEnterPerfect != null)
                    OnEnterPerfect(2.0f);
            }

            // The nearest ObstacleBase above the trigger is the obstacle whose units form the
            // path.
            _CurPerfectObstacle = other.gameObject.GetComponentInParent<ObstacleBase>();
            MovePerfectPath();

            if (m_Effect_Perfect == null)
                m_Effect_Perfect = WJUtils.InstantiatePrefab("Particles/Trail_flare/Trail_flare_02", gameObject).GetComponent<ParticleSystem>();
            m_Effect_Perfect.gameObject.SetActive(true);

            ShowTail();
            Common.PlaySoundEffect("Common:speed_up");
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Obstacle")
        {
            // Passing an obstacle that was never triggered by a colour hit raises OnMissObstacle.
            if (!other.GetComponent<ObstacleBase>().IsTriggered && OnMissObstacle != null)
                OnMissObstacle();
        }
        if (other.gameObject.tag == "Perfect")
        {
            // Perfect mode ends only when the object exiting is the tracked obstacle's own object.
            if (_CurPerfectObstacle.gameObject == other.gameObject)
            {
                GameSceneManager.Instance.List_CurrentObstacle.Remove(_CurPerfectObstacle);
                GameSceneManager.Instance.ResetPower();

                _CurPerfectObstacle = null;
                IsInPerfect = false;
                StopPath();

                SetColor();

                if (m_Effect_Perfect != null)
                    m_Effect_Perfect.gameObject.SetActive(false);
                ShowTail();
                CameraMotion.Instance.FOVLerp(60f, 0.7f);
                GameSceneManager.Instance.SetSpeedParticleType(false);
            }
        }
        else if (other.gameObject.tag == "LevelComplete")
        {
            ParticleSystem particle = WJUtils.InstantiatePrefab("Particles/confliction/confliction_02").GetComponent<ParticleSystem>();
            particle.transform.position = transform.position;
            Destroy(particle.gameObject, particle.main.duration);

            Destroy(other.gameObject);
            GameSceneManager.Instance.ChangeLevel();
        }
    }

    private int m_Combo = 0;
    private const float REBIRTH_TIME = 3f;
    private float m_RebirthTime = 0f;

    private bool b_Control = true;

    private void OnCollisionEnter(Collision collision)
    {
        // The collider is disabled first so the same piece cannot register twice.
        collision.collider.enabled = false;
        ObstacleUnit unit = collision.collider.gameObject.GetComponent<ObstacleUnit>();

        if (unit != null && !unit.m_Root.IsTriggered)
        {
            // A cleared (None) piece is ignored.
            if (unit.m_Type == ObstacleConfig.ColorType.None)
            {
                return;
            }

            if (m_Effect_Explode == null)
                m_Effect_Explode = WJUtils.InstantiatePrefab("Particles/confliction/confliction").GetComponent<ObstacleExplode>();
            m_Effect_Explode.transform.position = collision.contacts[0].point;
            m_Effect_Explode.SetColor(unit.m_Type);

            m_Effect_Explode.p_Root.Play();

            // On a matching colour, a centre hit adds to the combo and gives one power, and any
            // other hit sets the combo to 0; three centre hits score with combos 1, 2 and 3, and
            // an off-centre hit after them scores with 0.
            if (m_ColorType == unit.m_Type)
            {
                if (unit.m_Root.gameObject.tag != "Perfect")
                {
                    GameSceneManager.Instance.List_CurrentObstacle.Remove(unit.m_Root);

                    bool add = unit.m_Root.SetTriggered(unit, collision.contacts[0].point, m_ColorType);
                    if (add)
                    {
                        m_Combo++;
                        GameSceneManager.Instance.AddPower(1);
                    }
                    else
                    {
                        m_Combo = 0;
                    }
                    GameSceneManager.Instance.AddScore(m_Combo, 0);

                    Common.PlaySoundEffect("Common:impact");
                }
                else
                {
                    // On a Perfect-tagged obstacle only the touched piece is cleared.
                    unit.SetColor(ObstacleConfig.ColorType.None);
                }

                // Outside perfect mode the ball takes the next obstacle's colour at once; in
                // perfect mode it waits for the trigger exit.
                if (!IsInPerfect)
                    SetColor();

                ShowTail();
            }
            else
            {
                // On a wrong colour the obstacle ID is recorded, an explosion plays in the ball's
                // colour, the top of the hit collider's hierarchy is destroyed and the game ends.
                GameSceneManager.Instance.SetDeadObstacleID(unit.m_Root.GetID());

                ObstacleExplode newExplode = WJUtils.InstantiatePrefab("Particles/confliction/confliction").GetComponent<ObstacleExplode>();
                newExplode.transform.position = collision.contacts[0].point;
                newExplode.SetColor(m_ColorType);
                Destroy(newExplode.gameObject, newExplode.p_Root.main.duration);

                Destroy(collision.transform.root.gameObject);
                GameSceneManager.Instance.GameOver(false);

                Common.PlaySoundEffect("Common:death");
                CameraMotion.Instance.Shake();
                if (GameData.GetVibrate())
                    Handheld.Vibrate();

                IsDead = true;
            }
        }
    }

    /// <summary>
    /// Reactivates the ball and starts the slow-start ramp that FixedUpdate reads.
    /// </summary>
    public void Rebirth()
    {
        IsDead = false;
        gameObject.SetActive(true);
        m_RebirthTime = REBIRTH_TIME;
    }

    private void ShowTail()
    {
        // A combo of 1 shows the flare trail, 2 or more shows the combo trail and hides the base
        // trail, and 0 shows neither; the base trail stays hidden during perfect mode.
        if (m_Combo > 0 && m_Combo <= 1)
        {
            m_Effect_ComboTrail1.gameObject.SetActive(true);
            m_Effect_ComboTrail2.gameObject.SetActive(false);
            m_TrailRenderer.gameObject.SetActive(!IsInPerfect);
        }
        else if (m_Combo >= 2)
        {
            m_Effect_ComboTrail1.gameObject.SetActive(false);
            m_Effect_ComboTrail2.gameObject.SetActive(true);
            m_TrailRenderer.gameObject.SetActive(false);
        }
        else
        {
            m_Effect_ComboTrail1.gameObject.SetActive(false);
            m_Effect_ComboTrail2.gameObject.SetActive(false);
            m_TrailRenderer.gameObject.SetActive(!IsInPerfect);
        }
    }

    /// <summary>
    /// These effects can be outside the ball's hierarchy, so each is destroyed after one run of its
    /// particle duration.
    /// </summary>
    private void OnDestroy()
    {
        if (m_Effect_Perfect != null)
            Destroy(m_Effect_Perfect.gameObject, m_Effect_Perfect.main.duration);
        if (m_Effect_Explode != null)
            Destroy(m_Effect_Explode.gameObject, m_Effect_Explode.p_Root.main.duration);
    }
}
