// Stand-in for DOTween's TweenExtensions: controlling a tween (Kill, Complete, IsPlaying).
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

        public static void Complete(this Tween t)
        {
            if (Controllable(t))
                TweenManager.Complete(t, false);
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && t.active && t.isPlaying;
        }
    }
}
