// Stand-in for DOTween's UI module (DOTweenModuleUI): CanvasGroup and Graphic fades, RectTransform anchor/size tweens, Text typing.
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return TweenFactory.Float(target, () => target.alpha, v => target.alpha = v, endValue, duration);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return TweenFactory.Alpha(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return TweenFactory.Vector2(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, snapping);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return TweenFactory.Float(target, () => target.anchoredPosition.x,
                v => { Vector2 p = target.anchoredPosition; p.x = v; target.anchoredPosition = p; }, endValue, duration, snapping);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return TweenFactory.Float(target, () => target.anchoredPosition.y,
                v => { Vector2 p = target.anchoredPosition; p.y = v; target.anchoredPosition = p; }, endValue, duration, snapping);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return TweenFactory.Vector2(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration, snapping);
        }

        // Types endValue over the text letter by letter; the old text shows past the typed part.
        // With richTextEnabled, tags count as no letters and are never cut.
        public static Tweener DOText(this Text target, string endValue, float duration, bool richTextEnabled = true)
        {
            // DOTween's DOText also takes scrambleMode and scrambleChars arguments, which can fill
            // the part not yet typed with random characters; this stub has neither, so that part
            // is never scrambled.
            string start = "";
            string end = endValue ?? "";
            int visible = VisibleLength(end, richTextEnabled);
            return new Tweener(target, duration,
                () => { start = target.text ?? ""; return true; },
                e =>
                {
                    int shown = (int)Math.Round(Mathf.Clamp01(e) * visible);
                    string typed = Prefix(end, shown, richTextEnabled);
                    int typedLetters = shown;
                    target.text = typedLetters < start.Length ? typed + start.Substring(typedLetters) : typed;
                });
        }

        private static int VisibleLength(string s, bool richText)
        {
            int count = 0;
            for (int i = 0; i < s.Length; i++)
            {
                if (richText && s[i] == '<')
                {
                    int close = s.IndexOf('>', i);
                    if (close > i)
                    {
                        i = close;
                        continue;
                    }
                }
                count++;
            }
            return count;
        }

        private static string Prefix(string s, int letters, bool richText)
        {
            if (!richText)
                return s.Substring(0, Math.Min(letters, s.Length));
            var sb = new StringBuilder();
            int count = 0;
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '<')
                {
                    int close = s.IndexOf('>', i);
                    if (close > i)
                    {
                        sb.Append(s, i, close - i + 1);
                        i = close;
                        continue;
                    }
                }
                if (count == letters)
                    break;
                sb.Append(s[i]);
                count++;
            }
            return sb.ToString();
        }
    }
}
