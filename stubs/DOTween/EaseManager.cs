// Stand-in for DOTween's easing equations (the standard Penner curves), on a normalised time 0..1.
using System;

namespace DG.Tweening
{
    internal static class EaseManager
    {
        private const float PiOver2 = (float)(Math.PI / 2);
        private const float TwoPi = (float)(Math.PI * 2);

        /// <summary>
        /// This takes a normalised time and no custom ease function, whereas DOTween's
        /// EaseManager.Evaluate takes elapsed time and duration plus an optional custom
        /// EaseFunction, and also handles the Flash eases.
        /// </summary>
        public static float Evaluate(Ease ease, float t, float overshootOrAmplitude, float period)
        {
            if (t <= 0f)
                t = 0f;
            else if (t >= 1f)
                t = 1f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * PiOver2);
                case Ease.OutSine: return (float)Math.Sin(t * PiOver2);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return -t * (t - 2f);
                case Ease.InOutQuad:
                    t *= 2f;
                    if (t < 1f) return 0.5f * t * t;
                    t -= 1f;
                    return -0.5f * (t * (t - 2f) - 1f);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: t -= 1f; return t * t * t + 1f;
                case Ease.InOutCubic:
                    t *= 2f;
                    if (t < 1f) return 0.5f * t * t * t;
                    t -= 2f;
                    return 0.5f * (t * t * t + 2f);
                case Ease.InQuart: return t * t * t * t;
                case Ease.OutQuart: t -= 1f; return -(t * t * t * t - 1f);
                case Ease.InOutQuart:
                    t *= 2f;
                    if (t < 1f) return 0.5f * t * t * t * t;
                    t -= 2f;
                    return -0.5f * (t * t * t * t - 2f);
                case Ease.InQuint: return t * t * t * t * t;
                case Ease.OutQuint: t -= 1f; return t * t * t * t * t + 1f;
                case Ease.InOutQuint:
                    t *= 2f;
                    if (t < 1f) return 0.5f * t * t * t * t * t;
                    t -= 2f;
                    return 0.5f * (t * t * t * t * t + 2f);
                case Ease.InExpo: return t == 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1f));
                case Ease.OutExpo: return t == 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                case Ease.InOutExpo:
                    if (t == 0f || t == 1f) return t;
                    t *= 2f;
                    if (t < 1f) return 0.5f * (float)Math.Pow(2, 10 * (t - 1f));
                    return 0.5f * (2f - (float)Math.Pow(2, -10 * (t - 1f)));
                case Ease.InCirc: return -((float)Math.Sqrt(1f - t * t) - 1f);
                case Ease.OutCirc: t -= 1f; return (float)Math.Sqrt(1f - t * t);
                case Ease.InOutCirc:
                    t *= 2f;
                    if (t < 1f) return -0.5f * ((float)Math.Sqrt(1f - t * t) - 1f);
                    t -= 2f;
                    return 0.5f * ((float)Math.Sqrt(1f - t * t) + 1f);
                case Ease.InElastic: return InElastic(t, overshootOrAmplitude, period);
                case Ease.OutElastic: return 1f - InElastic(1f - t, overshootOrAmplitude, period);
                case Ease.InOutElastic:
                    if (t < 0.5f) return 0.5f * InElastic(t * 2f, overshootOrAmplitude, period * 1.5f);
                    return 1f - 0.5f * InElastic(2f - t * 2f, overshootOrAmplitude, period * 1.5f);
                case Ease.InBack:
                    return t * t * ((overshootOrAmplitude + 1f) * t - overshootOrAmplitude);
                case Ease.OutBack:
                    t -= 1f;
                    return t * t * ((overshootOrAmplitude + 1f) * t + overshootOrAmplitude) + 1f;
                case Ease.InOutBack:
                {
                    float s = overshootOrAmplitude * 1.525f;
                    t *= 2f;
                    if (t < 1f) return 0.5f * (t * t * ((s + 1f) * t - s));
                    t -= 2f;
                    return 0.5f * (t * t * ((s + 1f) * t + s) + 2f);
                }
                case Ease.InBounce: return 1f - OutBounce(1f - t);
                case Ease.OutBounce: return OutBounce(t);
                case Ease.InOutBounce:
                    if (t < 0.5f) return 0.5f * (1f - OutBounce(1f - t * 2f));
                    return 0.5f * OutBounce(t * 2f - 1f) + 0.5f;
                default:
                    // Unset falls back to DOTween's default ease, OutQuad.
                    return -t * (t - 2f);
            }
        }

        private static float InElastic(float t, float amplitude, float period)
        {
            if (t == 0f || t == 1f)
                return t;
            if (period <= 0f)
                period = 0.3f;
            float s;
            if (amplitude < 1f)
            {
                amplitude = 1f;
                s = period / 4f;
            }
            else
            {
                s = period / TwoPi * (float)Math.Asin(1f / amplitude);
            }
            t -= 1f;
            return -(amplitude * (float)Math.Pow(2, 10 * t) * (float)Math.Sin((t - s) * TwoPi / period));
        }

        private static float OutBounce(float t)
        {
            if (t < 1f / 2.75f)
                return 7.5625f * t * t;
            if (t < 2f / 2.75f)
            {
                t -= 1.5f / 2.75f;
                return 7.5625f * t * t + 0.75f;
            }
            if (t < 2.5f / 2.75f)
            {
                t -= 2.25f / 2.75f;
                return 7.5625f * t * t + 0.9375f;
            }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }
}
