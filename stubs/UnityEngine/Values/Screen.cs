// Stand-in for UnityEngine.Screen: a portrait phone screen of 1080x1920 pixels.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
    }
}
