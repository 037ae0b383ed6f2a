// Stand-in for UnityEngine.AudioClip: a silent clip with a name and a length in seconds.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        // Stand-in only: a blank clip of one second (placeholders).
        public AudioClip()
            : this(1f)
        {
        }

        // Stand-in only: a blank clip of the given length.
        public AudioClip(float length)
        {
            this.length = length;
        }

        public float length { get; }
    }
}
