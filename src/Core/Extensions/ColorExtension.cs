/*
 * Converts HTML color strings and packed integers into Unity colors.
 */
using UnityEngine;

namespace Core.Extensions
{
    public static class ColorExtension
    {
        public static Color ToColor(this string htmlColor)
        {
            // Unparsable strings fall back to white instead of failing.
            if (!ColorUtility.TryParseHtmlString(htmlColor, out var color))
            {
                return Color.white;
            }
            return color;
        }

        public static Color ToColor(this int value, bool withAlpha = false)
        {
            // Without withAlpha the top byte is ignored and alpha is full. For example, 0x00FF8000
            // gives r 1, g 128/255, b 0, a 1.
            int alpha = withAlpha ? (value >> 24) & 0xff : 0xff;
            int red = (value >> 16) & 0xff;
            int green = (value >> 8) & 0xff;
            int blue = (value >> 0) & 0xff;

            return new Color(red / 255.0f, green / 255.0f, blue / 255.0f, alpha / 255.0f);
        }
    }
}
