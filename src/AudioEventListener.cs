using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Tuple = System.Tuple<int, UnityEngine.GameObject>;

/// <summary>
/// Listens for AudioManager events whose data id matches eventId and plays one of its clips through
/// a fixed pool of maxInstances sources created on enable.
/// </summary>
public class AudioEventListener : MonoBehaviour
{
    public bool outputInfo;
    public bool isSpatial;
    public bool loop;
    public AudioStealingMode stealingMode;
    public UnityEngine.Audio.AudioMixerGroup audioMixerGroup;
    public AudioData eventId = new AudioData();
    public AudioPlayMode playMode = AudioPlayMode.Random;
    /// <summary>
    /// Also caps how many loops can run at once; further loop requests wait in loopQueue.
    /// </summary>
    public int maxInstances = 5;        // Max audible sounds able to play simultaneously
    public float volume = 1;
    public float pitch = 1;
    public float volumeRand;            // Random volume delta
    public float pitchRand;             // Random pitch delta
    public float fadeInTime;
    public float fadeOutTime;
    public float delay;
    [SerializeField]
    private List<AudioClip> _audio_clips = new List<AudioClip>();
    [SerializeField]
    private List<float> _audio_clip_weights = new List<float>();

    // Internal ---------------------------------------------------------------
    private AudioSource[] _audio_sources;
    private int _source_count;
    private int _source_index;
    private int _clip_count;
    private List<int> _index_pool = new List<int>();
    /// <summary>
    /// Keyed by the target's instance id, so each target owns at most one looping source at a time.
    /// </summary>
    private Dictionary<int, AudioSource> loopAudioSources = new Dictionary<int, AudioSource>();       // id, AudioSource
    private List<Tuple> loopQueue = new List<Tuple>();                                                  // id, owner
    private int _last_played_clip = -1;
    // ------------------------------------------------------------------------
    public int clipCount { get { return _audio_clips.Count; } }


    void OnEnable()
    {
        DOTween.Init();     // Init DoTween

        // The pool is made on the first enable and kept through later ones, and its size is fixed
        // then, so changing maxInstances at runtime does not resize it; _GetNextSource wraps on
        // _source_count instead.
        if (_audio_sources == null)
        {
            _audio_sources = new AudioSource[maxInstances];
            for (int i = 0; i < maxInstances; ++i)
            {
                GameObject go = new GameObject();
                go.transform.parent = transform;
                go.name = "SFX_" + name + i;
                AudioSource source_component = go.AddComponent<AudioSource>();
                source_component.outputAudioMixerGroup = audioMixerGroup;
                source_component.playOnAwake = false;
                source_component.loop = loop;

                _audio_sources[i] = source_component;
            }
        }

        // Clip count is cached on enable, so clips added later are ignored until the component is
        // re-enabled.
        _clip_count = _audio_clips.Count;
        _source_count = _audio_sources.Length;
        if (_clip_count == 0)
            D.LogWarning("AudioEventListener: no Audio Clip on '" + name + "'");
        else if (playMode == AudioPlayMode.Random || playMode == AudioPlayMode.Shuffle)
            _FillIndexPool();

        // The listener subscribes here and unsubscribes in OnDisable; this accesses Instance,
        // while OnDisable checks HasInstance first.
        AudioManager.Instance.OnAudioEvent += _OnAudioEvent;
    }

    void OnDisable()
    {
        if (AudioManager.HasInstance)
            AudioManager.Instance.OnAudioEvent -= _OnAudioEvent;
    }

    void _OnAudioEvent(AudioEvent event_)
    {
        if (event_.data.id != eventId.id)
            return;

        // With no clips or no sources there is nothing to play, and the modulo and pool logic
        // below would misbehave.
        if (_clip_count <= 0 || _source_count <= 0)
            return;

        // The target's instance id identifies which loop an On or Off toggle refers to.
        int event_id = event_.target.GetInstanceID();
        D.LogInfo(outputInfo, "OnAudioEvent: " + event_.target.name + " -> " + event_.data.id);

        if (loop)
        {
            D.LogInfo(outputInfo, "Toggle Loop", event_.toggle);

            switch (event_.toggle)
            {
                case AudioEventToggle.On:
                    // A target that already loops keeps its source; a second On before its Off
                    // changes nothing.
                    if (loopAudioSources.ContainsKey(event_id))
                        break;

                    // If loopQueue, add below currently playing loop
                    if (_ShouldAddToLoopQueue(event_id))
                    {
                        D.LogInfo(outputInfo, "Added to queue: " + event_id);
                        loopQueue.Add(new Tuple(event_id, event_.target));
                    }
                    else
                        _PlayClipBasedOnMode(event_);

                    break;

                case AudioEventToggle.Off:
                    _EndLoop(event_id);
                    break;

                default:
                    break;
            }
        }
        else
            _PlayClipBasedOnMode(event_);
    } //_OnAudioEvent

