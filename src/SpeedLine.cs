/*
 * Switches every speed-line particle system between a fast preset (wide, dense, quick) and a slow
 * preset of size, emission rate and z velocity.
 */
using UnityEngine;

public class SpeedLine : MonoBehaviour
{
    public ParticleSystem[] m_Particle;

    public void SetType(bool fast)
    {
        foreach (var item in m_Particle)
        {
            var main = item.main;
            main.startSizeX = fast? 8f:0.8f;
            var emission = item.emission;
            emission.rateOverTime = fast ? 5f : 2f;
            var velocity = item.velocityOverLifetime;
            velocity.z = fast ? -60f : -20f;
        }
    }
}
