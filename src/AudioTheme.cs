/*
 * Plays one theme as a set of clips ordered by intensity, where intensity n plays clips[n - 1].
 * Two audio sources alternate: an intensity change fades the current one out and the other in at
 * the same sample. A fresh play or a stop uses only the current source. _clip_index records the
 * playing intensity and is cleared by Stop.
 */
using UnityEngine;
using UnityEngine.Audio;
using DG.Tweening;

public class AudioTheme : MonoBehaviour
{
    public bool outputInfo;
    public AudioThemeData audioThemeData;
    public AudioMixerGroup audioMixerGroup;
    public bool loop;
    public AudioClip[] clips;

    // Intensity
    public float intensityFadeTime = 2.0f;
    
    // Replay
    public bool canReplay = true;
    public float replayDelay = 30.0f;


    // Internal ---------------------------------------------------------------
    private AudioSource[] _audio_sources;
    private int _clip_index = -1;
    /// <summary>
    /// Selects the current one of the two sources; it flips only on an intensity change.
    /// </summary>
    private int _source_index = 1;

    // ------------------------------------------------------------------------
    public int intensity { get { return _clip_index + 1; } }
    /// <summary>
    /// Reflects whether the current source is still sounding, so it turns false once a non-looping
    /// clip ends, even though _clip_index stays set.
    /// </summary>
    public bool isActive { get { return _audio_sources[_source_index].isPlaying; } }

    // ========================================================================

    void Awake()
    {
        _audio_sources = new AudioSource[2];
        for (int i = 0; i < _audio_sources.Length; ++i)
        {
            GameObject go = new GameObject();
            go.transform.parent = transform;
            go.name = "MX_" + name + i;
            AudioSource source_component = go.AddComponent<AudioSource>();
            source_component.outputAudioMixerGroup = audioMixerGroup;
            source_component.playOnAwake = false;
            source_component.loop = loop;

            _audio_sources[i] = source_component;
        }

        // Overrides the inspector value, so only non-looping themes replay.
        canReplay = !loop;
    }

    void Start()
    {

    }

    void Update()
    {

    }

    public void Update(int intensity_)
    {
        // Plays with no fade from sample 0; if the theme is already playing, this acts as an
        // intensity change instead, which ignores both values.
        Play(intensity_, 0, 0.0f);
    }

    public void Play(int intensity_, int time_, float fade_time_)
    {
        if (clips.Length <= 0)
            return;

        if (audioThemeData == null)
            return;

        // Out-of-range requests are clamped: with 3 clips, 0 becomes 1 and 7 becomes 3.
        intensity_ = Mathf.Clamp(intensity_, 1, clips.Length);

        if (isActive)
        {
            if (intensity == intensity_)
                D.LogInfo(outputInfo, "Same intensity  [" + intensity + "]");
            else
            {
                AudioSource from = _audio_sources[_source_index];
                _source_index = 1 - _source_index;
                AudioSource to = _audio_sources[_source_index];
                int from_intensity = intensity;
                _ChangeIntensity(from, to, intensity_);

                D.LogInfo(outputInfo, from.clip.name + " -> " + to.clip.name + " [" + from_intensity +
                    " -> " + intensity_ + "]");
            }
        }
        else
        {
            AudioSource source = _audio_sources[_source_index];
            _Play(source, intensity_, time_, fade_time_);

            D.LogInfo(outputInfo, "Start " + source.clip.name + " [" + intensity_ + "]");
        }
    }

    public int Stop(float fade_time_ = 0.0f)
    {
        if (_clip_index >= 0)
        {
            _clip_index = -1;

            AudioSource source = _audio_sources[_source_index];

            D.LogInfo(outputInfo, "Stop " + source.clip.name + " [" + intensity + "]");
            // Returns the stopped source's sample position for time syncing; the result is 0 when
            // nothing was started.
            return _Stop(source, fade_time_);
        }
        return 0;
    }

    void _ChangeIntensity(AudioSource from_, AudioSource to_, int intensity_)
    {
        int sample = _Stop(from_, intensityFadeTime);
        _Play(to_, intensity_, sample, intensityFadeTime);
    }

    void _Play(AudioSource source_, int intensity_, int time_ = 0, float fade_time_ = 0.0f)
    {
        _clip_index = intensity_ - 1;
        source_.clip = clips[_clip_index];
        source_.volume = 0.0f;
        source_.Play();
        source_.timeSamples = time_;

        // Killing tweens first cancels any fade-out still running on this source, so its
        // completion callback cannot stop the new clip.
        source_.DOKill();
        source_.DOFade(1.0f, fade_time_);
    }

    int _Stop(AudioSource source_, float fade_time_)
    {
        int sample = 0;
        if (source_.isPlaying)
        {
            // The sample is read while the source still plays; a source that is not playing yields
            // 0.
            sample = source_.timeSamples;
            if (fade_time_ > 0.0f)
            {
                source_.DOKill();
                // With a fade, the source keeps playing until the fade ends, so isPlaying stays
                // true for that time.
                source_.DOFade(0.0f, fade_time_).OnComplete(() =>
                {
                    source_.Stop();
                });

                
            }
            else
                source_.Stop();
        }
        return sample;
    }
}
