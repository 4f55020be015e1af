// Stand-in for DOTween (DG.Tweening), a library not served here: DOMove moves the transform to its end
// over the given seconds, a step each frame, through the engine's frame loop.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenExtensions
    {
        public static void DOMove(this Transform target, Vector3 endValue, float duration, bool snapping)
        {
            MoveTween tween = new GameObject("DOMove").AddComponent<MoveTween>();
            tween.target = target;
            tween.from = target.position;
            tween.to = endValue;
            tween.duration = duration;
        }
    }

    class MoveTween : MonoBehaviour
    {
        internal Transform target;
        internal Vector3 from, to;
        internal float duration, elapsed;

        void Update()
        {
            elapsed += Time.deltaTime;
            float done = System.Math.Min(1, elapsed / duration);
            target.position = from + (to - from) * done;
            if (done >= 1) Destroy(gameObject);
        }
    }
}
