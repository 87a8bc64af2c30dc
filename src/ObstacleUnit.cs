/*
 * One coloured piece of an obstacle that points back to its root obstacle. SetColor records the
 * colour and, for None, hides the renderer, collider and centre mark and can destroy the piece.
 * For any other colour it shows them again and applies materials from the colour config.
 */
using UnityEngine;

public class ObstacleUnit : MonoBehaviour
{
    public ObstacleBase m_Root;
    public ObstacleConfig.ColorType m_Type;
    public MeshRenderer m_MeshRenderer;
    public Collider m_Collider;
    public Transform m_CenterMark;

    public virtual Vector3 GetCenter()
    {
        return m_MeshRenderer.bounds.center;
    }

    /// <summary>
    /// The root argument is not read; m_Root keeps whatever was assigned in the inspector.
    /// </summary>
    public void Init(ObstacleBase root)
    {
        m_MeshRenderer = GetComponent<MeshRenderer>();
        m_Collider = GetComponent<Collider>();
    }

    public void SetColor(ObstacleConfig.ColorType type, bool destroyNone = false, int useMatType = -1)
    {
        m_Type = type;
        if (type == ObstacleConfig.ColorType.None)
        {
            m_MeshRenderer.enabled = false;
            m_Collider.enabled = false;
            if (m_CenterMark != null)
                m_CenterMark.gameObject.SetActive(false);

            if (destroyNone)
            {
                Destroy(gameObject);
            }
        }
        else
        {
            m_MeshRenderer.enabled = true;
            m_Collider.enabled = true;
            if (m_CenterMark != null)
                m_CenterMark.gameObject.SetActive(true);

            // -1 applies the colour's whole material array, 0 or 1 apply that single entry as the
            // only material, and any other value leaves the materials unchanged.
            switch (useMatType)
            {
                case -1:
                    m_MeshRenderer.sharedMaterials = ObstacleConfig.Instance.GetMaterial(type);
                    break;
                case 0:
                    m_MeshRenderer.sharedMaterial = ObstacleConfig.Instance.GetMaterial(type)[0];
                    break;
                case 1:
                    m_MeshRenderer.sharedMaterial = ObstacleConfig.Instance.GetMaterial(type)[1];
                    break;
            }
        }
    }
}
