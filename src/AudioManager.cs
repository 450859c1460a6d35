/*
 * Singleton that forwards audio and theme requests to subscribed listeners through two events.
 * Each frame it also pushes the four 0–100 volume settings to each assigned mixer's exposed
 * "volume" parameter as decibels.
 */
using UnityEngine;
using UnityEngine.Audio;
using Fenvovia;

public class AudioManager : Singleton<AudioManager>
{
    public AudioMixer masterMixer;
    public AudioMixer sfxMixer;
    public AudioMixer ambMixer;
    public AudioMixer mxMixer;

    public static Vector2 defaultRange = new Vector2(5.0f, 20.0f);
    [SerializeField]
    private AudioManagerData _data;

    public int masterVolume = 100;
    public int sfxVolume = 100;
    public int ambVolume = 100;
    public int mxVolume = 100;


    public event System.Action<AudioEvent> OnAudioEvent;

    public event System.Action<AudioThemeData, int> OnAudioThemeEvent;

    public AudioManagerData data { get { return _data; } }

    // ========================================================================

    public void Trigger(GameObject target_, AudioData audio_data_)
    {
        // Uses a zero position and defaultRange, and always sends an On.
        TriggerEvent(AudioEvent.Create(audio_data_, target_, Vector2.zero, defaultRange, AudioEventToggle.On));
    } //Trigger

    public void TriggerEvent(AudioEvent event_)
    {
        if (event_.data == null)
            return;

        // Null data or an id of zero or below is dropped; listeners compare the id with their own
        // to decide whether to play.
        if (event_.data.id > 0)
        {
            if (OnAudioEvent != null)
                OnAudioEvent(event_);
        }
    } //TriggerEvent

    public void TriggerThemeEvent(AudioThemeData theme_, int intensity_)
    {
        if (OnAudioThemeEvent != null)
            OnAudioThemeEvent(theme_, intensity_);
    } //TriggerThemeEvent

    // ========================================================================

    void Update()
    {
        if (masterMixer)
            masterMixer.SetFloat("volume", _LinearToDecibel(masterVolume * 0.01f));
        if (sfxMixer)
            sfxMixer.SetFloat("volume", _LinearToDecibel(sfxVolume * 0.01f));
        if (ambMixer)
            ambMixer.SetFloat("volume", _LinearToDecibel(ambVolume * 0.01f));
        if (mxMixer)
            mxMixer.SetFloat("volume", _LinearToDecibel(mxVolume * 0.01f));
    }

    private float _LinearToDecibel(float linear_)
    {
        // Linear gain to decibels: 100 → 1.0 → 0 dB, and 50 → 0.5 → about -6 dB; zero maps to -80
        // dB instead of the negative infinity that Log10(0) would give.
        return Mathf.Approximately(linear_, 0.0f) ? -80.0f : 20.0f * Mathf.Log10(linear_);
    }
}
