// Stand-in for UnityEngine.Video.VideoClip: a blank video asset that keeps its length.
namespace UnityEngine.Video
{
    public sealed class VideoClip : Object
    {
        // Seconds; a clip with no data of its own plays for this long.
        public const double DefaultLength = 5.0;

        private VideoClip()
        {
            length = DefaultLength;
        }

        public double length { get; private set; }
    }
}
