// Stand-in for UnityEngine's AudioSource (Unity is not to be had here): a silent player that keeps its place in the clip.
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public bool loop;
        public bool playOnAwake = true;
        public AudioMixerGroup outputAudioMixerGroup;

        [SerializeField] private AudioClip _clip;
        [SerializeField] private float _volume = 1f;
        [SerializeField] private float _pitch = 1f;
        [SerializeField] private float _pan_stereo;

        private bool _playing;
        private double _position;   // in samples
        private float _delay;       // seconds left before the clip starts

        // ---
        /// <summary>Setting another clip stops the source, as in Unity.</summary>
        public AudioClip clip
        {
            get { return _clip; }
            set { if (!ReferenceEquals(value, _clip)) { Stop(); _clip = value; } }
        }
        public float volume { get { return _volume; } set { _volume = System.Math.Clamp(value, 0f, 1f); } }
        public float pitch { get { return _pitch; } set { _pitch = System.Math.Clamp(value, -3f, 3f); } }
        public float panStereo { get { return _pan_stereo; } set { _pan_stereo = System.Math.Clamp(value, -1f, 1f); } }
        /// <summary>True from Play/PlayDelayed (the delay included) until Stop or the end of a clip that does not loop.</summary>
        public bool isPlaying { get { return _playing; } }
        public int timeSamples
        {
            get { return (int) _position; }
            set { _position = _clip == null ? 0 : System.Math.Clamp(value, 0, System.Math.Max(_clip.samples - 1, 0)); }
        }

        public void Play() { PlayDelayed(0f); }

        public void PlayDelayed(float delay_)
        {
            _position = 0;
            _delay = System.Math.Max(delay_, 0f);
            _playing = _clip != null;
        }

        public void Stop()
        {
            _playing = false;
            _position = 0;
            _delay = 0f;
        }

        // ---
        private void OnEnable()
        {
            if (playOnAwake && _clip != null)
                Play();
        }

        private void OnDisable() { Stop(); }

        private void Update()
        {
            if (!_playing)
                return;

            float dt = Time.deltaTime;
            if (_delay > 0f)
            {
                _delay -= dt;
                if (_delay > 0f)
                    return;
                dt = -_delay;
                _delay = 0f;
            }

            int samples = _clip == null ? 0 : _clip.samples;
            _position += (double) dt * (_clip == null ? 0 : _clip.frequency) * System.Math.Max(_pitch, 0f);
            if (_position >= samples)
            {
                if (loop && samples > 0)
                    _position %= samples;
                else
                    Stop();
            }
        }
    }
}
