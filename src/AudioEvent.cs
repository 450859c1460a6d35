/*
 * Bundles one sound request (audio data, target object, position, min/max range and on/off toggle)
 * into a value that the audio manager hands to every listener.
 */
using UnityEngine;

public struct AudioEvent
{
    public AudioData data;
    public GameObject target;
    public Vector2 position;
    public Vector2 range;
    public AudioEventToggle toggle;


    public static AudioEvent Create(AudioData audio_data_, GameObject target_,
        Vector2 position_, Vector2 range_, AudioEventToggle toggle_ = AudioEventToggle.On)
    {
        AudioEvent e = new AudioEvent();
        e.data = audio_data_;
        e.target = target_;
        e.position = position_;
        e.range = range_;
        e.toggle = toggle_;

        return e;
    } //Create
}
