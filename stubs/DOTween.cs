// Stand-in for DOTween (DG.Tweening): moves a transform over the given time on the engine stand-in's frames,
// then calls OnComplete.
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Each move interpolates linearly over its duration, whereas DOTween eases by default with
    /// OutQuad; the tween cannot be killed or paused here.
    /// </summary>
    public delegate void TweenCallback();

    public class Tweener
    {
        internal TweenCallback onComplete;

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            var tween = new Tweener();
            Vector3 start = target.localPosition;
            float elapsed = 0;
            Player.tweens.Add(() =>
            {
                if (target == null) return false;
                elapsed += Time.deltaTime;
                target.localPosition = Vector3.Lerp(start, endValue, duration <= 0 ? 1 : elapsed / duration);
                if (elapsed < duration) return true;
                if (tween.onComplete != null) tween.onComplete();
                return false;
            });
            return tween;
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            Vector3 p = target.localPosition;
            return target.DOLocalMove(new Vector3(p.x, endValue, p.z), duration);
        }
    }
}
