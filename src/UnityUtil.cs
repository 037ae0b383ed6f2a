/*
 * Static forms of the Image helpers in Extensions.UnityExtension: SetAlpha changes only the alpha
 * of the image's colour, SetColor sets the colour from an HTML string such as "#FFFFFF". A null
 * image or an unreadable colour string leaves things unchanged.
 */
using Extensions;
using UnityEngine.UI;

public static class UnityUtil
{
    public static void SetAlpha(Image image, float alpha)
    {
        image.SetAlpha(alpha);
    }

    public static void SetColor(Image image, string htmlColor)
    {
        image.SetColor(htmlColor);
    }
}
