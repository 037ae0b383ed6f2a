// Stand-in for DOTween's value plug-ins: builds the tweeners behind the shortcuts for floats, vectors and colours.
using System;
using UnityEngine;

namespace DG.Tweening
{
    internal static class TweenFactory
    {
        internal static Tweener Float(object target, Func<float> getter, Action<float> setter, float endValue, float duration, bool snapping = false)
        {
            float start = 0f;
            return new Tweener(target, duration,
                () => { start = getter(); return true; },
                e => setter(Snap(start + (endValue - start) * e, snapping)));
        }

        internal static Tweener Vector3(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 start = default(Vector3);
            return new Tweener(target, duration,
                () => { start = getter(); return true; },
                e => setter(new Vector3(
                    Snap(start.x + (endValue.x - start.x) * e, snapping),
                    Snap(start.y + (endValue.y - start.y) * e, snapping),
                    Snap(start.z + (endValue.z - start.z) * e, snapping))));
        }

        internal static Tweener Vector2(object target, Func<Vector2> getter, Action<Vector2> setter, Vector2 endValue, float duration, bool snapping = false)
        {
            Vector2 start = default(Vector2);
            return new Tweener(target, duration,
                () => { start = getter(); return true; },
                e => setter(new Vector2(
                    Snap(start.x + (endValue.x - start.x) * e, snapping),
                    Snap(start.y + (endValue.y - start.y) * e, snapping))));
        }

        // Tweens only the alpha of a colour, leaving r, g and b as they are at each frame.
        internal static Tweener Alpha(object target, Func<Color> getter, Action<Color> setter, float endValue, float duration)
        {
            float start = 0f;
            return new Tweener(target, duration,
                () => { start = getter().a; return true; },
                e =>
                {
                    Color c = getter();
                    c.a = start + (endValue - start) * e;
                    setter(c);
                });
        }

        private static float Snap(float value, bool snapping)
        {
            return snapping ? (float)Math.Round(value) : value;
        }
    }
}