    void _PlayClipBasedOnMode(AudioEvent event_)
    {
        if (_clip_count == 1)
            _PlayClip(0, event_);
        else if (playMode == AudioPlayMode.Sequence)
        {
            // Wraps around the clip list, e.g. with 3 clips and the last played at 2, Repeat(3, 3)
            // gives 0; the first call starts at 0 from -1.
            int next_clip = (int)Mathf.Repeat(_last_played_clip + 1, _clip_count);
            _PlayClip(next_clip, event_);
        }
        // Remove used clip from index pool and return it back once another one plays (without regenerating the entire pool)
        else if (playMode == AudioPlayMode.Random)
        {
            // Random mode keeps only the most recent clip out of the pool, so the same clip never
            // plays twice in a row while the previous one is returned.
            int prev_last_played_clip = _last_played_clip;

            int last_played_clip = _PlayRandom(event_);

            _index_pool.Remove(last_played_clip);
            if (prev_last_played_clip > -1)
                _index_pool.Add(prev_last_played_clip);
        }
        // Remove used clip from index pool (without regenerating the entire pool) - when all clips have played refill pool
        else if (playMode == AudioPlayMode.Shuffle)
        {
            int last_played_clip = _PlayRandom(event_);
            D.LogInfo(outputInfo, "Shuffle play " + last_played_clip);

            _index_pool.Remove(last_played_clip);
            // Once every clip has played the pool is refilled, with the last one moved to the end
            // so the lists stay complete.
            if (_index_pool.Count == 0)
            {
                _FillIndexPool();
                _index_pool.Remove(last_played_clip);
                _index_pool.Add(last_played_clip);
            }
        }
    } //_PlayClipBasedOnMode

    // Return The next available source.
    AudioSource _GetNextSource()
    {
        // NOTE:	This method makes sure to always return a Source, even if you changed the maxInstance variable in play-time
        // Round-robin: the oldest source is reused, cutting off whatever it was still playing, but
        // a source that holds another target's loop is passed over while any other is left; one
        // more step than there are sources lands on the oldest again when every source loops.
        for (int tries = 0; tries <= _source_count; ++tries)
        {
            _source_index++;
            if (_source_index >= _source_count)
                _source_index = 0;
            if (!loopAudioSources.ContainsValue(_audio_sources[_source_index]))
                break;
        }

        return _audio_sources[_source_index];
    } //_GetNextSource

    void _PlayClip(int clip_index_, AudioEvent event_)
    {
        var source = _GetNextSource();

        // Random.Range with floats is inclusive, e.g. volume 1 and volumeRand 0.2 gives 0.8 to
        // 1.2.
        float desired_volume = volume + Random.Range(-volumeRand, volumeRand);
        float desired_pitch = pitch + Random.Range(-pitchRand, pitchRand);

        // Kills tweens left over from the source's previous use so an old fade does not override
        // the new values.
        source.DOKill();
        if (fadeInTime > 0.0f)
        {
            source.volume = 0.0f;
            source.DOFade(desired_volume, fadeInTime);
            source.DOPitch(desired_pitch, fadeInTime);
        }
        else
        {
            source.volume = desired_volume;
            source.pitch = desired_pitch;
        }

        source.clip = _audio_clips[clip_index_];
        // Start the source
        source.PlayDelayed(delay);
        if (isSpatial)
            _SetupSpatial(source, event_, desired_volume);

        if (loop && event_.toggle == AudioEventToggle.On)
        {
            int event_id = event_.target.GetInstanceID();
            D.LogInfo(outputInfo, "Begin loop: " + event_id);
            // An On for a target that already loops ends in _OnAudioEvent, so Add meets no entry for it.
            loopAudioSources.Add(event_id, source);
        }

        _last_played_clip = clip_index_;
    } //_PlayClip

