// Stand-in for DOTween's Tweener: a tween of one value, read by a getter at start and written by a setter each frame.
using System;

namespace DG.Tweening
{
    public class Tweener : Tween
    {
        private readonly Func<bool> startup;
        private readonly Action<float> apply;

        // startup captures the start values; apply writes the value for an eased progress
        // (1 is the end value; incremental loops add whole steps).
        internal Tweener(object target, float duration, Func<bool> startup, Action<float> apply)
            : base(Ease.OutQuad)
        {
            this.target = target;
            this.duration = duration < 0f ? 0f : duration;
            this.startup = startup;
            this.apply = apply;
            TweenManager.AddActiveTween(this);
        }

        internal override bool Startup()
        {
            if (TargetGone())
                return false;
            return startup();
        }

        internal override void ApplyState(int loopIndex, float position, bool callbacks)
        {
            float p = position;
            int increments = 0;
            if (loopType == LoopType.Yoyo && loopIndex % 2 == 1)
                p = duration - position;
            else if (loopType == LoopType.Incremental)
                increments = loopIndex;
            float t = duration > 0f ? p / duration : 1f;
            Write(EaseValue(t) + increments);
        }

        internal override void RewindState()
        {
            Write(EaseValue(0f));
        }

        private void Write(float eased)
        {
            if (TargetGone())
            {
                failed = true;
                return;
            }
            try
            {
                apply(eased);
            }
            catch (Exception e)
            {
                failed = true;
                LogSafeModeError("a tween's target could not be set and the tween was stopped", e);
            }
        }
    }
}
