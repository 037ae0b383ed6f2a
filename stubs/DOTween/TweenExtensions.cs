// Stand-in for DOTween's TweenExtensions: controlling a tween (Kill, Play, Pause, Restart, Complete, IsActive, IsPlaying).
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        // Nested tweens are driven by their sequence and cannot be controlled on their own.
        private static bool Controllable(Tween t)
        {
            return t != null && t.active && !t.isSequenced;
        }

        public static void Kill(this Tween t, bool complete = false)
        {
            if (!Controllable(t))
                return;
            if (complete)
                TweenManager.Complete(t, false);
            TweenManager.Kill(t);
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (Controllable(t) && !t.isComplete)
                t.isPlaying = true;
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (Controllable(t))
                t.isPlaying = false;
            return t;
        }

        public static void Restart(this Tween t, bool includeDelay = true)
        {
            if (!Controllable(t))
                return;
            t.Rewind();
            if (includeDelay)
            {
                t.elapsedDelay = 0f;
                t.delayComplete = t.delay <= 0f;
            }
            t.isPlaying = true;
        }

        public static void Complete(this Tween t)
        {
            if (Controllable(t))
                TweenManager.Complete(t, false);
        }

        public static bool IsActive(this Tween t)
        {
            return t != null && t.active;
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && t.active && t.isPlaying;
        }
    }
}
