// Stand-in for the DOTween library (DG.Tweening): DOLocalMove moves localPosition over frames of
// scaled time and then runs its OnComplete; DOTween.Goto acts on tweens made with that id, and the
// game makes none in code (its camera shake is editor-made), so it finds none.
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        internal TweenCallback onComplete;
    }

    public class Tweener : Tween { }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            var tween = new Tweener();
            Vector3 start = target.localPosition;
            float elapsed = 0;
            Engine.AddTicker(() =>
            {
                if (!target) return false;
                elapsed += Time.deltaTime;
                target.localPosition = Vector3.Lerp(start, endValue, duration <= 0 ? 1 : elapsed / duration);
                if (elapsed < duration) return true;
                tween.onComplete?.Invoke();
                return false;
            });
            return tween;
        }
    }

    public static class DOTween
    {
        /// <summary>Returns how many tweens with that id were sent: none carry an id here.</summary>
        public static int Goto(object id, float to, bool andPlay = false) { return 0; }
    }
}
