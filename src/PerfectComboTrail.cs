/*
 * Recolours a particle trail from a table of colour presets. SetColor copies one preset's
 * start-colour range and colour-over-lifetime gradients onto m_Particle. An editor context menu
 * fills the table by reading those same settings from reference particle systems, one preset per
 * system. Preset index i therefore matches EditorParticle[i].
 */
using UnityEngine;

public class PerfectComboTrail : MonoBehaviour
{
    [System.Serializable]
    public class ParticleColor
    {
        /// <summary>
        /// Min/max ends of a MinMaxGradient-style range, for the start colour and for colour over
        /// lifetime.
        /// </summary>
        public Color ColorMin;
        public Color ColorMax;

        public Gradient GradientMin;
        public Gradient GradientMax;
    }

    public ParticleSystem m_Particle;
    [SerializeField]
    private ParticleSystem[] EditorParticle;
    public ParticleColor[] m_ParticleColor;
    [SerializeField]
    private int TestIndex;

    public void SetColor(int index)
    {
        var m = m_Particle.main;
        // startColor is a struct, so it is read, changed and written back through the module
        // handle. Assigning to mgc alone would change nothing.
        var mgc = m_Particle.main.startColor;
        // An index outside m_ParticleColor throws; there is no bounds check.
        mgc.colorMin = m_ParticleColor[index].ColorMin;
        mgc.colorMax = m_ParticleColor[index].ColorMax;
        m.startColor = mgc;

        var c = m_Particle.colorOverLifetime;
        var cgc = m_Particle.colorOverLifetime.color;
        cgc.gradientMin = m_ParticleColor[index].GradientMin;
        cgc.gradientMax = m_ParticleColor[index].GradientMax;
        c.color = cgc;
    }
    [ContextMenu("Editor Color")]
    private void EditorPreSet()
    {
        // Replaces the whole table, so any presets typed in by hand are lost.
        m_ParticleColor = new ParticleColor[EditorParticle.Length];

        for (int i = 0; i < EditorParticle.Length; i++)
        {
            m_ParticleColor[i] = new ParticleColor()
            {
                ColorMin = EditorParticle[i].main.startColor.colorMin,
                ColorMax = EditorParticle[i].main.startColor.colorMax,

                GradientMin = EditorParticle[i].colorOverLifetime.color.gradientMin,
                GradientMax = EditorParticle[i].colorOverLifetime.color.gradientMax
            };
        }
    }
    [ContextMenu("Test")]
    void TestSet()
    {
        SetColor(TestIndex);
    }
}
