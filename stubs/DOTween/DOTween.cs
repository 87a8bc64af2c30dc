// Stand-in for DOTween (DG.Tweening): the DOTween entry points, its enums and delegates, and the updater that advances the tweens every frame.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    public delegate void TweenCallback();

    public enum Ease { Linear, OutSine, OutQuad, InOutQuad }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { WorldAxisAdd, LocalAxisAdd }
    public enum PathType { Linear }
    public enum PathMode { Full3D, TopDown2D }
    public enum UpdateType { Normal, Fixed }

    public static class DOTween
    {
        static readonly List<Tween> s_Tweens = new List<Tween>();
        static DOTweenComponent s_Updater;

        static DOTween()
        {
            EngineHost.Resetting += () =>
            {
                foreach (var t in s_Tweens) t.m_Killed = true;
                s_Tweens.Clear();
                s_Updater = null;
            };
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float start = 0;
            return Add(new Tweener(null, duration, () => start = getter(), e => setter(start + (endValue - start) * e)));
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            int start = 0;
            return Add(new Tweener(null, duration, () => start = getter(), e => setter(Mathf.RoundToInt(start + (endValue - start) * e))));
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            return Add(new Tweener(null, duration, () => start = getter(), e => setter(Vector3.Lerp(start, endValue, e))));
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            Color start = Color.clear;
            return Add(new Tweener(null, duration, () => start = getter(), e => setter(Color.Lerp(start, endValue, e))));
        }

        /// <summary>Kills the tweens whose target is the given object; returns how many.</summary>
        public static int Kill(object target)
        {
            int count = 0;
            foreach (var t in s_Tweens.ToArray())
            {
                // Only m_Target is compared here; DOTween's Kill also kills tweens whose id equals
                // the argument.
                if (!t.m_Killed && t.m_Target != null && ReferenceEquals(t.m_Target, target))
                {
                    t.Kill();
                    count++;
                }
            }
            return count;
        }

        public static int KillAll(bool complete = false)
        {
            var all = s_Tweens.ToArray();
            foreach (var t in all) t.Kill(complete);
            s_Tweens.Clear();
            return all.Length;
        }

        internal static Tweener Add(Tweener tween)
        {
            if (s_Updater == null)
            {
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                s_Updater = go.AddComponent<DOTweenComponent>();
            }
            s_Tweens.Add(tween);
            return tween;
        }

        internal static void Step(UpdateType updateType)
        {
            foreach (var t in s_Tweens.ToArray())
            {
                if (t.m_UpdateType != updateType)
                    continue;
                t.Advance(updateType == UpdateType.Fixed ? Time.fixedDeltaTime : t.m_Independent ? Time.unscaledDeltaTime : Time.deltaTime);
            }
            s_Tweens.RemoveAll(t => t.m_Killed);
        }
    }

    class DOTweenComponent : MonoBehaviour
    {
        void Update() { DOTween.Step(UpdateType.Normal); }
        void FixedUpdate() { DOTween.Step(UpdateType.Fixed); }
    }
}
