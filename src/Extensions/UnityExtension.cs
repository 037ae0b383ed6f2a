/*
 * Null-tolerant helpers for toggling GameObjects and adjusting the color or alpha of sprites,
 * images and text.
 */
using UnityEngine;

namespace Extensions
{
    public static class UnityExtension
    {
        /// <summary>
        /// A null component is ignored, and GameObject.SetActive is called only when activeSelf
        /// differs from the requested state.
        /// </summary>
        public static void SetActive<T>(this T component, bool value) where T : MonoBehaviour
        {
            if (null == component)
                return;
            var go = component.gameObject;

            if (go.activeSelf != value)
            {
                go.SetActive(value);
            }
        }

        /// <summary>
        /// Color is a struct, so the color is read, changed and assigned back; changing the
        /// returned copy alone would have no effect.
        /// </summary>
        public static void SetAlpha(this SpriteRenderer renderer, float alpha)
        {
            if (null != renderer)
            {
                var color = renderer.color;
                color.a = alpha;
                renderer.color = color;
            }
        }

        public static void SetAlpha(this UnityEngine.UI.Image image, float alpha)
        {
            if (null != image)
            {
                var color = image.color;
                color.a = alpha;
                image.color = color;
            }
        }
        /// <summary>
        /// An unparsable string leaves the current color untouched, unlike ToColor, which falls
        /// back to white.
        /// </summary>
        public static void SetColor(this UnityEngine.UI.Image image, string htmlColor)
        {
            if (null != image && ColorUtility.TryParseHtmlString(htmlColor, out var color))
            {
                image.color = color;
            }
        }
        public static void SetColor(this UnityEngine.UI.Text text, string htmlColor)
        {
            if (null != text && ColorUtility.TryParseHtmlString(htmlColor, out var color))
            {
                text.color = color;
            }
        }

        /// <summary>
        /// Returns a new color and leaves the original unchanged, which suits chaining such as
        /// Color.red.Alpha(0.5f).
        /// </summary>
        public static Color Alpha(this Color color, float alpha)
        {
            return new Color(color.r, color.g, color.b, alpha);
        }
    }
}
