// Stand-in for UnityEngine.Video.VideoSource: whether a VideoPlayer plays a clip or a URL.
namespace UnityEngine.Video
{
    public enum VideoSource
    {
        VideoClip = 0,
        Url = 1,
    }
}
