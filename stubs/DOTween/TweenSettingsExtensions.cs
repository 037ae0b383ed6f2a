// Stand-in for DOTween's TweenSettingsExtensions: chained settings (ease, loops, delay, update mode, callbacks) and Sequence building.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        private static bool Settable(Tween t)
        {
            return t != null && t.active;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            if (Settable(t) && !t.isSequenced)
                t.autoKill = autoKillOnCompletion;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (Settable(t) && !t.isSequenced)
                t.loops = loops < -1 ? -1 : loops == 0 ? 1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (Settable(t) && !t.isSequenced)
            {
                t.loops = loops < -1 ? -1 : loops == 0 ? 1 : loops;
                t.loopType = loopType;
            }
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (Settable(t))
            {
                t.easeType = ease;
                t.easeOvershootOrAmplitude = 1.70158f;
                t.easePeriod = 0f;
            }
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (Settable(t) && !t.isSequenced && !t.startupDone)
            {
                t.delay = delay;
                t.elapsedDelay = 0f;
                t.delayComplete = delay <= 0f;
            }
            return t;
        }

        // isIndependentUpdate: the tween runs on unscaled time, so Time.timeScale does not touch it.
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            if (Settable(t))
                t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (Settable(t))
                t.onComplete = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            if (Settable(t))
                t.onUpdate = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            if (Sequence.CanNest(s, t))
                s.AddTween(s.duration, t);
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            if (Sequence.CanNest(s, t))
                s.AddTween(s.lastTweenInsertTime, t);
            return s;
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            if (Sequence.CanNest(s, t))
                s.AddTween(atPosition, t);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            if (s != null && s.CanAdd)
                s.duration += interval;
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            if (s != null && s.CanAdd && callback != null)
                s.AddCallback(s.duration, callback);
            return s;
        }

        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback)
        {
            if (s != null && s.CanAdd && callback != null)
                s.AddCallback(atPosition, callback);
            return s;
        }
    }
}
