// Stand-in for DOTween (DG.Tweening): Tween and Tweener, their timing (delay, loops, ease) and the chained settings.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object m_Target;
        internal float m_Duration, m_Delay, m_Elapsed;
        internal int m_Loops = 1;
        internal LoopType m_LoopType = LoopType.Restart;
        internal Ease m_Ease = Ease.OutQuad;
        internal bool m_AutoKill = true, m_Independent, m_Started, m_Complete, m_Killed;
        internal UpdateType m_UpdateType = UpdateType.Normal;
        internal TweenCallback m_OnUpdate;
        readonly Action m_Begin;
        readonly Action<float> m_Apply;

        internal Tween(object target, float duration, Action begin, Action<float> apply)
        {
            m_Target = target;
            m_Duration = duration;
            m_Begin = begin;
            m_Apply = apply;
        }

        /// <summary>Kills the tween; with complete, first sends it to its end (not for infinite loops).</summary>
        public void Kill(bool complete = false)
        {
            if (m_Killed)
                return;
            if (complete && m_Loops >= 0)
                Advance(float.PositiveInfinity);
            m_Killed = true;
        }

        internal void Advance(float dt)
        {
            if (m_Killed || m_Complete)
                return;
            if (m_Target is UnityEngine.Object o && o == null)
            {
                m_Killed = true;
                return;
            }
            if (m_Delay > 0)
            {
                m_Delay -= dt;
                if (m_Delay > 0)
                    return;
                dt = -m_Delay;
                m_Delay = 0;
            }
            if (!m_Started)
            {
                m_Started = true;
                m_Begin?.Invoke();
            }

            float t = 1;
            int loop = 0;
            m_Elapsed += dt;
            if (m_Duration <= 0 || (m_Loops >= 0 && m_Elapsed >= m_Loops * m_Duration))
            {
                m_Complete = true;
                loop = Math.Max(m_Loops, 1) - 1;
            }
            else
            {
                if (m_Loops < 0)
                    m_Elapsed %= 2 * m_Duration;
                loop = (int)(m_Elapsed / m_Duration);
                t = (m_Elapsed - loop * m_Duration) / m_Duration;
            }
            if (m_LoopType == LoopType.Yoyo && loop % 2 == 1)
                t = 1 - t;

            m_Apply(Evaluate(m_Ease, t));
            m_OnUpdate?.Invoke();
            if (m_Complete && m_AutoKill)
                m_Killed = true;
        }

        static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.OutSine: return Mathf.Sin(t * Mathf.PI / 2);
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : -1 + (4 - 2 * t) * t;
                default: return -t * (t - 2);
            }
        }
    }

    public class Tweener : Tween
    {
        internal Tweener(object target, float duration, Action begin, Action<float> apply) : base(target, duration, begin, apply) { }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.m_Ease = ease; return t; }

        /// <summary>loops -1 runs for ever; 0 counts as 1.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            // This takes effect even on a running tween, unlike DOTween, where SetLoops does
            // nothing once the tween has started.
            t.m_Loops = loops == 0 ? 1 : loops;
            t.m_LoopType = loopType;
            return t;
        }

        /// <summary>
        /// Likewise applied at any time here; DOTween ignores SetDelay once the tween has started.
        /// </summary>
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.m_Delay = delay; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { t.m_AutoKill = autoKillOnCompletion; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.m_Target = target; return t; }

        /// <summary>true: advances on unscaled time, so it runs while Time.timeScale is 0.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.m_Independent = isIndependentUpdate; return t; }

        /// <summary>UpdateType.Fixed: advances in FixedUpdate by Time.fixedDeltaTime.</summary>
        public static T SetUpdate<T>(this T t, UpdateType updateType) where T : Tween { t.m_UpdateType = updateType; return t; }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.m_OnUpdate = action; return t; }
    }
}
