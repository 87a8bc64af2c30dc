// Stand-in for DOTween (DG.Tweening): the Transform shortcuts (DORotate, DOScale, DOLocalMove, DOLocalMoveX, DOPath, DOKill).
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>Adds endValue × (progress change) each step: WorldAxisAdd in world space, LocalAxisAdd in local space.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            float last = 0;
            return DOTween.Add(new Tweener(target, duration, () => last = 0, e =>
            {
                Quaternion delta = Quaternion.Euler(endValue * (e - last));
                last = e;
                if (mode == RotateMode.WorldAxisAdd)
                    target.rotation = delta * target.rotation;
                else
                    target.localRotation = target.localRotation * delta;
            }));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            Vector3 start = Vector3.one;
            return DOTween.Add(new Tweener(target, duration, () => start = target.localScale, e => target.localScale = Vector3.Lerp(start, Vector3.one * endValue, e)));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 start = Vector3.zero;
            // The snapping argument is ignored here, whereas DOTween rounds the moved values to
            // whole numbers when it is true.
            return DOTween.Add(new Tweener(target, duration, () => start = target.localPosition, e => target.localPosition = Vector3.Lerp(start, endValue, e)));
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            float start = 0;
            return DOTween.Add(new Tweener(target, duration, () => start = target.localPosition.x, e =>
            {
                Vector3 p = target.localPosition;
                p.x = Mathf.Lerp(start, endValue, e);
                target.localPosition = p;
            }));
        }

        /// <summary>Moves the position from where it is through the points at even speed by length.</summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D)
        {
            Vector3[] points = null;
            float length = 0;
            return DOTween.Add(new Tweener(target, duration, () =>
            {
                points = new Vector3[path.Length + 1];
                points[0] = target.position;
                path.CopyTo(points, 1);
                length = 0;
                for (int i = 1; i < points.Length; i++)
                    length += Vector3.Distance(points[i - 1], points[i]);
            }, e =>
            {
                float left = length * e;
                for (int i = 1; i < points.Length; i++)
                {
                    float segment = Vector3.Distance(points[i - 1], points[i]);
                    if (left <= segment || i == points.Length - 1)
                    {
                        target.position = Vector3.Lerp(points[i - 1], points[i], segment > 0 ? left / segment : 1);
                        return;
                    }
                    left -= segment;
                }
            }));
        }

        public static int DOKill(this Component target)
        {
            return DOTween.Kill(target);
        }
    }
}
