// Stand-in for UnityEngine.ColorUtility: HTML colour strings to and from Color.
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// Only the parse direction is here; Unity's ColorUtility also has ToHtmlStringRGB and
    /// ToHtmlStringRGBA, which turn a Color into a hex string.
    /// </summary>
    public static class ColorUtility
    {
        private static readonly (string name, Color color)[] Named =
        {
            ("red", Color.red), ("cyan", Color.cyan), ("blue", Color.blue), ("darkblue", new Color(0f, 0f, 160f / 255f)),
            ("lightblue", new Color(173f / 255f, 216f / 255f, 230f / 255f)), ("purple", new Color(128f / 255f, 0f, 128f / 255f)),
            ("yellow", new Color(1f, 1f, 0f)), ("lime", Color.green), ("fuchsia", Color.magenta), ("white", Color.white),
            ("silver", new Color(192f / 255f, 192f / 255f, 192f / 255f)), ("grey", new Color(128f / 255f, 128f / 255f, 128f / 255f)),
            ("gray", new Color(128f / 255f, 128f / 255f, 128f / 255f)), ("black", Color.black),
            ("orange", new Color(1f, 165f / 255f, 0f)), ("brown", new Color(165f / 255f, 42f / 255f, 42f / 255f)),
            ("maroon", new Color(128f / 255f, 0f, 0f)), ("green", new Color(0f, 128f / 255f, 0f)),
            ("olive", new Color(128f / 255f, 128f / 255f, 0f)), ("navy", new Color(0f, 0f, 128f / 255f)),
            ("teal", new Color(0f, 128f / 255f, 128f / 255f)), ("aqua", Color.cyan), ("magenta", Color.magenta),
        };

        // Accepts #RGB, #RRGGBB, #RGBA, #RRGGBBAA and the colour names Unity knows.
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = new Color(1f, 1f, 1f, 1f);
            if (string.IsNullOrEmpty(htmlString))
                return false;
            if (htmlString[0] != '#')
            {
                foreach (var entry in Named)
                {
                    if (string.Equals(entry.name, htmlString, System.StringComparison.OrdinalIgnoreCase))
                    {
                        color = entry.color;
                        return true;
                    }
                }
                return false;
            }
            string hex = htmlString.Substring(1);
            if (!uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint _))
                return false;
            byte[] c = new byte[] { 0, 0, 0, 255 };
            switch (hex.Length)
            {
                case 3:
                case 4:
                    for (int i = 0; i < hex.Length; i++)
                    {
                        int v = int.Parse(hex.Substring(i, 1), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                        c[i] = (byte)(v * 17);
                    }
                    break;
                case 6:
                case 8:
                    for (int i = 0; i < hex.Length / 2; i++)
                        c[i] = byte.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                    break;
                default:
                    return false;
            }
            color = new Color32(c[0], c[1], c[2], c[3]);
            return true;
        }
    }
}
