/*
 * One-shot rebirth effect: it destroys itself after the first particle system's duration, and
 * SetColor tints every system while keeping each one's own start alpha.
 */
using UnityEngine;

public class RebirthParticle : MonoBehaviour
{
    public ParticleSystem[] m_Particle;
    // Use this for initialization
    void Start ()
    {
        // Lifetime follows only element 0, so the other systems are cut off when it ends.
        Destroy(gameObject,m_Particle[0].main.duration);
	}
	
    public void SetColor(Color color)
    {
        for (int i = 0; i < m_Particle.Length; i++)
        {
            Color c = color;
            c.a = m_Particle[i].main.startColor.color.a;
            var main = m_Particle[i].main;
            main.startColor = c;
        }
    }
}
