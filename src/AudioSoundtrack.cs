/*
 * Plays one child AudioTheme at a time in response to theme events from the AudioManager. It picks
 * a configured transition for the from/to pair, or a default crossfade built from its own fields.
 * _current indexes the playing theme (-1 for none) and is set after each transition. A timer
 * replays a non-looping theme once its clip has ended and its replay delay has passed. Transitions
 * stop the old theme, optionally start the new one at the same sample, and then send the
 * transition's stinger as an audio event.
 */
using System;
using System.Text;
using UnityEngine;
using Fenvovia;

[Serializable]
public class AudioThemeTransition
{
    public AudioThemeTransitionType type;
    public AudioTheme from;
    public AudioTheme to;
    public bool synchronizeTime;
    public AudioData stingerEvent = new AudioData();
    public float crossfadeTime = 1.0f;
}

public class AudioSoundtrack : MonoBehaviour
{
    public bool outputInfo;
    public AudioThemeTransitionType defaultTransitionType;
    public bool synchronizeTime;
    public float replayTime = 20.0f;
    public float crossfadeTime = 1.0f;
    public AudioThemeTransition[] transitions;

    // Internal ---------------------------------------------------------------
    private AudioTheme[] _themes;
    /// <summary>
    /// Reused for every unconfigured pair; its from and to are overwritten before each use.
    /// </summary>
    private AudioThemeTransition _default_transition;
    private float _time;
    private float _time_replay;
    private int _current = -1;
    // ----------------------------------------------------------------
    public bool isPlaying { get { return _current >= 0; } }

    // ========================================================================

    void Awake()
    {
        _themes = GetComponentsInChildren<AudioTheme>();

        _default_transition = new AudioThemeTransition();
        _default_transition.type = defaultTransitionType;
        _default_transition.synchronizeTime = synchronizeTime;
        _default_transition.crossfadeTime = crossfadeTime;
    }

    void OnEnable()
    {
        AudioManager.Instance.OnAudioThemeEvent += _OnAudioThemeEvent;
    }

    void OnDisable()
    {
        if (AudioManager.HasInstance)
            AudioManager.Instance.OnAudioThemeEvent -= _OnAudioThemeEvent;
    }

    void Update()
    {
        if (isPlaying)
        {
            AudioTheme theme = _themes[_current];
            // Counts time only while the theme is idle, then re-sends the theme's own data and
            // intensity, which restarts it and resets the timer unless a transition is configured
            // from the theme to itself.
            if (theme.canReplay && !theme.isActive)
            {
                _time += Chronos.deltaTime;
                if (_time >= _time_replay)
                    _OnAudioThemeEvent(theme.audioThemeData, theme.intensity);
            }
        }
    }

    void _OnAudioThemeEvent(AudioThemeData theme_data_, int intensity_)
    {
        if (_themes.Length <= 0)
            return;

        int next_id = _SearchForTheme(theme_data_);
        // An unknown theme is not ignored while something plays: next stays null, so the current
        // theme crossfades to silence, _current becomes -1 and the replay delay falls back to
        // replayTime.
        if (next_id < 0 && !isPlaying)
        {
            D.LogInfo(outputInfo, "No theme data in " + name);
            return;
        }

        AudioTheme next = next_id >= 0 ? _themes[next_id] : null;
        AudioTheme current = isPlaying ? _themes[_current] : null;
        AudioThemeTransition transition = _GetTransition(current, next);

        if (transition != null)
            _DoTransition(transition, intensity_);
        else if (current == null)
        {
            // Starting from silence with no configured transition plays at once, from the start,
            // with no fade.
            D.LogInfo(outputInfo, name, "Start playing " + next.name);
            next.Play(intensity_, 0, 0.0f);
        }
        else if (current == next)
        {
            // The same theme with no configured transition only changes intensity; AudioTheme
            // crossfades between its clips if needed.
            D.LogInfo(outputInfo, name, "Update intensity " + current.name);
            current.Update(intensity_);
        }
        else
        {
            _default_transition.from = current;
            _default_transition.to = next;
            _DoTransition(_default_transition, intensity_);
        }

        _current = next_id;
        _time = 0.0f;
        _time_replay = next != null ? next.replayDelay : replayTime;
    }

    void _DoTransition(AudioThemeTransition trans_, int intensity_)
    {
        AudioTheme from = trans_.from;
        AudioTheme to = trans_.to;
        if (trans_.type == AudioThemeTransitionType.Crossfade)
        {
            var s = new StringBuilder();
            s.Append(trans_ != _default_transition ? "Crossfade " : "(Default) Crossfade");
            s.Append(from != null ? from.name : "None");
            s.Append(" -> ");
            s.Append(to != null ? to.name : "None");
            s.Append(" [");
            s.Append(intensity_).Append(" | ");
            s.Append(synchronizeTime).Append(" | ");
            s.Append(crossfadeTime);
            s.Append("]");

            D.LogInfo(outputInfo, name, s);

            int sample = 0;
            // Stop returns the old theme's sample position, which is passed on only when the
            // transition synchronizes time, so both clips line up.
            if (from)
                sample = from.Stop(trans_.crossfadeTime);
            if (to)
                to.Play(intensity_, trans_.synchronizeTime ? sample : 0, trans_.crossfadeTime);
        }
        else
            D.LogWarning(name, "Transition type not implemented", trans_.type);

        // The stinger is sent for every transition type, including unimplemented ones;
        // AudioManager drops it if its id is not positive.
        if (AudioManager.HasInstance)
            AudioManager.Instance.TriggerEvent(AudioEvent.Create(trans_.stingerEvent,
                gameObject, Vector2.zero, Vector2.zero));
    } //_DoTransition

    AudioThemeTransition _GetTransition(AudioTheme from_, AudioTheme to_)
    {
        // With both ends null there is no lookup; otherwise the first transition whose from and to
        // both match, nulls included, is used.
        if (from_ || to_)
        {
            foreach (AudioThemeTransition t in transitions)
            {
                if (t.from == from_ && t.to == to_)
                    return t;
            }
        }
        return null;
    }

    int _SearchForTheme(AudioThemeData data_)
    {
        for (int i = 0; i < _themes.Length; ++i)
        {
            if (_themes[i].audioThemeData == data_)
                return i;
        }
        return -1;
    }
}