    // Play a random audio and return the index to it
    int _PlayRandom(AudioEvent event_)
    {
        // Returns -1 when the pool is empty; callers then remove nothing from the pool.
        if (_index_pool.Count == 0)
            return -1;

        int index = _index_pool[Random.Range(0, _index_pool.Count)];
        if (index < _clip_count)
            _PlayClip(index, event_);
        else
            D.LogWarning("AudioEventListener: AudioSource index out of range on " + gameObject.name);
        return index;
    } //_PlayRandom

    bool _ShouldAddToLoopQueue(int instance_id_)
    {
        // Below the cap a new loop always starts immediately.
        if (loopAudioSources.Count < maxInstances)
            return false;

        for (int i = 0; i < loopQueue.Count; ++i)
        {
            // A target already waiting is not queued twice; it plays immediately instead.
            if (loopQueue[i].Item1 == instance_id_)
                return false;
        }

        return true;
    } //_ShouldAddToLoopQueue

    void _EndLoop(int instance_id_)
    {
        D.LogInfo(outputInfo, "Contains", instance_id_, loopAudioSources.ContainsKey(instance_id_));
        if (loopAudioSources.ContainsKey(instance_id_))
        {
            AudioSource source = loopAudioSources[instance_id_];

            // Switcheroo
            if (loopQueue.Count > 0)
            {
                Tuple item = loopQueue[0];
                loopQueue.RemoveAt(0);
                D.LogInfo(outputInfo, "Switch: " + instance_id_ + " -> " + item);
                loopAudioSources[item.Item1] = source;
            }
            else
            {
                D.LogInfo(outputInfo, "No Queue, end loop: " + instance_id_);
                if (fadeOutTime > 0.0f)
                {
                    source.DOFade(0.0f, fadeOutTime).OnComplete(() =>
                    {
                        source.Stop();
                    });
                }
                else
                {
                    source.Stop();
                    source.volume = 0.0f;
                }

            }

            // Removed after the handover so the queued target's entry is set before the old key
            // disappears.
            loopAudioSources.Remove(instance_id_);
        }
        else
        {
            // A target that never got a slot is simply dropped from the queue on Off.
            int idx = -1;
            for (int i = 0; i < loopQueue.Count; ++i)
            {
                if (loopQueue[i].Item1 == instance_id_)
                {
                    idx = i;
                    break;
                }
            }

            if (idx > -1)
            {
                D.LogInfo(outputInfo, "Removed from queue: " + instance_id_);
                loopQueue.RemoveAt(idx);
            }
        }
    } //_EndLoop

    // Add an AudioSourceSpatial to the chosen source to manage range and panning
    void _SetupSpatial(AudioSource source_, AudioEvent event_, float volume_)
    {
        // A source keeps one AudioSourceSpatial, added on its first use and retargeted on reuse.
        AudioSourceSpatial spatial = source_.GetComponent<AudioSourceSpatial>();
        if (spatial == null)
            spatial = source_.gameObject.AddComponent<AudioSourceSpatial>();
        if (spatial)
        {
            spatial.target = event_.target.transform;
            spatial.source = source_;
            spatial.range = event_.range;
            spatial.targetVolume = volume_;
            if (fadeInTime == 0.0f)
                spatial.ForceUpdate();

            // Initial update (position and source values)
            spatial.ForceUpdate();
            spatial.updateVolume = false;

            float desired_volume = source_.volume;
            source_.volume = 0.0f;

            var tween = source_.DOFade(desired_volume, fadeInTime);
            // Each frame the fade target is retargeted to the current distance volume over the
            // remaining time, so the fade-in ends at the spatial volume.
            tween.OnUpdate(() =>
            {
                float remaining_duration = tween.Duration(true) - tween.Elapsed(true);
                if (remaining_duration <= 0.0f)
                    tween.Complete();
                else
                    tween.ChangeEndValue(spatial.GetVolume(), remaining_duration, true);
            });
            // The spatial component only drives volume itself once the fade-in has finished.
            tween.OnComplete(() =>
            {
                spatial.updateVolume = true;
            });
        }
    } //_SetupSpatial

    // If Index pool is empty refill the pool - play each sfx randomly (then regenerate the pool to play randomly again)
    void _FillIndexPool()
    {
        _index_pool.Clear();
        for (int i = 0; i < _clip_count; ++i)
            _index_pool.Add(i);
        D.LogInfo(outputInfo, "Regenerate Index Pool: " + Utils.ListToString(_index_pool));
    } //_FillIndexPool
}
