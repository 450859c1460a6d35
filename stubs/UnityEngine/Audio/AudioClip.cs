// Stand-in for UnityEngine's AudioClip (Unity is not to be had here): a blank clip that knows its size.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public int samples { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return frequency > 0 ? samples / (float) frequency : 0f; } }

        private AudioClip() { }

        // ---
        /// <summary>A silent clip of `lengthSamples_` samples per channel.</summary>
        public static AudioClip Create(string name_, int lengthSamples_, int channels_, int frequency_, bool stream_)
        {
            var clip = new AudioClip();
            clip.name = name_;
            clip.samples = System.Math.Max(lengthSamples_, 0);
            clip.frequency = frequency_;
            return clip;
        }
    }
}
