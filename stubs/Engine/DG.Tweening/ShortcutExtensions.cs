// Stand-in for DOTween's shortcut extensions (DG.Tweening plug-in): the DO* calls the game makes.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener F(Object target, System.Func<float> get, System.Action<float> set, float end, float d) =>
            DOTween.Make(target, get, set, (a, p) => a + (end - a) * p, d);
        static Tweener V(Object target, System.Func<Vector3> get, System.Action<Vector3> set, Vector3 end, float d) =>
            DOTween.Make(target, get, set, (a, p) => Vector3.LerpUnclamped(a, end, p), d);

        public static int DOKill(this Component target) => DOTween.Kill(target);
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            F(target, () => target.alpha, x => target.alpha = x, endValue, duration);
        public static Tweener DOFade(this AudioSource target, float endValue, float duration) =>
            F(target, () => target.volume, x => target.volume = x, System.Math.Clamp(endValue, 0f, 1f), duration);
        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration) =>
            F(target, () => target.orthographicSize, x => target.orthographicSize = x, endValue, duration);
        /// <summary>
        /// The snapping flag here and on the other shortcuts is ignored, so values stay fractional.
        /// DOTween rounds tweened values to whole numbers when snapping is true.
        /// </summary>
        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false) =>
            F(target, () => target.anchoredPosition.x, x => { var v = target.anchoredPosition; v.x = x; target.anchoredPosition = v; }, endValue, duration);
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            F(target, () => target.localPosition.y, y => { var v = target.localPosition; v.y = y; target.localPosition = v; }, endValue, duration);
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            V(target, () => target.position, v => target.position = v, endValue, duration);
        public static Tweener DOAnchorPos3D(this RectTransform target, Vector3 endValue, float duration, bool snapping = false) =>
            V(target, () => target.anchoredPosition3D, v => target.anchoredPosition3D = v, endValue, duration);
        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            V(target, () => target.localScale, v => target.localScale = v, new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) =>
            DOTween.Make(target, () => target.localScale, v => target.localScale = v, (a, p) =>
            {
                float s = (float)System.Math.Sin(p * System.Math.PI * vibrato) * (1 - p);
                return a + punch * (s < 0 ? s * elasticity : s);
            }, duration).SetEase(Ease.Linear);

        public static Tweener DOLookAt(this Transform target, Vector3 towards, float duration, AxisConstraint axisConstraint = AxisConstraint.None, Vector3? up = null)
        {
            Quaternion end = default;
            return DOTween.Make(target, () =>
            {
                Vector3 dir = towards - target.position;
                if (axisConstraint == AxisConstraint.Y) dir.y = 0;
                end = dir == Vector3.zero ? target.rotation : Quaternion.LookRotation(dir, up ?? Vector3.up);
                return target.rotation;
            }, q => target.rotation = q, (a, p) => Quaternion.SlerpUnclamped(a, end, p), duration);
        }
    }
}
