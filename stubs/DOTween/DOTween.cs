// Stand-in for DOTween's static DOTween class: new sequences and generic value tweens (DOTween.To).
using System;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public class DOTween
    {
        public static Sequence Sequence()
        {
            return new Sequence();
        }

        // Kills every tween (tests call it between runs); returns how many.
        public static int KillAll(bool complete = false)
        {
            return TweenManager.KillAll(complete);
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float start = 0f;
            return new Tweener(null, duration,
                () => { start = getter(); return true; },
                e => setter(start + (endValue - start) * e));
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            int start = 0;
            return new Tweener(null, duration,
                () => { start = getter(); return true; },
                e => setter((int)Math.Round(start + (endValue - start) * (double)e)));
        }
    }
}
